/*
 * Keeps one view model for each dashboard card and turns the host's tab-delimited text into the
 * rows, series and settings each card shows. It also pushes two shared settings, thousands scaling
 * and the currency symbol, out to the cards that use them. Each Parse method splits the text into
 * lines and each line into tab fields. It reads the first field as a tag, skips blank lines and
 * most tags that have too few fields, and gathers results in local lists. It then publishes them
 * to one card in a batch, applying host settings before the entity selector and rows. Decimal
 * fields are parsed with the invariant culture, and unparsable numbers fall back to 0. A few
 * methods pass the text unchanged to the card that owns it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using EvmeFen.EntityDashboard.Models;
using EvmeFen.EntityDashboard.View.Cards;
using EvmeFen.EntityDashboard.ViewModel.Cards;
using Garmevo.Interface.App;

namespace EvmeFen.EntityDashboard.ViewModel
{
	/// <summary>
	/// Owns ten card view models, and each public Parse method writes into exactly one of them or
	/// hands its text to it. The card properties below are get-only, so anything bound once to a
	/// card stays bound across reloads.
	/// </summary>
	public class EntityDashboardViewModel : ViewModelBase
	{
		/// <summary>
		/// Backing value for AmountsInThousands, false until the setter first runs. Only the setter
		/// changes it, so it can differ from a card's own flag after ParseCapitalCallsData or
		/// ParseDistributionsData writes that card directly.
		/// </summary>
		private bool _amountsInThousands;
		/// <summary>
		/// Starts empty rather than null, and the setter maps null to empty, so comparisons here
		/// and the three receiving cards never get null from this class.
		/// </summary>
		private string _currencySymbol = "";

		/// <summary>
		/// Creates every card once; nothing reassigns them later, so any state a card keeps
		/// (selection, toggles, timers) survives repeated parse calls.
		/// </summary>
		public EntityDashboardViewModel()
		{
			EntitySummary = new EntitySummaryViewModel();
			EntityInvestment = new EntityInvestmentViewModel();
			InvestmentPartnership = new InvestmentPartnershipViewModel();
			AssetAllocation = new AssetAllocationViewModel();
			IncomeAndExpense = new IncomeAndExpenseViewModel();
			CapitalCalls = new CapitalCallsViewModel();
			Distributions = new DistributionsViewModel();
			EntitySharing = new EntitySharingViewModel();
			NetWorthNeighborhood = new NetWorthNeighborhoodViewModel();
			FundsFlow = new FundsFlowViewModel();
		}

		public EntitySummaryViewModel EntitySummary { get; }
		public EntityInvestmentViewModel EntityInvestment { get; }
		public InvestmentPartnershipViewModel InvestmentPartnership { get; }
		public AssetAllocationViewModel AssetAllocation { get; }
		public IncomeAndExpenseViewModel IncomeAndExpense { get; }
		public CapitalCallsViewModel CapitalCalls { get; }
		public DistributionsViewModel Distributions { get; }
		public EntitySharingViewModel EntitySharing { get; }

		public NetWorthNeighborhoodViewModel NetWorthNeighborhood { get; }
		public FundsFlowViewModel FundsFlow { get; }

		/// <summary>
		/// Global amount scaling shared by Entity Summary, Entity Investment, Investment
		/// Partnership, Asset Allocation, Income & Expense, and Capital Calls. Setting it
		/// propagates the value to each of these card view models.
		/// </summary>
		public bool AmountsInThousands
		{
			get { return _amountsInThousands; }
			set
			{
				// Returning on an unchanged value avoids pushing the flag to six cards again,
				// raising a redundant change notification and logging a second toggle event.
				if (_amountsInThousands == value)
					return;
				_amountsInThousands = value;
				// Distributions, EntitySharing, NetWorthNeighborhood and FundsFlow are not updated
				// here; Distributions takes its flag only from the FLAGS line read in
				// ParseDistributionsData.
				EntitySummary.AmountsInThousands = value;
				EntityInvestment.AmountsInThousands = value;
				InvestmentPartnership.AmountsInThousands = value;
				AssetAllocation.AmountsInThousands = value;
				IncomeAndExpense.AmountsInThousands = value;
				CapitalCalls.AmountsInThousands = value;
				RaisePropertyChanged("AmountsInThousands");
				// Logs the toggle with its On/Off state after the cards and listeners are updated;
				// because of the guard above, this runs once per real change.
				CfeMixpanel.Track("FamilyEnterpriseTab", "TabControl", "toggle", "AmountsInThousands", value ? "On" : "Off");
			}
		}

		public string CurrencySymbol
		{
			get { return _currencySymbol; }
			set
			{
				// Null counts as no symbol: setting null after empty does nothing, and setting
				// null after a real symbol clears it on all three cards.
				var normalized = value ?? "";
				if (_currencySymbol == normalized)
					return;
				_currencySymbol = normalized;
				// Only CapitalCalls, Distributions and FundsFlow receive the symbol; the other
				// cards keep whatever they had.
				CapitalCalls.CurrencySymbol = normalized;
				Distributions.CurrencySymbol = normalized;
				FundsFlow.CurrencySymbol = normalized;
				RaisePropertyChanged("CurrencySymbol");
			}
		}

		/// <summary>
		/// Rebuilds seven cards in a fixed order. Distributions, NetWorthNeighborhood and FundsFlow
		/// are left out, so their data comes only from their own parse or setter calls.
		/// </summary>
		public void BuildDataSource()
		{
			EntitySummary.BuildDataSource();
			EntityInvestment.BuildDataSource();
			InvestmentPartnership.BuildDataSource();
			AssetAllocation.BuildDataSource();
			IncomeAndExpense.BuildDataSource();
			CapitalCalls.BuildDataSource();
			EntitySharing.BuildDataSource();
		}

		/// <summary>
		/// Reads the Entity Summary text. FLAGS holds the trend type, then optional 0/1 flags for
		/// entity groups, hidden group detail and liquidity. ENTITY gives a selector entry (index,
		/// group flag, name), SELECTED_FILTER the chosen entry, and ROW needs twelve fields plus
		/// optional pairs. Null or empty input returns and leaves the card untouched; any other
		/// input replaces its Rows.
		/// </summary>
		public void ParseEntityData(string data)
		{
			if (string.IsNullOrEmpty(data))
				return;

			var rows = new List<EntityRow>();
			// Latest ROW accepted, whether group, entity or total. A SPARKLINE line attaches to
			// it, and one that arrives before any ROW is dropped.
			EntityRow currentGroup = null;

			var selectorItems = new List<EntitySelectorItem>();
			bool hasEntityInfo = false;
			bool hasSelectedFilter = false;
			int selectedFilter = 0;
			// These are nullable so that a setting missing from the text leaves the card's current
			// value alone instead of forcing a default.
			int? trendTypeFromHost = null;
			bool? useEntityGroupsFromHost = null;
			bool? hideEntityGroupDetailFromHost = null;
			bool? showLiquidityFromHost = null;

			var lines = data.Split('\n');
			// Name of the last GROUP row seen. Later rows inherit it as GroupName until the next
			// GROUP row, and rows before any GROUP use their own name.
			string pendingGroupName = null;

			foreach (var line in lines)
			{
				if (string.IsNullOrWhiteSpace(line))
					continue;

				var parts = line.Split('\t');
				// Split always returns at least one element, so parts[0] is always there and only
				// the extra fields need a length check.
				if (parts[0] == "FLAGS" && parts.Length >= 2)
				{
					var trendVal = 0;
					// A non-numeric trend field still sets trendTypeFromHost, to 0, because
					// TryParse writes 0 on failure and its result is not checked.
					int.TryParse(parts[1], out trendVal);
					trendTypeFromHost = trendVal;
					if (parts.Length >= 3)
						useEntityGroupsFromHost = parts[2] == "1";
					if (parts.Length >= 4)
						hideEntityGroupDetailFromHost = parts[3] == "1";
					if (parts.Length >= 5)
						showLiquidityFromHost = parts[4] == "1";
				}
				else if (parts[0] == "ENTITY" && parts.Length >= 4)
				{
					// Any ENTITY line makes the selector get rebuilt below, which takes precedence
					// over a lone SELECTED_FILTER.
					hasEntityInfo = true;
					int aoIndex;
					int.TryParse(parts[1], out aoIndex);
					selectorItems.Add(new EntitySelectorItem
					{
						AoIndex = aoIndex,
						IsGroup = parts[2] == "1",
						Name = parts[3]
					});
				}
				else if (parts[0] == "SELECTED_FILTER" && parts.Length >= 2)
				{
					hasSelectedFilter = true;
					int.TryParse(parts[1], out selectedFilter);
				}
				else if (parts[0] == "ROW" && parts.Length >= 12)
				{
					// Only the second field tells GROUP and TOTAL rows apart; any other value
					// there gives a plain entity row.
					var isGroup = parts[1] == "GROUP";
					if (isGroup)
						pendingGroupName = parts[3];

					// DisplayOrder is the zero-based position among accepted rows, so skipped
					// lines leave no gaps. Example: ROW GROUP Family, ROW ENTITY A and ROW TOTAL
					// Total get orders 0, 1, 2 and GroupName Family for all three, since TOTAL
					// rows also inherit the pending group. The Jan1 and Cash text/number pairs are
					// read only when the whole pair is present (14 and 16 fields); a 13-field line
					// gets empty Jan1 text and 0.
					var row = new EntityRow
					{
						DisplayOrder = rows.Count,
						IsGroup = isGroup,
						GroupName = isGroup ? parts[3] : (pendingGroupName ?? parts[3]),
						IsTotal = parts[1] == "TOTAL",
						IsIndented = parts[2] == "1",
						Name = parts[3],
						NetWorth = parts[4],
						InvestmentValue = parts[5],
						DayChange = parts[6],
						YtdChange = parts[7],
						NetWorthDbl = ParseDouble(parts[8]),
						InvestmentValueDbl = ParseDouble(parts[9]),
						DayChangeDbl = ParseDouble(parts[10]),
						YtdChangeDbl = ParseDouble(parts[11]),
						Jan1Value = parts.Length >= 14 ? parts[12] : string.Empty,
						Jan1ValueDbl = parts.Length >= 14 ? ParseDouble(parts[13]) : 0,
						Cash = parts.Length >= 16 ? parts[14] : string.Empty,
						CashDbl = parts.Length >= 16 ? ParseDouble(parts[15]) : 0
					};
					currentGroup = row;
					rows.Add(row);
				}
				else if (parts[0] == "SPARKLINE" && currentGroup != null && parts.Length > 1)
				{
					// Holds one value for each field after the tag, so the array length follows
					// the line; unparsable entries stay 0, and a later SPARKLINE for the same row
					// replaces the array.
					var spark = new double[parts.Length - 1];
					for (int i = 0; i < spark.Length; i++)
						double.TryParse(parts[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out spark[i]);
					currentGroup.SparklineData = spark;
				}
			}

			// Apply settings from host so the UI persists on reopen
			if (trendTypeFromHost.HasValue)
				EntitySummary.SetTrendTypeFromHost(trendTypeFromHost.Value);
			if (useEntityGroupsFromHost.HasValue)
				EntitySummary.SetUseEntityGroupsFromHost(useEntityGroupsFromHost.Value);
			if (hideEntityGroupDetailFromHost.HasValue)
				EntitySummary.SetHideEntityGroupDetailFromHost(hideEntityGroupDetailFromHost.Value);
			if (showLiquidityFromHost.HasValue)
				EntitySummary.SetShowLiquidityFromHost(showLiquidityFromHost.Value);

			// SetEntityItems gets the selector list with separators already inserted, plus the
			// selected filter. When only SELECTED_FILTER arrived, only the selection changes and
			// the existing list stays.
			if (hasEntityInfo)
				EntitySummary.SetEntityItems(InsertSelectorSeparator(selectorItems), selectedFilter);
			else if (hasSelectedFilter)
				EntitySummary.SetSelectedEntityFromHost(selectedFilter);

			// Rows gets a new collection even when no ROW lines were present, so non-empty text
			// without rows empties the table.
			EntitySummary.Rows = new ObservableCollection<EntityRow>(rows);
		}

		/// <summary>
		/// Uses the same line format as ParseEntityData, for the investment card. Its FLAGS line
		/// holds entity groups, hidden group detail and a year range, INV_ROW lines need at least
		/// 14 fields, and an INV_TOTALS line supplies the footer; there is no sparkline tag.
		/// </summary>
		public void ParseEntityInvestmentData(string data)
		{
			if (string.IsNullOrEmpty(data))
				return;

			var rows = new List<EntityRow>();
			var selectorItems = new List<EntitySelectorItem>();
			bool hasEntityInfo = false;
			bool hasSelectedFilter = false;
			int selectedFilter = 0;
			// Totals default to empty text and 0 and are always written to the card, so text
			// without INV_TOTALS clears the previous footer.
			string totalValue = string.Empty;
			string totalDayChange = string.Empty;
			string totalYtdChange = string.Empty;
			double totalDayChangeDbl = 0;
			double totalYtdChangeDbl = 0;

			bool? useEntityGroupsFromHost = null;
			bool? hideEntityGroupDetailFromHost = null;
			int? yearRangeFromHost = null;

			var lines = data.Split('\n');
			string pendingGroupName = null;
			foreach (var line in lines)
			{
				if (string.IsNullOrWhiteSpace(line)) continue;
				var parts = line.Split('\t');

				if (parts[0] == "FLAGS" && parts.Length >= 2)
				{
					useEntityGroupsFromHost = parts[1] == "1";
					if (parts.Length >= 3)
						hideEntityGroupDetailFromHost = parts[2] == "1";
					// The year range is taken only when it parses; an unparsable value leaves the
					// card's year range as it was.
					if (parts.Length >= 4 && int.TryParse(parts[3], out int yr))
						yearRangeFromHost = yr;
				}
				else if (parts[0] == "ENTITY" && parts.Length >= 4)
				{
					hasEntityInfo = true;
					int.TryParse(parts[1], out int aoIndex);
					selectorItems.Add(new EntitySelectorItem
					{
						AoIndex = aoIndex,
						IsGroup = parts[2] == "1",
						Name = parts[3]
					});
				}
				else if (parts[0] == "SELECTED_FILTER" && parts.Length >= 2)
				{
					hasSelectedFilter = true;
					int.TryParse(parts[1], out selectedFilter);
				}
				else if (parts[0] == "INV_ROW" && parts.Length >= 14)
				{
					var isGroup = parts[1] == "GROUP";
					if (isGroup)
						pendingGroupName = parts[3];

					// Five text columns (4 to 8) are followed by their numbers (9 to 13). The
					// five-year IRR pair needs 16 fields and otherwise falls back to "--" and 0;
					// IsHeader needs a 17th field equal to "1".
					rows.Add(new EntityRow
					{
						DisplayOrder = rows.Count,
						IsGroup = isGroup,
						GroupName = isGroup ? parts[3] : (pendingGroupName ?? parts[3]),
						IsTotal = parts[1] == "TOTAL",
						IsIndented = parts[2] == "1",
						Name = parts[3],
						FiveYrChange = parts[4],
						YtdChange = parts[5],
						MtdChange = parts[6],
						DayChange = parts[7],
						InvestmentValue = parts[8],
						FiveYrChangeDbl = ParseDouble(parts[9]),
						YtdChangeDbl = ParseDouble(parts[10]),
						MtdChangeDbl = ParseDouble(parts[11]),
						DayChangeDbl = ParseDouble(parts[12]),
						InvestmentValueDbl = ParseDouble(parts[13]),
						FiveYrIrr = parts.Length >= 16 ? parts[14] : "--",
						FiveYrIrrDbl = parts.Length >= 16 ? ParseDouble(parts[15]) : 0,
						IsHeader = parts.Length >= 17 && parts[16] == "1"
					});
				}
				else if (parts[0] == "INV_TOTALS" && parts.Length >= 6)
				{
					totalValue = parts[1];
					totalDayChange = parts[2];
					totalYtdChange = parts[3];
					totalDayChangeDbl = ParseDouble(parts[4]);
					totalYtdChangeDbl = ParseDouble(parts[5]);
				}
			}

			// Apply host-persisted display settings before the entity selector is set.
			if (useEntityGroupsFromHost.HasValue)
				EntityInvestment.SetUseEntityGroupsFromHost(useEntityGroupsFromHost.Value);
			if (hideEntityGroupDetailFromHost.HasValue)
				EntityInvestment.SetHideEntityGroupDetailFromHost(hideEntityGroupDetailFromHost.Value);
			if (yearRangeFromHost.HasValue)
				EntityInvestment.SetYearRangeFromHost(yearRangeFromHost.Value);

			if (hasEntityInfo)
				EntityInvestment.SetEntityItems(InsertSelectorSeparator(selectorItems), selectedFilter);
			else if (hasSelectedFilter)
				EntityInvestment.SetSelectedEntityFromHost(selectedFilter);

			EntityInvestment.Rows = new ObservableCollection<EntityRow>(rows);
			EntityInvestment.TotalInvestmentValue = totalValue;
			EntityInvestment.TotalDayChange = totalDayChange;
			EntityInvestment.TotalYtdChange = totalYtdChange;
			EntityInvestment.TotalDayChangeDbl = totalDayChangeDbl;
			EntityInvestment.TotalYtdChangeDbl = totalYtdChangeDbl;
		}

		/// <summary>
		/// Reads the Income &amp; Expense text. FLAGS carries unrealized gains, date range, entity
		/// groups and hidden group detail. IE_ROW lines need 18 fields: seven display strings in
		/// columns 4 to 10 and the matching numbers in 11 to 17. Selector handling and group-name
		/// inheritance match ParseEntityData.
		/// </summary>
		public void ParseIncomeExpenseData(string data)
		{
			if (string.IsNullOrEmpty(data))
				return;

			var rows = new List<EntityRow>();
			var selectorItems = new List<EntitySelectorItem>();
			bool hasEntityInfo = false;
			bool hasSelectedFilter = false;
			int selectedFilter = 0;

			bool? includeUnrealizedGainsFromHost = null;
			int? dateRangeFromHost = null;
			bool? useEntityGroupsFromHost = null;
			bool? hideEntityGroupDetailFromHost = null;

			var lines = data.Split('\n');
			string pendingGroupName = null;
			foreach (var line in lines)
			{
				if (string.IsNullOrWhiteSpace(line)) continue;
				var parts = line.Split('\t');

				if (parts[0] == "FLAGS" && parts.Length >= 2)
				{
					includeUnrealizedGainsFromHost = parts[1] == "1";
					// The date range is applied only when it parses, whereas the boolean flags
					// treat anything other than "1" as false.
					if (parts.Length >= 3 && int.TryParse(parts[2], out int dr))
						dateRangeFromHost = dr;
					if (parts.Length >= 4)
						useEntityGroupsFromHost = parts[3] == "1";
					if (parts.Length >= 5)
						hideEntityGroupDetailFromHost = parts[4] == "1";
				}
				else if (parts[0] == "ENTITY" && parts.Length >= 4)
				{
					hasEntityInfo = true;
					int.TryParse(parts[1], out int aoIndex);
					selectorItems.Add(new EntitySelectorItem
					{
						AoIndex = aoIndex,
						IsGroup = parts[2] == "1",
						Name = parts[3]
					});
				}
				else if (parts[0] == "SELECTED_FILTER" && parts.Length >= 2)
				{
					hasSelectedFilter = true;
					int.TryParse(parts[1], out selectedFilter);
				}
				else if (parts[0] == "IE_ROW" && parts.Length >= 18)
				{
					var isGroup = parts[1] == "GROUP";
					if (isGroup)
						pendingGroupName = parts[3];

					// IsHeader is always false here, unlike the investment card, where the host
					// can mark header rows.
					rows.Add(new EntityRow
					{
						DisplayOrder = rows.Count,
						IsGroup = isGroup,
						GroupName = isGroup ? parts[3] : (pendingGroupName ?? parts[3]),
						IsTotal = parts[1] == "TOTAL",
						IsHeader = false,
						IsIndented = parts[2] == "1",
						Name = parts[3],
						RegularIncome = parts[4],
						InvestmentIncome = parts[5],
						RealizedGains = parts[6],
						UnrealizedGains = parts[7],
						TotalIncome = parts[8],
						Expenses = parts[9],
						NetIncome = parts[10],
						RegularIncomeDbl = ParseDouble(parts[11]),
						InvestmentIncomeDbl = ParseDouble(parts[12]),
						RealizedGainsDbl = ParseDouble(parts[13]),
						UnrealizedGainsDbl = ParseDouble(parts[14]),
						TotalIncomeDbl = ParseDouble(parts[15]),
						ExpensesDbl = ParseDouble(parts[16]),
						NetIncomeDbl = ParseDouble(parts[17])
					});
				}
			}

			// Apply settings from host so the UI persists on reopen
			if (includeUnrealizedGainsFromHost.HasValue)
				IncomeAndExpense.SetIncludeUnrealizedGainsFromHost(includeUnrealizedGainsFromHost.Value);
			if (dateRangeFromHost.HasValue)
				IncomeAndExpense.SetDateRangeFromHost(dateRangeFromHost.Value);
			if (useEntityGroupsFromHost.HasValue)
				IncomeAndExpense.SetUseEntityGroupsFromHost(useEntityGroupsFromHost.Value);
			if (hideEntityGroupDetailFromHost.HasValue)
				IncomeAndExpense.SetHideEntityGroupDetailFromHost(hideEntityGroupDetailFromHost.Value);

			if (hasEntityInfo)
				IncomeAndExpense.SetEntityItems(InsertSelectorSeparator(selectorItems), selectedFilter);
			else if (hasSelectedFilter)
				IncomeAndExpense.SetSelectedEntityFromHost(selectedFilter);

			IncomeAndExpense.Rows = new ObservableCollection<EntityRow>(rows);
		}

		/// <summary>
		/// Rebuilds the partnership table. PSHIP lines (14 required fields, later columns optional)
		/// create rows keyed by SecRef, and PSHIP_ACCT and PSHIP_TX lines attach accounts and
		/// transactions to the row with that SecRef. There is no early return, so null or empty
		/// text clears the rows, the total and the selection.
		/// </summary>
		public void ParsePartnershipData(string data)
		{
			var rows = new List<InvestmentPartnershipRow>();
			// Lookup used by the account and transaction lines. It also holds the total row, so
			// those lines can attach to it. An account or transaction line must follow its PSHIP
			// line, because an unknown SecRef is skipped. With a duplicate SecRef, the later row
			// wins the lookup while both stay in the table.
			var byAcct = new Dictionary<int, InvestmentPartnershipRow>();
			InvestmentPartnershipRow totalRow = null;
			// Capture the selected row's identity before SelectedRow is cleared.
			int preservedSecRef = InvestmentPartnership.SelectedRow?.SecRef ?? 0;

			if (!string.IsNullOrEmpty(data))
			foreach (var line in data.Split('\n'))
			{
				if (string.IsNullOrWhiteSpace(line)) continue;
				var parts = line.Split('\t');

				if (parts[0] == "PSHIP" && parts.Length >= 14)
				{
					int.TryParse(parts[1], out int secRef);
					// Optional columns are read in groups: the DPI pair needs 16 fields, the start
					// date 17 and the partnership count 18. The commitment, paid-in, distribution
					// and sort-date numbers are read only together, at 22 fields. The sort date is
					// parsed as a double and cut to a long, so 123.9 becomes 123.
					var row = new InvestmentPartnershipRow
					{
						SecRef = secRef,
						Name = parts[2],
						CurrentValue = parts[3],
						PaidIn = parts[4],
						Commitment = parts[5],
						Remaining = parts[6],
						Distributions = parts[7],
						Tvpi = parts[8],
						Irr = parts[9],
						LastValueDate = parts[10],
						CurrentValueDbl = ParseDouble(parts[11]),
						TvpiDbl = ParseDouble(parts[12]),
						IrrDbl = ParseDouble(parts[13]),
						Dpi = parts.Length >= 16 ? parts[14] : string.Empty,
						DpiDbl = parts.Length >= 16 ? ParseDouble(parts[15]) : 0,
						StartDate = parts.Length >= 17 ? parts[16] : string.Empty,
						PartnershipCount = parts.Length >= 18 ? ParseInt(parts[17]) : 0,
						CommitmentDbl = parts.Length >= 22 ? ParseDouble(parts[18]) : 0,
						PaidInDbl = parts.Length >= 22 ? ParseDouble(parts[19]) : 0,
						DistributionsDbl = parts.Length >= 22 ? ParseDouble(parts[20]) : 0,
						LastValueDateSort = parts.Length >= 22 ? (long)ParseDouble(parts[21]) : 0,
						TransactionAccounts = new List<PartnershipAccount>(),
						Transactions = new List<PartnershipTransactionRow>()
					};
					// The row's own IsTotalRow decides this. The total row stays out of Rows and
					// is published separately, and if several lines qualify the last one is used.
					if (row.IsTotalRow)
						totalRow = row;
					else
						rows.Add(row);
					byAcct[secRef] = row;
				}
				else if (parts[0] == "PSHIP_ACCT" && parts.Length >= 4)
				{
					int.TryParse(parts[1], out int secRef);
					int.TryParse(parts[2], out int handle);
					if (byAcct.TryGetValue(secRef, out var row))
						row.TransactionAccounts.Add(new PartnershipAccount { Handle = handle, Name = parts[3] });
				}
				else if (parts[0] == "PSHIP_TX" && parts.Length >= 8)
				{
					int.TryParse(parts[1], out int secRef);
					if (byAcct.TryGetValue(secRef, out var row))
						row.Transactions.Add(new PartnershipTransactionRow
						{
							Date = parts[2],
							Account = parts[3],
							Type = parts[4],
							AmountIn = parts[5],
							AmountOut = parts[6],
							Description = parts[7]
						});
				}
			}

			// Clear SelectedRow before replacing the collections.
			InvestmentPartnership.SelectedRow = null;
			InvestmentPartnership.TotalRow = totalRow;
			InvestmentPartnership.Rows = new ObservableCollection<InvestmentPartnershipRow>(rows);

			// Reselect the previously selected row if it is still present;
			// otherwise default to the first row.
			InvestmentPartnershipRow toSelect = null;
			// Matching is by SecRef, because the old row object is not in the new collection. When
			// nothing was selected the key is 0, so a row whose SecRef is 0 is chosen before the
			// first-row fallback; an empty table leaves SelectedRow null.
			foreach (var r in rows)
				if (r.SecRef == preservedSecRef) { toSelect = r; break; }
			if (toSelect == null && rows.Count > 0)
				toSelect = rows[0];
			InvestmentPartnership.SelectedRow = toSelect;
		}

		/// <summary>
		/// Hands the entity list straight to the partnership card, which parses it itself.
		/// </summary>
		public void ParseEntityListData(string data)
		{
			InvestmentPartnership.ParseEntityListData(data);
		}

		/// <summary>
		/// Reads the sharing card text: FLAGS (connected, master sync, share limit, sync needed),
		/// FILESHAR (four 0/1 permissions), ROW (one sharer each), RECENT_ACTION and REFRESH_DONE.
		/// There is no early return, and every call resets the card's flags and rows from these
		/// locals. Empty text therefore reports disconnected, master sync on, no sync needed and no
		/// rows.
		/// </summary>
		public void ParseEntitySharingData(string data)
		{
			bool isConnected = false;
			// Master sync defaults to on, unlike the other flags, when FLAGS is missing or too
			// short to carry it.
			bool isMasterSyncEnabled = true;
			int maxSharesAllowed = 0;
			bool isSyncNeeded = false;
			string recentAction = null;
			string recentActionEmail = null;
			bool refreshDone = false;

			bool? fileSharingCanInvite = null;
			bool? fileSharingCanImport = null;
			bool? fileSharingCanExport = null;
			bool? fileSharingSplit = null;
			// Permissions are forwarded only when a FILESHAR line appeared; otherwise the card
			// keeps its current file-sharing settings.
			bool fileSharingPresent = false;

			var rows = new List<EntityShareRow>();

			if (!string.IsNullOrEmpty(data))
			foreach (var line in data.Split('\n'))
			{
				if (string.IsNullOrWhiteSpace(line)) continue;
				var parts = line.Split('\t');

				// FLAGS has no minimum length, and each field is applied only if present, so a
				// bare FLAGS line changes nothing. An unparsable share limit becomes 0 and is then
				// skipped below.
				if (parts[0] == "FLAGS")
				{
					if (parts.Length >= 2) isConnected = parts[1] == "1";
					if (parts.Length >= 3) isMasterSyncEnabled = parts[2] == "1";
					if (parts.Length >= 4) int.TryParse(parts[3], out maxSharesAllowed);
					if (parts.Length >= 5) isSyncNeeded = parts[4] == "1";
				}
				else if (parts[0] == "FILESHAR" && parts.Length >= 5)
				{
					fileSharingCanInvite = parts[1] == "1";
					fileSharingCanImport = parts[2] == "1";
					fileSharingCanExport = parts[3] == "1";
					fileSharingSplit = parts[4] == "1";
					fileSharingPresent = true;
				}
				else if (parts[0] == "ROW" && parts.Length >= 8)
				{
					int acctCount = 0;
					int totalEntitled = 0;
					// The account count and entitled count are optional 9th and 10th fields and
					// default to 0.
					if (parts.Length >= 9)
						int.TryParse(parts[8], out acctCount);
					if (parts.Length >= 10)
						int.TryParse(parts[9], out totalEntitled);

					rows.Add(new EntityShareRow
					{
						Name = parts[1],
						Email = parts[2],
						Type = parts[3],
						Status = parts[4],
						AccessRights = parts[5],
						LastAccess = parts[6],
						IsOwner = parts[7] == "1",
						AccountCount = acctCount,
						TotalEntitledCount = totalEntitled
					});
				}
				else if (parts[0] == "RECENT_ACTION" && parts.Length >= 3)
				{
					recentAction = parts[1];
					recentActionEmail = parts[2];
				}
				else if (parts[0] == "REFRESH_DONE")
				{
					refreshDone = true;
				}
			}

			EntitySharing.IsConnected = isConnected;
			EntitySharing.IsMasterSyncEnabled = isMasterSyncEnabled;
			EntitySharing.IsSyncNeeded = isSyncNeeded;
			// A limit of 0 or less is never pushed, so the card keeps its previous limit when none
			// is sent.
			if (maxSharesAllowed > 0)
				EntitySharing.MaxSharesAllowed = maxSharesAllowed;
			EntitySharing.Rows = new ObservableCollection<EntityShareRow>(rows);

			if (fileSharingPresent)
				EntitySharing.SetFileSharingFromNative(
					fileSharingCanInvite ?? false,
					fileSharingCanImport ?? false,
					fileSharingCanExport ?? false,
					fileSharingSplit ?? false);

			// The action is shown on the first row whose email matches exactly, case included;
			// with no match the action is dropped. The label timer starts only for that row.
			if (recentAction != null && recentActionEmail != null)
			{
				var row = rows.FirstOrDefault(r => r.Email == recentActionEmail);
				if (row != null)
				{
					row.RecentAction = recentAction;
					EntitySharing.StartLabelTimer(row);
				}
			}

			// The refreshed label is shown after the rows are replaced, so it appears together
			// with the new data.
			if (refreshDone)
				EntitySharing.ShowRefreshedLabel();
		}

		/// <summary>
		/// Builds the capital calls chart. QUARTERS gives the axis labels, YEAR_LABELS pairs
		/// quarter indices with year text, each SERIES line gives one series, and UNCALLED gives a
		/// per-quarter array. FLAGS and YEARRANGE carry display settings, and ENTITY and
		/// SELECTED_FILTER drive the selector. Null or empty text returns without touching the
		/// card.
		/// </summary>
		public void ParseCapitalCallsData(string data)
		{
			if (string.IsNullOrEmpty(data))
				return;

			var selectorItems = new List<EntitySelectorItem>();
			bool hasEntityInfo = false;
			bool hasSelectedFilter = false;
			int selectedFilter = 0;
			var quarterLabels = new List<string>();
			var yearLabelIndices = new List<int>();
			var yearLabels = new List<string>();
			var seriesList = new List<CapitalCallSeries>();
			// Series numbers start at 1 and follow line order; the list reaches
			// CapitalCallsCard.AssignBrushes already numbered.
			int seriesIdx = 1;
			double[] uncalled = null;
			bool amountsInThousands = false;
			bool showClosedPartnerships = false;
			int yearsBack = 5;
			// Sets the array width for SERIES and UNCALLED until a QUARTERS line replaces it with
			// the label count, so QUARTERS must come before them. With no QUARTERS line, every
			// array has 24 slots and the label list stays empty.
			int numQuarters = 24;

			var lines = data.Split('\n');
			foreach (var line in lines)
			{
				if (string.IsNullOrWhiteSpace(line)) continue;
				var parts = line.Split('\t');

				// This FLAGS line sets thousands scaling on this card only and leaves the
				// dashboard's AmountsInThousands unchanged.
				if (parts[0] == "FLAGS")
				{
					if (parts.Length >= 2) amountsInThousands = parts[1] == "1";
					if (parts.Length >= 3) showClosedPartnerships = parts[2] == "1";
				}
				else if (parts[0] == "YEARRANGE" && parts.Length >= 2)
				{
					int.TryParse(parts[1], out yearsBack);
				}
				else if (parts[0] == "ENTITY" && parts.Length >= 4)
				{
					hasEntityInfo = true;
					int.TryParse(parts[1], out int aoIndex);
					selectorItems.Add(new EntitySelectorItem
					{
						AoIndex = aoIndex,
						IsGroup = parts[2] == "1",
						Name = parts[3]
					});
				}
				else if (parts[0] == "SELECTED_FILTER" && parts.Length >= 2)
				{
					hasSelectedFilter = true;
					int.TryParse(parts[1], out selectedFilter);
				}
				else if (parts[0] == "QUARTERS")
				{
					// A second QUARTERS line adds to the labels, and numQuarters becomes the
					// combined count.
					for (int i = 1; i < parts.Length; i++)
						quarterLabels.Add(parts[i]);
					numQuarters = quarterLabels.Count;
				}
				else if (parts[0] == "YEAR_LABELS")
				{
					// Pairs of (quarterIndex, yearLabel), e.g.
					// "YEAR_LABELS \t 0 \t 2025 \t 4 \t 2026 \t 8 \t 2027 ..."
					for (int i = 1; i + 1 < parts.Length; i += 2)
					{
						// A pair whose index does not parse is skipped whole, which keeps indices
						// and labels aligned; an odd trailing field is left out by the loop bound.
						if (int.TryParse(parts[i], out int qIdx))
						{
							yearLabelIndices.Add(qIdx);
							yearLabels.Add(parts[i + 1]);
						}
					}
				}
				else if (parts[0] == "SERIES" && parts.Length >= 2)
				{
					// Field 1 is the name, fields 2 onward are quarter values, and the field right
					// after the last quarter is the uncalled amount. Example with 20 quarters:
					// values come from fields 2 to 21 and the uncalled amount from field 22, so a
					// 23-field line fills everything. A shorter line leaves missing quarters at 0,
					// and fields past 22 are ignored.
					var values = new double[numQuarters];
					int count = Math.Min(parts.Length - 2, numQuarters);
					for (int i = 0; i < count; i++)
						double.TryParse(parts[2 + i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]);

					double unc = 0;
					int uncIdx = 2 + numQuarters;
					if (parts.Length > uncIdx)
						double.TryParse(parts[uncIdx], NumberStyles.Float, CultureInfo.InvariantCulture, out unc);

					seriesList.Add(new CapitalCallSeries
					{
						Name = parts[1],
						SeriesIdx = seriesIdx++,
						Values = values,
						UncalledAmount = unc
					});
				}
				else if (parts[0] == "UNCALLED")
				{
					// A later UNCALLED line replaces the earlier array, which holds numQuarters
					// values with missing ones left at 0. Without any UNCALLED line the card
					// receives null.
					uncalled = new double[numQuarters];
					int count = Math.Min(parts.Length - 1, numQuarters);
					for (int i = 0; i < count; i++)
						double.TryParse(parts[1 + i], NumberStyles.Float, CultureInfo.InvariantCulture, out uncalled[i]);
				}
			}

			if (hasEntityInfo)
				CapitalCalls.SetEntityItems(InsertSelectorSeparator(selectorItems), selectedFilter);
			else if (hasSelectedFilter)
				CapitalCalls.SetSelectedEntityFromHost(selectedFilter);
			// Every chart property is reassigned on each call. A missing section clears that part
			// of the chart, and settings fall back to thousands off, closed partnerships off and
			// five years back.
			CapitalCalls.QuarterLabels = new ObservableCollection<string>(quarterLabels);
			CapitalCalls.YearLabelIndices = new ObservableCollection<int>(yearLabelIndices);
			CapitalCalls.YearLabels = new ObservableCollection<string>(yearLabels);
			// Brushes are assigned to the list before it is wrapped, so whatever AssignBrushes
			// sets on each series is in place when Series changes; Distributions uses the same
			// routine.
			CapitalCallsCard.AssignBrushes(seriesList);
			CapitalCalls.Series = new ObservableCollection<CapitalCallSeries>(seriesList);
			CapitalCalls.UncalledCommitment = uncalled;
			CapitalCalls.AmountsInThousands = amountsInThousands;
			CapitalCalls.ShowClosedPartnerships = showClosedPartnerships;
			CapitalCalls.YearsBack = yearsBack;
		}

		/// <summary>
		/// Mirrors ParseCapitalCallsData for the distributions chart and reuses CapitalCallSeries.
		/// FLAGS holds only thousands scaling, and there is no closed-partnership setting.
		/// LTD_TOTAL takes the place of UNCALLED as the per-quarter array, and a SERIES line's
		/// trailing value after the quarters goes into UncalledAmount.
		/// </summary>
		public void ParseDistributionsData(string data)
		{
			if (string.IsNullOrEmpty(data))
				return;

			var selectorItems = new List<EntitySelectorItem>();
			bool hasEntityInfo = false;
			bool hasSelectedFilter = false;
			int selectedFilter = 0;
			var quarterLabels = new List<string>();
			var yearLabelIndices = new List<int>();
			var yearLabels = new List<string>();
			var seriesList = new List<CapitalCallSeries>();
			int seriesIdx = 1;
			double[] ltdTotal = null;
			bool amountsInThousands = false;
			int yearsBack = 5;
			int numQuarters = 24;

			var lines = data.Split('\n');
			foreach (var line in lines)
			{
				if (string.IsNullOrWhiteSpace(line)) continue;
				var parts = line.Split('\t');

				if (parts[0] == "FLAGS")
				{
					if (parts.Length >= 2) amountsInThousands = parts[1] == "1";
				}
				else if (parts[0] == "YEARRANGE" && parts.Length >= 2)
				{
					int.TryParse(parts[1], out yearsBack);
				}
				else if (parts[0] == "ENTITY" && parts.Length >= 4)
				{
					hasEntityInfo = true;
					int.TryParse(parts[1], out int aoIndex);
					selectorItems.Add(new EntitySelectorItem
					{
						AoIndex = aoIndex,
						IsGroup = parts[2] == "1",
						Name = parts[3]
					});
				}
				else if (parts[0] == "SELECTED_FILTER" && parts.Length >= 2)
				{
					hasSelectedFilter = true;
					int.TryParse(parts[1], out selectedFilter);
				}
				else if (parts[0] == "QUARTERS")
				{
					for (int i = 1; i < parts.Length; i++)
						quarterLabels.Add(parts[i]);
					numQuarters = quarterLabels.Count;
				}
				else if (parts[0] == "YEAR_LABELS")
				{
					for (int i = 1; i + 1 < parts.Length; i += 2)
					{
						if (int.TryParse(parts[i], out int qIdx))
						{
							yearLabelIndices.Add(qIdx);
							yearLabels.Add(parts[i + 1]);
						}
					}
				}
				else if (parts[0] == "SERIES" && parts.Length >= 2)
				{
					var values = new double[numQuarters];
					int count = Math.Min(parts.Length - 2, numQuarters);
					for (int i = 0; i < count; i++)
						double.TryParse(parts[2 + i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]);
					double extra = 0;
					int extraIdx = 2 + numQuarters;
					if (parts.Length > extraIdx)
						double.TryParse(parts[extraIdx], NumberStyles.Float, CultureInfo.InvariantCulture, out extra);
					seriesList.Add(new CapitalCallSeries
					{
						Name = parts[1],
						SeriesIdx = seriesIdx++,
						Values = values,
						UncalledAmount = extra
					});
				}
				else if (parts[0] == "LTD_TOTAL")
				{
					// Sized by numQuarters when this line is read, so it must follow QUARTERS just
					// as the SERIES lines do; without it, LtdTotal is set to null.
					ltdTotal = new double[numQuarters];
					int count = Math.Min(parts.Length - 1, numQuarters);
					for (int i = 0; i < count; i++)
						double.TryParse(parts[1 + i], NumberStyles.Float, CultureInfo.InvariantCulture, out ltdTotal[i]);
				}
			}

			if (hasEntityInfo)
				Distributions.SetEntityItems(InsertSelectorSeparator(selectorItems), selectedFilter);
			else if (hasSelectedFilter)
				Distributions.SetSelectedEntityFromHost(selectedFilter);
			Distributions.QuarterLabels = new ObservableCollection<string>(quarterLabels);
			Distributions.YearLabelIndices = new ObservableCollection<int>(yearLabelIndices);
			Distributions.YearLabels = new ObservableCollection<string>(yearLabels);
			CapitalCallsCard.AssignBrushes(seriesList);
			Distributions.Series = new ObservableCollection<CapitalCallSeries>(seriesList);
			Distributions.LtdTotal = ltdTotal;
			Distributions.AmountsInThousands = amountsInThousands;
			Distributions.YearsBack = yearsBack;
		}

		/// <summary>
		/// Passes the whole text, empty input included, to the asset allocation card.
		/// </summary>
		public void ParseAssetAllocationData(string data)
		{
			AssetAllocation.ParseAssetAllocationData(data);
		}

		/// <summary>
		/// Reads the net worth neighborhood text. SETTINGS is applied to the card as soon as it is
		/// read. NW, LIQ, TAXDEF and SELSEC lines build yearly series, and every BD-tagged line
		/// adds to a per-year breakdown. Apart from SETTINGS, nothing reaches the card until all
		/// lines are read, and then all five data sets are replaced together. Null or empty text
		/// returns with the card unchanged.
		/// </summary>
		public void ParseNetWorthNeighborhoodData(string data)
		{
			if (string.IsNullOrEmpty(data))
				return;

			var points = new List<NwnDataPoint>();
			var liquidByYear = new Dictionary<int, double>();
			var taxDefByYear = new Dictionary<int, double>();
			var selectedSeriesOrder = new List<string>();
			// One year-to-value map per selected security name; selectedSeriesOrder records each
			// name once, the first time it appears.
			var selectedMaps = new Dictionary<string, Dictionary<int, double>>();
			// Per-year breakdown data.
			var breakdown = new Dictionary<int, NwnBreakdownYearData>();

			foreach (var line in data.Split('\n'))
			{
				if (string.IsNullOrWhiteSpace(line)) continue;
				var parts = line.Split('\t');

				// SETTINGS needs seven fields and a numeric rolling-years value, or the whole line
				// is ignored; later fields are optional and default to false, 0 or empty.
				// Arguments are not passed in field order: field 10 goes seventh, before fields 7
				// and 8, and rolling days come from field 9.
				if (parts[0] == "SETTINGS" && parts.Length >= 7)
				{
					int rollingYears;
					if (int.TryParse(parts[1], out rollingYears))
					{
						int rollingDays = 0;
						if (parts.Length >= 10)
							int.TryParse(parts[9], out rollingDays);
						NetWorthNeighborhood.ApplySettings(
							rollingYears,
							parts[2] == "1",
							parts[3] == "1",
							parts[4] == "1",
							parts[5] == "1",
							parts[6] == "1",
							parts.Length >= 11 ? parts[10] : string.Empty,
							parts.Length >= 8 && parts[7] == "1",
							parts.Length >= 9 && parts[8] == "1",
							rollingDays,
							parts.Length >= 12 && parts[11] == "1",
							parts.Length >= 13 ? ParseInt(parts[12]) : 0,
							parts.Length >= 14 && parts[13] == "1",
							parts.Length >= 15 && parts[14] == "1",
							parts.Length >= 16 ? ParseInt(parts[15]) : 0);
					}
				}
				else if (parts[0] == "NW" && parts.Length >= 3)
				{
					int yr;
					double val;
					// Points are appended in line order, so a year repeated in the text gives
					// repeated points.
					if (int.TryParse(parts[1], out yr) && double.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out val))
						points.Add(new NwnDataPoint { Year = yr, NetWorth = val });
				}
				else if (parts[0] == "LIQ" && parts.Length >= 3)
				{
					int yr;
					double val;
					// LIQ and TAXDEF keep one value per year, and the last line for a year wins.
					if (int.TryParse(parts[1], out yr) && double.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out val))
						liquidByYear[yr] = val;
				}
				else if (parts[0] == "TAXDEF" && parts.Length >= 3)
				{
					int yr;
					double val;
					if (int.TryParse(parts[1], out yr) && double.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out val))
						taxDefByYear[yr] = val;
				}
				else if (parts[0] == "SELSEC" && parts.Length >= 4)
				{
					int yr;
					double val;
					string name = parts[2];
					// A later SELSEC line for the same name and year overwrites the earlier value.
					if (int.TryParse(parts[1], out yr) && double.TryParse(parts[3], NumberStyles.Float, CultureInfo.InvariantCulture, out val))
					{
						Dictionary<int, double> map;
						if (!selectedMaps.TryGetValue(name, out map))
						{
							map = new Dictionary<int, double>();
							selectedMaps[name] = map;
							selectedSeriesOrder.Add(name);
						}
						map[yr] = val;
					}
				}
				else if (parts[0] == "BDENT" && parts.Length >= 4)
				{
					// per-entity contribution
					int yr;
					double val;
					if (int.TryParse(parts[1], out yr) && double.TryParse(parts[3], NumberStyles.Float, CultureInfo.InvariantCulture, out val))
					{
						NwnBreakdownYearData bk;
						if (!breakdown.TryGetValue(yr, out bk))
						{ bk = new NwnBreakdownYearData(); breakdown[yr] = bk; }
						// Breakdown lines add rather than overwrite, so repeated keys sum.
						// Example: two BDENT lines for the same year and entity name, carrying 100
						// and 50, leave 150 for that entity. The entry for a year is created by
						// whichever breakdown line mentions that year first.
						bk.EntityVals[parts[2]] = (bk.EntityVals.TryGetValue(parts[2], out double cur) ? cur : 0) + val;
					}
				}
				else if (parts[0] == "BDACLS" && parts.Length >= 5)
				{
					// per-account-class contribution: yr TAB gid TAB name TAB val
					int yr, gid;
					double val;
					if (int.TryParse(parts[1], out yr) && int.TryParse(parts[2], out gid) && double.TryParse(parts[4], NumberStyles.Float, CultureInfo.InvariantCulture, out val))
					{
						NwnBreakdownYearData bk;
						if (!breakdown.TryGetValue(yr, out bk))
						{ bk = new NwnBreakdownYearData(); breakdown[yr] = bk; }
						var acls = bk.AclsVals;
						// Account classes are keyed by the numeric id in field 2; values for the
						// same id add up, while the stored name is taken from the latest line.
						acls[gid] = new NwnAclsEntry(parts[3], (acls.ContainsKey(gid) ? acls[gid].Value : 0) + val);
					}
				}
				else if (parts[0] == "BDSEC" && parts.Length >= 4)
				{
					// per-security contribution
					int yr;
					double val;
					if (int.TryParse(parts[1], out yr) && double.TryParse(parts[3], NumberStyles.Float, CultureInfo.InvariantCulture, out val))
					{
						NwnBreakdownYearData bk;
						if (!breakdown.TryGetValue(yr, out bk))
						{ bk = new NwnBreakdownYearData(); breakdown[yr] = bk; }
						bk.SecVals[parts[2]] = (bk.SecVals.TryGetValue(parts[2], out double cur) ? cur : 0) + val;
					}
				}
				else if (parts[0] == "BDSEC_CASH" && parts.Length >= 3)
				{
					// cash contribution
					int yr;
					double val;
					if (int.TryParse(parts[1], out yr) && double.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out val))
					{
						NwnBreakdownYearData bk;
						if (!breakdown.TryGetValue(yr, out bk))
						{ bk = new NwnBreakdownYearData(); breakdown[yr] = bk; }
						// Cash, other, balance adjustment, external transaction, added and removed
						// lines each feed a single running total per year rather than a keyed map.
						bk.CashVal += val;
					}
				}
				else if (parts[0] == "BDSEC_OTHER" && parts.Length >= 3)
				{
					// other contribution
					int yr;
					double val;
					if (int.TryParse(parts[1], out yr) && double.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out val))
					{
						NwnBreakdownYearData bk;
						if (!breakdown.TryGetValue(yr, out bk))
						{ bk = new NwnBreakdownYearData(); breakdown[yr] = bk; }
						bk.OtherVal += val;
					}
				}
				else if (parts[0] == "BDCATI" && parts.Length >= 4)
				{
					// per-category income contribution
					int yr;
					double val;
					if (int.TryParse(parts[1], out yr) && double.TryParse(parts[3], NumberStyles.Float, CultureInfo.InvariantCulture, out val))
					{
						NwnBreakdownYearData bk;
						if (!breakdown.TryGetValue(yr, out bk))
						{ bk = new NwnBreakdownYearData(); breakdown[yr] = bk; }
						bk.CatInc[parts[2]] = (bk.CatInc.TryGetValue(parts[2], out double cur) ? cur : 0) + val;
					}
				}
				else if (parts[0] == "BDCATE" && parts.Length >= 4)
				{
					// per-category expense contribution
					int yr;
					double val;
					if (int.TryParse(parts[1], out yr) && double.TryParse(parts[3], NumberStyles.Float, CultureInfo.InvariantCulture, out val))
					{
						NwnBreakdownYearData bk;
						if (!breakdown.TryGetValue(yr, out bk))
						{ bk = new NwnBreakdownYearData(); breakdown[yr] = bk; }
						bk.CatExp[parts[2]] = (bk.CatExp.TryGetValue(parts[2], out double cur) ? cur : 0) + val;
					}
				}
				else if (parts[0] == "BDINVD" && parts.Length >= 4)
				{
					// investment-adjustment delta
					int yr;
					double val;
					if (int.TryParse(parts[1], out yr) && double.TryParse(parts[3], NumberStyles.Float, CultureInfo.InvariantCulture, out val))
					{
						NwnBreakdownYearData bk;
						if (!breakdown.TryGetValue(yr, out bk))
						{ bk = new NwnBreakdownYearData(); breakdown[yr] = bk; }
						bk.InvDelta[parts[2]] = (bk.InvDelta.TryGetValue(parts[2], out double cur) ? cur : 0) + val;
					}
				}
				else if (parts[0] == "BDBALADJ" && parts.Length >= 3)
				{
					// balance adjustment total contribution
					int yr;
					double val;
					if (int.TryParse(parts[1], out yr) && double.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out val))
					{
						NwnBreakdownYearData bk;
						if (!breakdown.TryGetValue(yr, out bk))
						{ bk = new NwnBreakdownYearData(); breakdown[yr] = bk; }
						bk.BalAdjVal += val;
					}
				}
				else if (parts[0] == "BDEXTTRANS" && parts.Length >= 3)
				{
					// external transaction contribution
					int yr;
					double val;
					if (int.TryParse(parts[1], out yr) && double.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out val))
					{
						NwnBreakdownYearData bk;
						if (!breakdown.TryGetValue(yr, out bk))
						{ bk = new NwnBreakdownYearData(); breakdown[yr] = bk; }
						bk.ExtTransVal += val;
					}
				}
				else if (parts[0] == "BDADDED" && parts.Length >= 3)
				{
					int yr;
					double val;
					if (int.TryParse(parts[1], out yr) && double.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out val))
					{
						NwnBreakdownYearData bk;
						if (!breakdown.TryGetValue(yr, out bk))
						{ bk = new NwnBreakdownYearData(); breakdown[yr] = bk; }
						bk.AddedVal += val;
					}
				}
				else if (parts[0] == "BDREMOVED" && parts.Length >= 3)
				{
					int yr;
					double val;
					if (int.TryParse(parts[1], out yr) && double.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out val))
					{
						NwnBreakdownYearData bk;
						if (!breakdown.TryGetValue(yr, out bk))
						{ bk = new NwnBreakdownYearData(); breakdown[yr] = bk; }
						bk.RemovedVal += val;
					}
				}
			}

			var selectedSeries = new List<NwnSelSecSeries>();
			// Series are published sorted by name, ignoring case, not in the order first seen.
			// Example: names Beta, alpha, Gamma arrive and are published as alpha, Beta, Gamma.
			foreach (var name in selectedSeriesOrder.OrderBy(n => n, StringComparer.OrdinalIgnoreCase))
				selectedSeries.Add(new NwnSelSecSeries { Name = name, ByYear = selectedMaps[name] });

			// These are set even when the text had no lines of a kind, so a missing section
			// becomes an empty list or map on the card.
			NetWorthNeighborhood.SetRawPoints(points);
			NetWorthNeighborhood.SetLiquidByYear(liquidByYear);
			NetWorthNeighborhood.SetTaxDeferredByYear(taxDefByYear);
			NetWorthNeighborhood.SetSelectedSecsSeries(selectedSeries);
			NetWorthNeighborhood.SetBreakdownData(breakdown);
		}

		/// <summary>
		/// Asks the card for its current settings string; this class keeps no copy of the last
		/// SETTINGS line it read.
		/// </summary>
		public string GetNwnSettings()
		{
			return NetWorthNeighborhood.GetSettingsString();
		}

		/// <summary>
		/// Passes the entity list text straight to the net worth neighborhood card.
		/// </summary>
		public void ParseNwnEntityListData(string data)
		{
			NetWorthNeighborhood.ParseNwnEntityListData(data);
		}

		/// <summary>
		/// Adds separator entries to the given list in place and returns that same list. A
		/// separator goes before the first entity with a positive index that follows a group, and
		/// another before the first entry with index -1. Example: Group1, Group2, Entity(3),
		/// Entry(-1) becomes Group1, Group2, separator, Entity(3), separator, Entry(-1).
		/// </summary>
		internal static IList<EntitySelectorItem> InsertSelectorSeparator(List<EntitySelectorItem> items)
		{
			// Insert a separator between the last group and the first individual entity
			int sepIndex = -1;
			bool foundGroup = false;
			for (int i = 0; i < items.Count; i++)
			{
				// Entries with index 0 or below don't end the run of groups, so only a
				// positive-index entity after a group marks the boundary.
				if (items[i].IsGroup)
					foundGroup = true;
				else if (foundGroup && items[i].AoIndex > 0)
				{
					sepIndex = i;
					break;
				}
			}

			// Separator before the Combination Group
			int sepCgIndex = -1;
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i].AoIndex == -1) // Combination Group
				{
					sepCgIndex = i;
					break;
				}
			}

			if (sepCgIndex >= 0)
				items.Insert(sepCgIndex, new EntitySelectorItem { IsSeparator = true, Name = "──────────────────────────────────" });
			if (sepIndex >= 0)
				items.Insert(sepIndex, new EntitySelectorItem { IsSeparator = true, Name = "──────────────────────────────────" });
			// Runs only when no group boundary was found: with at least two items, the first item
			// is set apart, so X, A, B becomes X, separator, A, B. An empty or single-item list
			// gets nothing from this rule.
			if (sepIndex < 0 && items.Count > 1)
				items.Insert(1, new EntitySelectorItem { IsSeparator = true, Name = "──────────────────────────────────" });

			return items;
		}

		/// <summary>
		/// Returns 0 for null, empty or unparsable text, because TryParse sets its output to 0 on
		/// failure. The invariant culture makes 1234.5 parse the same on every locale, while a
		/// comma-decimal 1234,5 fails and gives 0.
		/// </summary>
		private static double ParseDouble(string s)
		{
			double val;
			double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out val);
			return val;
		}

		/// <summary>
		/// Falls back to 0 in the same way for integers, including values outside the int range,
		/// which also fail to parse.
		/// </summary>
		private static int ParseInt(string s)
		{
			int val;
			int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out val);
			return val;
		}
	}
}
