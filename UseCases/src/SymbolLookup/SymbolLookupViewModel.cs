/*
 * Backs a WPF security-lookup dialog. The user types a query, a 500 ms DispatcherTimer waits for
 * typing to pause, and then either a simple search fills one list or a tabbed advanced search
 * fills per-type lists for stocks, mutual funds, ETFs, indices, crypto and metals. Crypto and
 * metal queries go to a REST symbol-lookup endpoint, the rest go to two fixed investing-service
 * URLs, and Newtonsoft parses both replies. Each search takes a new value of one shared generation
 * counter, so a reply that arrives after a newer search began is dropped. The dialog commands turn
 * the choice into a semicolon-separated record that GetUserSelection returns once the window has
 * closed. On a user-mismatch sign-in, static fields carry the search mode across a close and
 * relaunch, and the next constructor restores and clears them.
 */
using InsideQuicken;
using Newtonsoft.Json;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.Common.RestClient;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.IniReader;
using Garmevo.Interface.Net;
using Garmevo.Interface.GarmevoConfig;
using CyroLix.Authentication;
using System.Web;

using Garmevo.Capabilities;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;

using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

namespace UseCases.SymbolLookup
{
	public class SymbolLookupViewModel : Garmevo.Interface.App.ViewModelBase
	{
		/// <summary>
		/// Debounce timer. The constructor sets its interval and Tick handler, and the
		/// UserQueryString setter restarts it on each change.
		/// </summary>
		private readonly DispatcherTimer queryTimer = new DispatcherTimer();

		/// <summary>
		/// List shown in simple mode. Rows from the investing service carry only symbol and name,
		/// while crypto rows also carry the exchange.
		/// </summary>
		public ObservableCollection<SymbolLookupSearchResults> QueryResults
		{
			get;
			set;
		}

		/// <summary>
		/// Per-tab lists for advanced mode, in tab order 0 to 5: Stock, Mf, Etf, Index, Crypto,
		/// Metal. The first four are refilled one tab at a time, and only the list of the tab being
		/// queried is cleared.
		/// </summary>
		public ObservableCollection<SymbolLookupSearchResults> StockResults
		{
			get;
			set;
		}

		public ObservableCollection<SymbolLookupSearchResults> MfResults
		{
			get;
			set;
		}

		public ObservableCollection<SymbolLookupSearchResults> EtfResults
		{
			get;
			set;
		}

		public ObservableCollection<SymbolLookupSearchResults> IndexResults
		{
			get;
			set;
		}
		/// <summary>
		/// Tab 4. It is filled together with MetalResults from a single crypto/metal request and
		/// takes rows whose exchange ends with "CRYPTO".
		/// </summary>
		public ObservableCollection<SymbolLookupSearchResults> CryptoResults
		{
			get;
			set;
		}
		/// <summary>
		/// Tab 5. It takes rows whose exchange ends with "FOREX".
		/// </summary>
		public ObservableCollection<SymbolLookupSearchResults> MetalResults
		{
			get;
			set;
		}

		/// <summary>
		/// Set once by the constructor from the SKU name and raises no change notification. When
		/// false, crypto/metal queries send no request and end in the empty or no-results state.
		/// </summary>
		public bool ShowCryptoText
		{
			get;
			set;
		}

		/// <summary>
		/// The same text is written into the userMismatch tracking events as their description.
		/// </summary>
		public string DialogTitle
		{
			get
			{
				if (this.ShowAddManualOption)
				{
					return "Add Security to Garmevo";
				}
				return "Security Symbol Lookup";
			}
		}

		/// <summary>
		/// IsCryptoAndMetalSelected raises the change notification for this label, because its
		/// wording depends on that check box.
		/// </summary>
		public string UserQueryLabelText
		{
			get
			{
				if (!isCryptoAndMetalCheck)
				{
					return "Enter symbol or name for this new security";
				}
				return "Enter symbol for this new security";
			}
		}

		public string UserQueryString
		{
			get
			{
				return this.userQueryString;
			}
			set
			{
				// The field is stored before the notifications so that bindings reading HasText or
				// CanSearchCryptoAndMetals see the new text.
				this.userQueryString = value;
				base.RaisePropertyChanged<string>(() => this.UserQueryString);
				base.RaisePropertyChanged<bool>(() => this.HasText);
				base.RaisePropertyChanged<bool>(() => this.CanSearchCryptoAndMetals);
				// Debounce: each keystroke restarts the 500 ms timer, so a query runs only once
				// typing has paused.
				if (this.queryTimer.IsEnabled)
				{
					this.queryTimer.Stop();
					this.queryTimer.Start();
					return;
				}
				// The timer only starts when it was idle; a running timer is restarted above
				// instead.
				this.queryTimer.Start();
			}
		}

		public bool ShowNoResultsMessage
		{
			get
			{
				return this.showNoResultsMessage;
			}
			set
			{
				this.showNoResultsMessage = value;
				base.RaisePropertyChanged<bool>(() => this.ShowNoResultsMessage);
			}
		}

		public bool ShowSimpleResults
		{
			get
			{
				return this.showSimpleResults;
			}
			set
			{
				this.showSimpleResults = value;
				base.RaisePropertyChanged<bool>(() => this.ShowSimpleResults);
			}
		}

		public bool ShowAdvancedResults
		{
			get
			{
				return this.showAdvancedResults;
			}
			set
			{
				this.showAdvancedResults = value;
				base.RaisePropertyChanged<bool>(() => this.ShowAdvancedResults);
			}
		}

		/// <summary>
		/// -1 means no row is selected. This setter and each tab's selection setter below
		/// re-evaluate NextCommand, so the Next button follows the current selection.
		/// </summary>
		public int SimpleQuerySelectionIndex
		{
			get
			{
				return this.simpleQuerySelectionIndex;
			}
			set
			{
				this.simpleQuerySelectionIndex = value;
				base.RaisePropertyChanged<int>(() => this.SimpleQuerySelectionIndex);
				this.NextCommand.RaiseCanExecuteChanged();
			}
		}

		/// <summary>
		/// Set true just before a request goes out and cleared in the finally blocks of both query
		/// methods.
		/// </summary>
		public bool QueryInProgress
		{
			get
			{
				return this.queryInProgress;
			}
			set
			{
				this.queryInProgress = value;
				base.RaisePropertyChanged<bool>(() => this.QueryInProgress);
			}
		}

		/// <summary>
		/// An empty value means no error. FireSimpleQuery's error branch uses its length to decide
		/// whether the message area is shown.
		/// </summary>
		public string ResultErrorMessage
		{
			get
			{
				return this.resultErrorMessage;
			}
			set
			{
				this.resultErrorMessage = value;
				base.RaisePropertyChanged<string>(() => this.ResultErrorMessage);
			}
		}

		/// <summary>
		/// Each advanced tab is fetched separately, so in advanced mode picking a tab starts that
		/// tab's query. FireAdvancedQuery itself moves the tab with useAdvancedQuery switched off
		/// so that this setter starts no query.
		/// </summary>
		public int AdvancedTabSelectionIndex
		{
			get
			{
				return this.advancedTabSelectionIndex;
			}
			set
			{
				this.advancedTabSelectionIndex = value;
				base.RaisePropertyChanged<int>(() => this.AdvancedTabSelectionIndex);
				this.NextCommand.RaiseCanExecuteChanged();
				if (this.useAdvancedQuery)
				{
					// The returned task is not awaited, so the setter returns while the query is
					// still running.
					this.FireAdvancedQuery();
				}
			}
		}

		/// <summary>
		/// -1 means nothing is picked in this tab. ExecuteNextCommand reads only the index that
		/// belongs to the current tab.
		/// </summary>
		public int StockResultsSelectionIndex
		{
			get
			{
				return this.stockResultsSelectionIndex;
			}
			set
			{
				this.stockResultsSelectionIndex = value;
				base.RaisePropertyChanged<int>(() => this.StockResultsSelectionIndex);
				this.NextCommand.RaiseCanExecuteChanged();
			}
		}

		public int MfResultsSelectionIndex
		{
			get
			{
				return this.mfResultsSelectionIndex;
			}
			set
			{
				this.mfResultsSelectionIndex = value;
				base.RaisePropertyChanged<int>(() => this.MfResultsSelectionIndex);
				this.NextCommand.RaiseCanExecuteChanged();
			}
		}

		public int EtfResultsSelectionIndex
		{
			get
			{
				return this.etfResultsSelectionIndex;
			}
			set
			{
				this.etfResultsSelectionIndex = value;
				base.RaisePropertyChanged<int>(() => this.EtfResultsSelectionIndex);
				this.NextCommand.RaiseCanExecuteChanged();
			}
		}


		public int IndexResultsSelectionIndex
		{
			get
			{
				return this.indexResultsSelectionIndex;
			}
			set
			{
				this.indexResultsSelectionIndex = value;
				base.RaisePropertyChanged<int>(() => this.IndexResultsSelectionIndex);
				this.NextCommand.RaiseCanExecuteChanged();
			}
		}

		public int CryptoResultsSelectionIndex
		{
			get
			{
				return this.cryptoResultsSelectionIndex;
			}
			set
			{
				this.cryptoResultsSelectionIndex = value;
				base.RaisePropertyChanged<int>(() => this.CryptoResultsSelectionIndex);
				this.NextCommand.RaiseCanExecuteChanged();
			}
		}
		public int MetalResultsSelectionIndex
		{
			get
			{
				return this.metalResultsSelectionIndex;
			}
			set
			{
				this.metalResultsSelectionIndex = value;
				base.RaisePropertyChanged<int>(() => this.MetalResultsSelectionIndex);
				this.NextCommand.RaiseCanExecuteChanged();
			}
		}

		/// <summary>
		/// The tab headers start empty. Queries set them to "Label (count)": the four investing
		/// tabs use the service's issueCount totals, and the crypto and metal tabs use their list
		/// sizes.
		/// </summary>
		public string StockTabHeaderName
		{
			get
			{
				return this.stockTabHeaderName;
			}
			set
			{
				this.stockTabHeaderName = value;
				base.RaisePropertyChanged<string>(() => this.StockTabHeaderName);
			}
		}
		public string MfTabHeaderName
		{
			get
			{
				return this.mfTabHeaderName;
			}
			set
			{
				this.mfTabHeaderName = value;
				base.RaisePropertyChanged<string>(() => this.MfTabHeaderName);
			}
		}
		public string EtfTabHeaderName
		{
			get
			{
				return this.etfTabHeaderName;
			}
			set
			{
				this.etfTabHeaderName = value;
				base.RaisePropertyChanged<string>(() => this.EtfTabHeaderName);
			}
		}
		public string IndexTabHeaderName
		{
			get
			{
				return this.indexTabHeaderName;
			}
			set
			{
				this.indexTabHeaderName = value;
				base.RaisePropertyChanged<string>(() => this.IndexTabHeaderName);
			}
		}
		public string CryptoTabHeaderName
		{
			get
			{
				return this.cryptoTabHeaderName;
			}
			set
			{
				this.cryptoTabHeaderName = value;
				base.RaisePropertyChanged<string>(() => this.CryptoTabHeaderName);
			}
		}
		public string MetalTabHeaderName
		{
			get
			{
				return this.metalTabHeaderName;
			}
			set
			{
				this.metalTabHeaderName = value;
				base.RaisePropertyChanged<string>(() => this.MetalTabHeaderName);
			}
		}
		/// <summary>
		/// False in selection mode. It also switches the dialog title and the Next button caption,
		/// and it decides whether a no-results message may offer the manual-lookup link.
		/// </summary>
		public bool ShowAddManualOption
		{
			get
			{
				return this.showAddManualOption;
			}
			set
			{
				this.showAddManualOption = value;
				base.RaisePropertyChanged<bool>(() => this.ShowAddManualOption);
				// ShowAddManualOptionDefault is derived from this flag, so its binding is
				// refreshed here too.
				base.RaisePropertyChanged<bool>(() => this.ShowAddManualOptionDefault);
			}
		}

		public bool ShowAddManualOptionDefault
		{
			get
			{
				// The plain "add manually" link is hidden while the error text already carries its
				// own manual-lookup link, so it is not shown twice.
				return this.showAddManualOption && !this.canShowManualLookupLinkInErrorText;
			}
		}

		/// <summary>
		/// Link that switches to advanced mode. The service's showMoreLink sets it after a simple
		/// search, and the crypto route sets it when the new UI is on.
		/// </summary>
		public bool ShowMoreResultsOption
		{
			get
			{
				return this.showMoreResultsOption;
			}
			set
			{
				this.showMoreResultsOption = value;
				base.RaisePropertyChanged<bool>(() => this.ShowMoreResultsOption);
			}
		}
		/// <summary>
		/// Link back to the simple mode. It is shown only while advanced results are on screen and
		/// the version is not Canadian.
		/// </summary>
		public bool ShowDefaultResultsOption
		{
			get
			{
				return this.showDefaultResultsOption;
			}
			set
			{
				this.showDefaultResultsOption = value;
				base.RaisePropertyChanged<bool>(() => this.ShowDefaultResultsOption);
			}
		}

		/// <summary>
		/// Read-only. "Select" is the caption in selection mode and "Next" when the dialog can add
		/// a security.
		/// </summary>
		public string NextButtonContent
		{
			get
			{
				if (!this.ShowAddManualOption)
				{
					return "Select";
				}
				return "Next";
			}
		}

		public bool HasText
		{
			get
			{
				// Returns true when the query is empty, which is the reverse of what the name
				// says. Bindings depend on this meaning.
				return String.IsNullOrEmpty(UserQueryString);
			}
		}

		public bool IsCryptoAndMetalSelected
		{
			get
			{
				return this.isCryptoAndMetalCheck;
			}
			set
			{
				this.isCryptoAndMetalCheck = value;
				base.RaisePropertyChanged<string>(() => this.UserQueryLabelText);
				// Writing the query string back onto itself raises HasText and
				// CanSearchCryptoAndMetals again and restarts the debounce timer, so the search
				// reruns under the new crypto/metal mode.
				string userQueryString = UserQueryString;
				this.UserQueryString = userQueryString;
			}
		}

		/// <summary>
		/// Crypto and metal searches need the new security setup UI, a query starting with "^" or
		/// the crypto/metal check box, and a non-Canadian version.
		/// </summary>
		public bool CanSearchCryptoAndMetals
		{
			get
			{
				// isNewUiSSU holds the result of the last IsNewUiSSU call and is true until that
				// method runs.
				if (isNewUiSSU)
				{
					if (this.UserQueryString.StartsWith("^") || this.IsCryptoAndMetalSelected)
					{
						// The Canada check is resolved from the container on every read of this
						// property.
						var appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
						return (!appManager.IsCanadaVersion());
					}
				}
				return false;
			}
		}

		/// <summary>
		/// When true, the no-results sentence ends in " or" and the view completes it with a link.
		/// The setter also refreshes ShowAddManualOptionDefault, which hides the separate link.
		/// </summary>
		public bool CanShowManualLookupLinkInErrorText
		{
			get
			{
				return this.canShowManualLookupLinkInErrorText;
			}
			set
			{
				this.canShowManualLookupLinkInErrorText = value;
				base.RaisePropertyChanged<bool>(() => this.CanShowManualLookupLinkInErrorText);
				base.RaisePropertyChanged<bool>(() => this.ShowAddManualOptionDefault);
			}
		}

		/// <summary>
		/// Becomes true only when a crypto request reports a missing auth header while
		/// AllowSignInOnUserMismatch is set.
		/// </summary>
		public bool CanShowSignInLinkInErrorText
		{
			get
			{
				return this.canShowSignInLinkInErrorText;
			}
			set
			{
				this.canShowSignInLinkInErrorText = value;
				base.RaisePropertyChanged<bool>(() => this.CanShowSignInLinkInErrorText);
			}
		}

		/// <summary>
		/// The window-typed commands take the dialog itself as their parameter, and Next, Cancel
		/// and AddManual close it after writing userSelection.
		/// </summary>
		public DelegateCommand<Window> NextCommand
		{
			get;
			set;
		}

		public DelegateCommand<Window> CancelCommand
		{
			get;
			set;
		}

		public DelegateCommand<Window> HelpCommand
		{
			get;
			set;
		}

		public DelegateCommand<Window> AddManualCommand
		{
			get;
			set;
		}

		/// <summary>
		/// Parameterless link commands that toggle the search mode or clear the query text.
		/// </summary>
		public DelegateCommand MoreResultsLink
		{
			get;
			set;
		}

		public DelegateCommand DefaultResultsLink
		{
			get;
			set;
		}

		public DelegateCommand ClearSearch
		{
			get;
			set;
		}

		public DelegateCommand<Window> SignInCommand
		{
			get;
			set;
		}

		/// <summary>
		/// Static, so the values outlive the dialog that wrote them. ExecuteSignInCommand writes
		/// them before closing, and the next constructor reads them and resets them.
		/// </summary>
		public static bool RequireUserMismatchRelaunch
		{
			get;
			set;
		}

		/// <summary>
		/// Saved for the relaunched dialog. The constructor shown here takes its query from the
		/// securityName argument instead.
		/// </summary>
		public static string RelaunchSearchString
		{
			get;
			set;
		}

		internal static bool RelaunchCryptoAndMetalSelected
		{
			get;
			set;
		}

		internal static bool RelaunchUseAdvancedQuery
		{
			get;
			set;
		}

		/// <summary>
		/// Starts as true; IsNewUiSSU overwrites it from the INI file.
		/// </summary>
		private static bool isNewUiSSU
		{
			get;
			set;
		} = true;

		/// <summary>
		/// Chooses between the two user-mismatch messages and decides whether the sign-in link is
		/// offered. Only OnUserMismatchSignInAndRelaunch sets it in this class, and nothing here
		/// sets it back to false.
		/// </summary>
		public static bool AllowSignInOnUserMismatch
		{
			get;
			set;
		} = false;

		/// <summary>
		/// securityName seeds the query box. isInSelectionMode hides the manual-add option and
		/// changes the button caption to "Select".
		/// </summary>
		public SymbolLookupViewModel(string securityName, bool isInSelectionMode = false)
		{
			// The commands must exist before the selection-index setters run below, because each
			// setter calls NextCommand.RaiseCanExecuteChanged.
			NextCommand = new DelegateCommand<Window>(this.ExecuteNextCommand, this.CanExecuteNextCommand);
			CancelCommand = new DelegateCommand<Window>(this.ExecuteCancelCommand, this.CanExecuteCancelCommand);
			HelpCommand = new DelegateCommand<Window>(this.ExecuteHelpCommand);
			AddManualCommand = new DelegateCommand<Window>(this.ExecuteAddManualCommand);
			MoreResultsLink = new DelegateCommand(this.ExecuteMoreLinksCommand);
			DefaultResultsLink = new DelegateCommand(this.ExecuteDefaultLinksCommand);
			ClearSearch = new DelegateCommand(this.ExecuteClearSearch);
			SignInCommand = new DelegateCommand<Window>(this.ExecuteSignInCommand);

			this.ShowAddManualOption = !isInSelectionMode;
			this.QueryResults = new ObservableCollection<SymbolLookupSearchResults>();
			// The tab setter calls FireAdvancedQuery when useAdvancedQuery is set, and here
			// useAdvancedQuery is still false, so no query runs yet.
			this.AdvancedTabSelectionIndex = -1;
			this.StockResults = new ObservableCollection<SymbolLookupSearchResults>();
			this.StockResultsSelectionIndex = -1;
			this.StockTabHeaderName = "";
			this.MfResults = new ObservableCollection<SymbolLookupSearchResults>();
			this.MfResultsSelectionIndex = -1;
			this.MfTabHeaderName = "";
			this.EtfResults = new ObservableCollection<SymbolLookupSearchResults>();
			this.EtfResultsSelectionIndex = -1;
			this.EtfTabHeaderName = "";
			this.IndexResults = new ObservableCollection<SymbolLookupSearchResults>();
			this.IndexResultsSelectionIndex = -1;
			this.IndexTabHeaderName = "";
			this.CryptoResults = new ObservableCollection<SymbolLookupSearchResults>();
			this.CryptoResultsSelectionIndex = -1;
			this.CryptoTabHeaderName = "";
			this.MetalResults = new ObservableCollection<SymbolLookupSearchResults>();
			this.MetalResultsSelectionIndex = -1;
			this.MetalTabHeaderName = "";

			// Assigning the query starts the debounce timer. The first tick searches this text in
			// whatever mode has been chosen by then.
			this.UserQueryString = securityName;
			this.SimpleQuerySelectionIndex = -1;
			this.ShowNoResultsMessage = false;
			this.ShowMoreResultsOption = false;
			// Assigns the field directly, so no change notification is raised for
			// ShowDefaultResultsOption here.
			this.showDefaultResultsOption = false;
			this.CanShowManualLookupLinkInErrorText = false;

			this.CanShowSignInLinkInErrorText = false;

			this.queryTimer.Interval = TimeSpan.FromMilliseconds(500);
			this.queryTimer.Tick += this.QueryTimerElapsed;
			// This is the only assignment of bAddToWatchList in the class, so the third field of
			// every selection record formats as "False".
			this.bAddToWatchList = false;

			QMenu q = new QMenu();
			// The advanced, tabbed lookup is the starting mode only when Country_CA returns true.
			this.useAdvancedQuery = q.Country_CA();
			// If useAdvancedQuery was just turned on, this assignment fires the first advanced
			// query.
			this.AdvancedTabSelectionIndex = 0;

			var auth = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
			string skuName = auth.GetSkuName();
			// Crypto and metal searching is enabled only for these SKU names; any other SKU,
			// including an empty one, leaves it off.
			ShowCryptoText = skuName == "deluxe" || skuName == "premier" || skuName == "hab" || skuName == "rpm" || skuName == "familyorganization";
			IsCryptoAndMetalSelected = false;

			// Set only when a sign-in after a user mismatch closed the previous dialog; the saved
			// mode is restored here and then cleared so a later, normal opening does not reuse it.
			if (RequireUserMismatchRelaunch)
			{
				IsCryptoAndMetalSelected = RelaunchCryptoAndMetalSelected;
				if (RelaunchUseAdvancedQuery && !this.useAdvancedQuery)
				{
					useAdvancedQuery = true;
					this.AdvancedTabSelectionIndex = 0;
				}
				ResetRelaunchParameters();
			}
		}

		/// <summary>
		/// The result is a semicolon-separated record:
		/// "symbol;name;addToWatchList;exchange;country" for a pick, "OperationAddManually;query"
		/// for manual entry, or "OperationCancelled; ; " when nothing was chosen.
		/// </summary>
		public string GetUserSelection()
		{
			// userSelection is null before any command runs and empty after a cleared search; both
			// give the cancel record.
			if (!String.IsNullOrEmpty(userSelection))
			{
				return userSelection;
			}
			return "OperationCancelled; ; ";
		}

		/// <summary>
		/// Builds one "Name:v1,v2" entry per header; if a header has no values, its slot stays
		/// null.
		/// </summary>
		string[] ConvertAuthHeadersToStringArray(WebHeaderCollection authHeaderCollection)
		{
			// For example, a header "X" with values "a" and "b" produces "X:a,b". The array has
			// one slot per header, in collection order.
			int howMany = authHeaderCollection.Count;
			string[] displayString = new string[howMany];

			for (int j = 0; j < howMany; j++)
			{
				string authHeaderName = authHeaderCollection.GetKey(j);
				string[] authHeaderValues = authHeaderCollection.GetValues(authHeaderName);

				string authHeaderValue = "";
				if (authHeaderValues != null && authHeaderValues.Length > 0)
				{

					for (int i = 0; i < authHeaderValues.Length; i++)
					{
						authHeaderValue += authHeaderValues[i];
						if (i != authHeaderValues.Length - 1)
							authHeaderValue += ",";
					}

					string authHeaderPair = authHeaderName + ":" + authHeaderValue;
					displayString[j] = authHeaderPair;
				}
			}
			return displayString;
		}

		/// <summary>
		/// Reads the NewSecuritySetupUI key from the shared config INI, defaulting to 1 when
		/// absent; any value above 0 turns the new UI on. If reading fails, the last stored value
		/// is kept.
		/// </summary>
		public static bool IsNewUiSSU()
		{
			try
			{
				// The INI path is built from the machine-wide common application data folder.
				string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\Quicken\Config\Garmevo.ini";
				IniParser Parser = new IniParser(path);
				int srcVal = Parser.ReadInt("NewSecuritySetupUI", "Garmevo", 1);
				// For example, a stored 0 or a negative value turns the new UI off, while 1, 2 or
				// a missing key turns it on.
				isNewUiSSU = srcVal > 0;
			}
			catch (Exception ex)
			{
				IErrorReport ErrorRepObject = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
				ErrorRepObject.LogData("Exception in reading INI value - IsNewUiSSU: " + ex.Message, logType.NONETWORK);
			}

			return isNewUiSSU;
		}

		/// <summary>
		/// async void because it is a timer event handler. The timer is stopped first so each pause
		/// in typing produces one query, and the mode is read at tick time rather than when typing
		/// started.
		/// </summary>
		private async void QueryTimerElapsed(object sender, EventArgs e)
		{
			this.queryTimer.Stop();
			if (this.useAdvancedQuery)
			{
				await this.FireAdvancedQuery();
				return;
			}
			await this.FireSimpleQuery();
		}

		private void ExecuteMoreLinksCommand()
		{
			// The flag is set before the tab index, so the tab setter starts the advanced query
			// for tab 0.
			this.useAdvancedQuery = true;
			this.AdvancedTabSelectionIndex = 0;
			this.SimpleQuerySelectionIndex = -1;
		}

		private void ExecuteDefaultLinksCommand()
		{
			// The flag is cleared first so that setting the tab to -1 starts no advanced query.
			// The simple list then preselects its first row, and the result panels are switched
			// before the simple query runs.
			this.useAdvancedQuery = false;

			this.AdvancedTabSelectionIndex = -1;
			this.SimpleQuerySelectionIndex = 0;
			this.ShowAdvancedResults = false;
			this.ShowDefaultResultsOption = false;
			this.ShowSimpleResults = true;
			this.ShowMoreResultsOption = true;
			// The task is not awaited; the command returns while the search runs.
			this.FireSimpleQuery();
		}

		private void ExecuteNextCommand(object parameter)
		{
			// Starts from the cancelled value so that closing with no valid selection still
			// reports a cancel.
			this.userSelection = "OperationCancelled; ; ";
			if (this.useAdvancedQuery)
			{
				// Tab order is fixed: 0 stocks, 1 mutual funds, 2 ETFs, 3 indices, 4 crypto, 5
				// metals. CanExecuteNextCommand and FireAdvancedQuery use the same indices.
				switch (AdvancedTabSelectionIndex)
				{
					case 0:
						if (-1 != StockResultsSelectionIndex)
						{
							// For example, a stock row with symbol ABC, name Abc Corp, exchange
							// NYSE and country US gives "ABC;Abc Corp;False;NYSE;US".
							userSelection = string.Format("{0};{1};{2};{3};{4}", RemoveStockMarketEncodeForCanadaianStocks(StockResults[StockResultsSelectionIndex].Symbol), StockResults[StockResultsSelectionIndex].CompanyName, this.bAddToWatchList, StockResults[StockResultsSelectionIndex].Exchange, StockResults[StockResultsSelectionIndex].Country);
						}
						break;
					case 1:
						if (-1 != MfResultsSelectionIndex)
						{
							string exchange = MfResults[MfResultsSelectionIndex].Exchange;
							// Canadian mutual funds are reported with the exchange "MUTUAL"
							// whatever the service returned.
							if ("CA" == MfResults[MfResultsSelectionIndex].Country)
								exchange = "MUTUAL";
							userSelection = string.Format("{0};{1};{2};{3};{4}", RemoveStockMarketEncodeForCanadaianStocks(MfResults[MfResultsSelectionIndex].Symbol), MfResults[MfResultsSelectionIndex].CompanyName, this.bAddToWatchList, exchange, MfResults[MfResultsSelectionIndex].Country);
						}
						break;
					case 2:
						if (-1 != EtfResultsSelectionIndex)
						{
							userSelection = string.Format("{0};{1};{2};{3};{4}", RemoveStockMarketEncodeForCanadaianStocks(EtfResults[EtfResultsSelectionIndex].Symbol), EtfResults[EtfResultsSelectionIndex].CompanyName, this.bAddToWatchList, EtfResults[EtfResultsSelectionIndex].Exchange, EtfResults[EtfResultsSelectionIndex].Country);
						}
						break;
					case 3:
						if (-1 != IndexResultsSelectionIndex)
						{
							userSelection = string.Format("{0};{1};{2};{3};{4}", RemoveStockMarketEncodeForCanadaianStocks(IndexResults[IndexResultsSelectionIndex].Symbol), IndexResults[IndexResultsSelectionIndex].CompanyName, this.bAddToWatchList, IndexResults[IndexResultsSelectionIndex].Exchange, IndexResults[IndexResultsSelectionIndex].Country);
						}
						break;
					case 4:
						if (-1 != CryptoResultsSelectionIndex)
						{
							userSelection = string.Format("{0};{1};{2};{3};{4}", RemoveStockMarketEncodeForCanadaianStocks(CryptoResults[CryptoResultsSelectionIndex].Symbol), CryptoResults[CryptoResultsSelectionIndex].CompanyName, this.bAddToWatchList, CryptoResults[CryptoResultsSelectionIndex].Exchange, CryptoResults[CryptoResultsSelectionIndex].Country);
						}
						break;
					case 5:
						if (-1 != MetalResultsSelectionIndex)
						{
							userSelection = string.Format("{0};{1};{2};{3};{4}", RemoveStockMarketEncodeForCanadaianStocks(MetalResults[MetalResultsSelectionIndex].Symbol), MetalResults[MetalResultsSelectionIndex].CompanyName, this.bAddToWatchList, MetalResults[MetalResultsSelectionIndex].Exchange, MetalResults[MetalResultsSelectionIndex].Country);
						}
						break;
				}
			}
			else if (-1 != this.SimpleQuerySelectionIndex)
			{
				// Rows from the investing simple search have no exchange or country, so a pick of
				// ABC / Abc Corp yields "ABC;Abc Corp;False;;".
				userSelection = string.Format("{0};{1};{2};{3};{4}", RemoveStockMarketEncodeForCanadaianStocks(QueryResults[SimpleQuerySelectionIndex].Symbol), QueryResults[SimpleQuerySelectionIndex].CompanyName, this.bAddToWatchList, QueryResults[SimpleQuerySelectionIndex].Exchange, QueryResults[SimpleQuerySelectionIndex].Country);
			}

			// The window closes whether or not a record was built; without a selection the caller
			// reads the cancel record.
			Window window = parameter as Window;
			if (window != null)
			{
				window.Close();
			}

		}

		/// <summary>
		/// Only in the Canadian version, strips every listed exchange prefix from the symbol, for
		/// example "TSE:ABC" becomes "ABC". Other versions return the symbol unchanged.
		/// </summary>
		private string RemoveStockMarketEncodeForCanadaianStocks(string tickerSymbol)
		{
			IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");

			if (!appManager.IsCanadaVersion())
				return tickerSymbol;

			string[] preFixes = new string[] { "TSE:", "VSE:", "ME:", "CANOTC:", "WSE:", "MUTUAL:" };

			string tickerToUse = tickerSymbol;

			foreach (string prefix in preFixes)
			{
				// Replace removes each prefix wherever it occurs in the symbol, not only at its
				// start. For example, "MUTUAL:XYZ" becomes "XYZ".
				tickerToUse = tickerToUse.Replace(prefix, "");
			}

			return tickerToUse;
		}

		private void ExecuteCancelCommand(object parameter)
		{
			Window window = parameter as Window;
			// Written even when no window is passed, so GetUserSelection reports a cancel either
			// way.
			this.userSelection = "OperationCancelled; ; ";
			if (window != null)
			{
				window.Close();
			}
		}

		private void ExecuteHelpCommand(object parameter)
		{
			Window window = parameter as Window;
			// Passes the dialog's native window handle and a fixed help topic number to the
			// application's help.
			QuickenInteropNS.CQWAppManager.Instance().DoGarmevoHelp(new WindowInteropHelper(window).Handle, 56093);
		}

		private void ExecuteAddManualCommand(object parameter)
		{
			Window window = parameter as Window;
			// Uses the raw query text. For example, "xyz" gives "OperationAddManually;xyz".
			this.userSelection = string.Format("OperationAddManually;{0}", this.userQueryString);
			if (window != null)
			{
				window.Close();
			}
		}

		private void ExecuteSignInCommand(object parameter)
		{
			try
			{
				Window window = parameter as Window;
				var appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
				if (appManager != null && window != null)
				{
					// The false argument is passed as it stands. The whole command body is inside
					// a try, so failures are only logged.
					bool isUserMismatch = appManager.IsUserMismatch(false);
					if (isUserMismatch)
					{
						// A sign-in on user mismatch cannot run inside this dialog: the search
						// state goes into static fields, the dialog is cancelled, and the security
						// setup is relaunched on a later dispatcher turn so this window is closed
						// first.
						SymbolLookupViewModel.RequireUserMismatchRelaunch = true;
						SymbolLookupViewModel.RelaunchSearchString = this.userQueryString;
						SymbolLookupViewModel.RelaunchCryptoAndMetalSelected = this.IsCryptoAndMetalSelected;
						SymbolLookupViewModel.RelaunchUseAdvancedQuery = this.useAdvancedQuery;
						// Cancelling first leaves a cancel record for the caller, and the relaunch
						// then runs as a separate step.
						this.CancelCommand.Execute(window);
						// Posts the relaunch to the current thread's dispatcher, so it runs after
						// this command and the window close have finished.
						Dispatcher.CurrentDispatcher.BeginInvoke(new Action(OnUserMismatchSignInAndRelaunch));
					}
					else
					{
						IAuthenticationServices authenticationServices = IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices");
						WebHeaderCollection authHeaders;
						// The headers are requested for their side effect of getting an
						// authenticated session; the returned collection is not used.
						authenticationServices?.RequestAuthHeadersManaged(out authHeaders);
						IAuthenticationServices authenticationMgr = IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices");

						// A search is repeated only when a user is signed in after the header
						// request.
						if (authenticationMgr != null && authenticationMgr.IsUserSignedIn())
						{
							if (this.useAdvancedQuery)
								this.FireAdvancedQuery();
							else
								this.FireSimpleQuery();
						}
					}
				}
			}
			catch (Exception ex)
			{
				IErrorReport er = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
				er?.LogData(@"Exception in SymbolLookupViewModel::ExecuteSignInCommand - " + ex.Message, logType.NONETWORK);
			}
		}

		private static void ResetRelaunchParameters()
		{
			// The constructor calls this after restoring the saved mode.
			// OnUserMismatchSignInAndRelaunch calls it for "Change Owner" and unknown outcomes, so
			// only "Cancel" and "Sign In" keep the saved state for the next dialog.
			RequireUserMismatchRelaunch = false;
			RelaunchSearchString = string.Empty;
			RelaunchCryptoAndMetalSelected = false;
			RelaunchUseAdvancedQuery = false;
		}

		/// <summary>
		/// Next is enabled only when the list shown in the current mode or tab has a selection; an
		/// unknown tab index leaves it disabled.
		/// </summary>
		private bool CanExecuteNextCommand(object parameter)
		{
			bool hasSelection = false;
			if (this.useAdvancedQuery)
			{
				switch (AdvancedTabSelectionIndex)
				{
					case 0:
						hasSelection = (-1 != this.StockResultsSelectionIndex);
						break;
					case 1:
						hasSelection = (-1 != this.MfResultsSelectionIndex);
						break;
					case 2:
						hasSelection = (-1 != this.EtfResultsSelectionIndex);
						break;
					case 3:
						hasSelection = (-1 != this.IndexResultsSelectionIndex);
						break;
					case 4:
						hasSelection = (-1 != this.CryptoResultsSelectionIndex);
						break;
					case 5:
						hasSelection = (-1 != this.MetalResultsSelectionIndex);
						break;
				}
			}
			else
			{
				hasSelection = (-1 != this.SimpleQuerySelectionIndex);
			}
			return hasSelection;
		}

		private bool CanExecuteCancelCommand(object parameter)
		{
			// Cancel stays enabled at all times, even while a query is running.
			return true;
		}

		private void ExecuteClearSearch()
		{
			// Goes through the property so that bindings refresh and the timer fires; the query
			// that follows, run on empty text, clears the results.
			this.UserQueryString = string.Empty;
		}

		/// <summary>
		/// Simple search. A query starting with "^", or any query while crypto/metal is checked,
		/// goes to the crypto/forex lookup; every other query goes to the investing symbol service.
		/// </summary>
		private async Task FireSimpleQuery()
		{
			bool isError = false;
			// Example: a query takes generation 5, the user keeps typing, and a newer query takes
			// 6. When the reply to the first arrives, 5 no longer matches 6, so it returns without
			// touching the lists.
			int generation = ++this.queryGeneration;

			if (String.IsNullOrEmpty(this.userQueryString))
				isError = true;

			// Error flags and text are reset at the start of every run, so a stale message never
			// stays beside new results.
			ShowNoResultsMessage = CanShowManualLookupLinkInErrorText = false;
			ResultErrorMessage = string.Empty;
			this.CanShowSignInLinkInErrorText = false;

			if (false == isError)
			{
				if ((this.userQueryString.StartsWith("^") || this.IsCryptoAndMetalSelected))
				{
					isError = true;

					if (ShowCryptoText)
					{
						// Minimum length: 2 characters with the check box set, otherwise 3, so
						// "^B" alone is not sent. A shorter query shows only an empty result.
						if ((IsCryptoAndMetalSelected == true && this.userQueryString.Length > 1) ||
																(this.userQueryString.Length > 2))
						{
							try
							{
								this.QueryInProgress = true;
								// Yielding on the UI thread lets the dispatcher handle the
								// busy-state update before the request is built.
								await Task.Yield();
								var c = ConfigInfo.Instance.GetQCSBaseURL() + "/v2/investments/symbol-lookup?limit=30&keyword=";
								var d = string.Empty;
								if (userQueryString.StartsWith("^"))
								{
									d = userQueryString;
								}
								else
								{
									// The lookup service is always given a "^"-prefixed keyword,
									// so "BTC" is sent as "^BTC" before URL encoding.
									d = "^" + userQueryString;
								}
								string endPointEncoded = c + HttpUtility.UrlEncode(d);
								// The blocking HTTPS call runs on a thread-pool thread. The await
								// resumes on the UI thread, where the observable collections may
								// be changed.
								var response = await Task.Run(() => { return new RestClientServiceHandler().MakeHttpsRequest(endPointEncoded); });
								if (generation != this.queryGeneration)
									return;

								string resp = response.Response;
								// response.StatusCode is compared with WebExceptionStatus values
								// elsewhere, so both sides are cast to int to test against HTTP
								// 200.
								if ((int)response.StatusCode == (int)HttpStatusCode.OK &&
									string.IsNullOrWhiteSpace(resp) == false)
								{
									QueryResults.Clear();

									var responseObj = JsonConvert.DeserializeObject<V2SymbolSearchResultList>(resp);
									// Set true before the loop; the first crypto or forex row
									// added turns it off again.
									ShowNoResultsMessage = true;
									if (responseObj.V2SymbolSearchResult != null)
									{
										foreach (var r in responseObj.V2SymbolSearchResult)
										{
											// Only crypto and forex exchanges are kept; any other
											// match is dropped, and the no-results message stays
											// on if none remain.
											if (r.exchange.EndsWith("CRYPTO") || r.exchange.EndsWith("FOREX"))
											{
												ShowNoResultsMessage = false;
												QueryResults.Add(new SymbolLookupSearchResults() { Symbol = r.symbol, CompanyName = r.name, Exchange = r.exchange });
											}
										}
										ShowSimpleResults = true;
										ShowAdvancedResults = false;
										if (isNewUiSSU)
										{
											ShowMoreResultsOption = true;
											ShowDefaultResultsOption = false;
										}
										return;
									}

									// Reached when the body has no "results" array; the
									// manual-lookup link appears only in add mode under the new
									// UI, and the message ends with " or" so the link completes
									// the sentence.
									CanShowManualLookupLinkInErrorText = this.ShowAddManualOption && isNewUiSSU;
									ResultErrorMessage = "No results found for your search. Try checking the spelling or using a different keyword" + (CanShowManualLookupLinkInErrorText ? " or" : ".");
									ShowSimpleResults = false;
									ShowAdvancedResults = false;
									ShowMoreResultsOption = false;
									ShowDefaultResultsOption = false;
									return;
								}
								else
								{
									// For any other failure, no message is set here. The error
									// branch below then clears the list and, as ResultErrorMessage
									// is empty, shows no message: a 500 reply, for example, just
									// leaves an empty list.
									if (response.AuthHeaderMissing)
									{
										this.ResultErrorMessage = AllowSignInOnUserMismatch ? UserMismatchErrorText1 : UserMismatchErrorText2;
										this.CanShowSignInLinkInErrorText = AllowSignInOnUserMismatch;
										// Records the mismatch through the behavior tracker along
										// with the dialog title.
										SendMixPanelEvent(string.Format("userMismatch;source:Security Setup;type:Default Matches;description:{0}", this.DialogTitle));
									}
								}
							}
							catch
							{
							}
							finally
							{
								// The busy flag clears before the error branch below runs, since
								// that branch sends no request.
								QueryInProgress = false;
							}
						}
					}
				}
			}

			// Also reached after a successful crypto search falls through, so the result list
			// shows only when that search returned early.
			if (isError)
			{
				QueryResults.Clear();
				SimpleQuerySelectionIndex = -1;
				userSelection = String.Empty;
				ShowSimpleResults = false;
				ShowAdvancedResults = false;
				ShowMoreResultsOption = false;
				ShowNoResultsMessage = ResultErrorMessage.Length > 0;
				CanShowManualLookupLinkInErrorText = false;
				return;
			}

			// Investing-service route for ordinary queries that do not start with "^" while the
			// check box is off.
			this.QueryInProgress = true;

			try
			{
				ShowSimpleResults = true;
				ShowAdvancedResults = false;

				await Task.Yield();

				// The query text is escaped as a JSON string, and the inputs JSON is then escaped
				// for the URL.
				WebRequest request = WebRequest.Create(new UriBuilder(SimpleQueryUrl) { Query = "inputs=" + Uri.EscapeDataString(string.Format("{{\"q\":{0}}}", JsonConvert.ToString(UserQueryString))) }.Uri);

				// HttpWebRequest reports a non-success HTTP status by throwing WebException here,
				// which leads to the catch below.
				System.Net.WebResponse webResponse = await request.GetResponseAsync();
				using (HttpWebResponse response = webResponse as HttpWebResponse)
				{
					// Checked before clearing, so a stale reply leaves the newer search's results
					// in place.
					if (generation != this.queryGeneration)
						return;
					QueryResults.Clear();
					if (response == null || response.StatusCode != HttpStatusCode.OK)
					{
						ResultErrorMessage = InternetConnectionErrorText;
						ShowSimpleResults = false;
						ShowAdvancedResults = false;
						ShowNoResultsMessage = true;
						CanShowManualLookupLinkInErrorText = false;
						return;
					}

					var respStream = response.GetResponseStream();
					if (respStream == null)
					{
						ResultErrorMessage = InternetConnectionErrorText;
						ShowSimpleResults = false;
						ShowAdvancedResults = false;
						ShowNoResultsMessage = true;
						CanShowManualLookupLinkInErrorText = false;
						return;
					}

					string json;
					using (var reader = new System.IO.StreamReader(respStream))
					{
						json = await reader.ReadToEndAsync();
						// The service may wrap the JSON in a "symbolSearch.handleResults(...)"
						// JSONP call; the prefix and the final character, the closing parenthesis,
						// are removed before parsing.
						if (json.StartsWith("symbolSearch"))
						{
							string on = json.Replace("symbolSearch.handleResults(", "");
							// For example, "symbolSearch.handleResults({...})" becomes "{...}".
							json = on.Remove(on.Length - 1);
						}
					}
					// The read is another await, so a newer query may have started meanwhile and
					// is checked for again.
					if (generation != this.queryGeneration)
						return;

					var jsonData = JsonConvert.DeserializeObject<MarkitRootObject>(json);

					// The service itself decides whether the "more results" link is offered.
					ShowMoreResultsOption = jsonData.showMoreLink;
					ShowDefaultResultsOption = false;

					// data is a list of groups, flattened into one list in the order returned.
					foreach (MarkitResult o in (from res in jsonData.data
												select res).SelectMany(res => res))
					{
						this.QueryResults.Add(new SymbolLookupSearchResults() { Symbol = o.s, CompanyName = o.n });
					}

					if (0 >= QueryResults.Count)
					{
						CanShowManualLookupLinkInErrorText = this.ShowAddManualOption && isNewUiSSU;
						ResultErrorMessage = "No results found for your search. Try checking the spelling or using a different keyword" + (CanShowManualLookupLinkInErrorText ? " or" : ".");
						ShowSimpleResults = false;
						ShowAdvancedResults = false;
						ShowNoResultsMessage = true;
					}
				}
			}
			catch
			{
				// Any network or parse failure clears the list and shows the connection message,
				// with no manual-lookup link.
				QueryResults.Clear();
				ResultErrorMessage = InternetConnectionErrorText;
				ShowSimpleResults = false;
				ShowAdvancedResults = false;
				ShowNoResultsMessage = true;
				CanShowManualLookupLinkInErrorText = false;
			}
			finally
			{
				this.QueryInProgress = false;
			}
		}

		/// <summary>
		/// Tabbed search. The crypto/metal route fills tabs 4 and 5 from one request; the other
		/// route asks the investing service for the current tab's issue type only, 10 rows, while
		/// tab headers carry the totals from issueCount.
		/// </summary>
		private async Task FireAdvancedQuery()
		{
			int generation = ++this.queryGeneration;
			// An empty query clears the simple list and the four investing lists. CryptoResults
			// and MetalResults keep their rows; only their selections are reset.
			if (String.IsNullOrEmpty(this.userQueryString))
			{
				this.QueryResults.Clear();
				this.StockResults.Clear();
				this.MfResults.Clear();
				this.EtfResults.Clear();
				this.IndexResults.Clear();

				this.SimpleQuerySelectionIndex = -1;
				this.StockResultsSelectionIndex = -1;
				this.MfResultsSelectionIndex = -1;
				this.EtfResultsSelectionIndex = -1;
				this.IndexResultsSelectionIndex = -1;
				this.CryptoResultsSelectionIndex = -1;
				this.MetalResultsSelectionIndex = -1;
				this.userSelection = string.Empty;
				this.ShowSimpleResults = false;
				this.ShowAdvancedResults = false;
				// The chained assignment sets all four flags to false in one statement.
				ShowDefaultResultsOption = ShowNoResultsMessage = CanShowManualLookupLinkInErrorText = this.CanShowSignInLinkInErrorText = false;
				return;
			}

			this.QueryInProgress = true;
			this.ShowSimpleResults = false;
			ShowAdvancedResults = true;
			ShowMoreResultsOption = ShowNoResultsMessage = CanShowManualLookupLinkInErrorText = this.CanShowSignInLinkInErrorText = false;
			QMenu q = new QMenu();
			// The "default results" link is offered only outside Canada, where the simple mode is
			// available.
			ShowDefaultResultsOption = !q.Country_CA();

			try
			{

				// From Crypto/Metals
				if (CanSearchCryptoAndMetals)
				{
					bool bResults = false;

					ResultErrorMessage = string.Empty;
					this.CryptoResultsSelectionIndex = -1;
					this.MetalResultsSelectionIndex = -1;

					// Advance to crypto tab if on stock/mutual/etf/indice tabs.
					if (this.AdvancedTabSelectionIndex <= 3)
					{
						// The flag is off while the tab changes so the tab setter does not start a
						// nested FireAdvancedQuery. A nested call would take a new generation and
						// make this call drop its own reply.
						this.useAdvancedQuery = false;
						this.AdvancedTabSelectionIndex = 4;
						this.useAdvancedQuery = true;
					}

					CryptoResults.Clear();
					MetalResults.Clear();

					if (ShowCryptoText)
					{
						if ((IsCryptoAndMetalSelected == true && this.userQueryString.Length > 1) ||
															  (this.userQueryString.Length > 2))
						{
							try
							{
								// The advanced crypto request asks for up to 500 matches against
								// 30 in the simple search.
								var c = ConfigInfo.Instance.GetQCSBaseURL() + "/v2/investments/symbol-lookup?limit=500&keyword=";
								var d = string.Empty;
								if (userQueryString.StartsWith("^"))
								{
									d = userQueryString;
								}
								else
								{
									d = "^" + userQueryString;
								}
								string endPointEncoded = c + HttpUtility.UrlEncode(d);

								// As in the simple route, the request runs on a worker thread and
								// the lists are filled after resuming on the UI thread.
								var response = await Task.Run(() => { return new RestClientServiceHandler().MakeHttpsRequest(endPointEncoded); });
								if (generation != this.queryGeneration)
									return;

								string resp = response.Response;
								if ((int)response.StatusCode == (int)HttpStatusCode.OK &&
									string.IsNullOrWhiteSpace(resp) == false)
								{
									QueryResults.Clear();

									var responseObj = JsonConvert.DeserializeObject<V2SymbolSearchResultList>(resp);
									if (responseObj.V2SymbolSearchResult != null)
									{
										foreach (var r in responseObj.V2SymbolSearchResult)
										{
											// Rows are sorted by exchange suffix; a row that ends
											// in neither "CRYPTO" nor "FOREX" is dropped.
											if (r.exchange.EndsWith("CRYPTO"))
											{
												bResults = true;
												var crypto = new SymbolLookupSearchResults() { Symbol = r.symbol, CompanyName = r.name, Exchange = r.exchange };
												CryptoResults.Add(crypto);
											}
											else if (r.exchange.EndsWith("FOREX"))
											{
												bResults = true;
												var forex = new SymbolLookupSearchResults() { Symbol = r.symbol, CompanyName = r.name, Exchange = r.exchange };
												MetalResults.Add(forex);
											}
										}
									}
								}
								else
								{
									if (response.AuthHeaderMissing)
									{
										this.ResultErrorMessage = AllowSignInOnUserMismatch ? UserMismatchErrorText1 : UserMismatchErrorText2;
										this.CanShowSignInLinkInErrorText = AllowSignInOnUserMismatch;
										SendMixPanelEvent(string.Format("userMismatch;source:Security Setup;type:Additional Matches;description:{0}", this.DialogTitle));
									}
									else if (response.StatusCode == WebExceptionStatus.ConnectFailure)
									{
										// Any other non-OK reply leaves the message empty, and the
										// no-results text is shown further down.
										this.ResultErrorMessage = SymbolLookupViewModel.InternetConnectionErrorText;
									}
								}
							}
							catch
							{
							}
						}
					}
					// bResults stays false if the request failed or was skipped, and then the
					// no-results or error text is shown.
					bResults = bResults && (CryptoResults.Count > 0 || MetalResults.Count > 0);
					if (bResults == false)
					{
						// A sign-in or connection message already set is kept, not replaced by the
						// no-results text.
						if (this.ResultErrorMessage.Length == 0)
						{
							CanShowManualLookupLinkInErrorText = this.ShowAddManualOption && isNewUiSSU;
							ResultErrorMessage = "No results found for your search. Try checking the spelling or using a different keyword" + (CanShowManualLookupLinkInErrorText ? " or" : ".");
						}
					}
					else
					{
						// For example, 3 crypto rows and 2 forex rows give "Crypto (3)" and
						// "Metals (2)".
						this.CryptoTabHeaderName = $"Crypto ({CryptoResults.Count})";
						this.MetalTabHeaderName = $"Metals ({MetalResults.Count})";
					}
					this.ShowNoResultsMessage = !bResults;
					this.ShowSimpleResults = false;
					this.ShowMoreResultsOption = false;
					this.ShowAdvancedResults = bResults;
					// This overrides the earlier outside-Canada value: the link back appears only
					// when crypto or metal rows were found.
					this.ShowDefaultResultsOption = bResults;


				}
				else
				{

					// Advance to stocks tab if on crypto/forex tabs.
					if (this.AdvancedTabSelectionIndex > 3)
					{
						this.useAdvancedQuery = false;
						// Same reason as for the crypto tab: with the flag off, the setter starts
						// no nested query.
						this.AdvancedTabSelectionIndex = 0;
						this.useAdvancedQuery = true;
					}

					this.StockResultsSelectionIndex = -1;
					this.MfResultsSelectionIndex = -1;
					this.EtfResultsSelectionIndex = -1;
					this.IndexResultsSelectionIndex = -1;

					// Issue type codes sent to the service: EQ stocks, MF mutual funds, ETF, IN
					// indices. Only the list of the current tab is cleared and refilled.
					string queryType = "EQ";
					switch (AdvancedTabSelectionIndex)
					{
						case 0:
							queryType = "EQ";
							this.StockResults.Clear();
							break;
						case 1:
							queryType = "MF";
							this.MfResults.Clear();
							break;
						case 2:
							queryType = "ETF";
							this.EtfResults.Clear();
							break;
						case 3:
							queryType = "IN";
							this.IndexResults.Clear();
							break;
					}

					UriBuilder builder = new UriBuilder(AdvancedQueryUrl);
					// For example, "abc" on tab 0 sends
					// {"searchStr":"abc","issueType":"EQ","numRows":"10"}, escaped into the inputs
					// parameter.
					builder.Query = "inputs=" + Uri.EscapeDataString(string.Format("{{\"searchStr\":{0},\"issueType\":\"{1}\",\"numRows\":\"10\"}}", JsonConvert.ToString(UserQueryString), queryType));
					WebRequest request = WebRequest.Create(builder.Uri);

					await Task.Yield();

					System.Net.WebResponse webResponse = await request.GetResponseAsync();
					using (HttpWebResponse response = webResponse as HttpWebResponse)
					{
						// The generation is checked before any list changes and again after the
						// body is read.
						if (generation != this.queryGeneration)
							return;

						if (response == null || response.StatusCode != HttpStatusCode.OK)
						{
							ResultErrorMessage = InternetConnectionErrorText;
							ShowSimpleResults = false;
							ShowAdvancedResults = false;
							ShowNoResultsMessage = true;
							ShowDefaultResultsOption = false;
							CanShowManualLookupLinkInErrorText = false;
							return;
						}

						StreamReader reader = new StreamReader(response.GetResponseStream());
						string dataString = await reader.ReadToEndAsync();
						if (generation != this.queryGeneration)
							return;
						CompleteRootObject myDeserializedObjList = JsonConvert.DeserializeObject<CompleteRootObject>(dataString);

						// The header shows the service's total count for each type. For example,
						// issueCount.EQ of 42 gives "Stocks (42)" even though at most 10 rows are
						// requested.
						StockTabHeaderName = $"Stocks ({myDeserializedObjList.issueCount.EQ})";
						MfTabHeaderName = $"Mutual Funds ({myDeserializedObjList.issueCount.MF})";
						EtfTabHeaderName = $"ETFs ({myDeserializedObjList.issueCount.ETF})";
						IndexTabHeaderName = $"Indices ({myDeserializedObjList.issueCount.IN})";

						foreach (CompleteResultList o in myDeserializedObjList.resultList)
						{
							SymbolLookupSearchResults result = new SymbolLookupSearchResults() { Symbol = o.Symbol, CompanyName = o.Name, Exchange = o.Exchange, Country = o.Country };
							// Rows are routed by queryType, so every row lands in the current
							// tab's list whatever type the service reports for it.
							switch (queryType)
							{
								case "EQ":
									this.StockResults.Add(result);
									break;
								case "MF":
									this.MfResults.Add(result);
									break;
								case "ETF":
									this.EtfResults.Add(result);
									break;
								case "IN":
									this.IndexResults.Add(result);
									break;
							}
						}
					}

					// Lists of tabs not queried this time keep their earlier results, so this
					// no-results check covers all four lists.
					if (0 >= this.StockResults.Count && 0 >= this.MfResults.Count && 0 >= this.EtfResults.Count && 0 >= this.IndexResults.Count)
					{
						CanShowManualLookupLinkInErrorText = this.ShowAddManualOption && isNewUiSSU;
						ResultErrorMessage = "No results found for your search. Try checking the spelling or using a different keyword" + (CanShowManualLookupLinkInErrorText ? " or" : ".");
						ShowSimpleResults = false;
						ShowAdvancedResults = false;
						ShowNoResultsMessage = true;
						ShowDefaultResultsOption = false;
					}

				}

			}
			catch (Exception e)
			{
				// A failure anywhere in either route is logged and shown as the connection error,
				// which hides results and links.
				IErrorReport er = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
				er?.LogData(@"Exception in SymbolLookupViewModel::FireAdvancedQuery - " + e.Message, logType.NONETWORK);


				ResultErrorMessage = InternetConnectionErrorText;
				ShowSimpleResults = false;
				ShowAdvancedResults = false;
				ShowNoResultsMessage = true;
				ShowDefaultResultsOption = false;
				CanShowManualLookupLinkInErrorText = false;
			}
			finally
			{
				this.QueryInProgress = false;
			}
		}

		/// <summary>
		/// Sends a semicolon-separated "name;key:value;..." string to the behavior tracker. Any
		/// exception is logged and not passed to the caller.
		/// </summary>
		private static void SendMixPanelEvent(string trackingData)
		{
			try
			{
				Intuit.Dalvevik.Quicken.Capabilities.App.IBehaviorTracker garmevoBT = IoC.Resolve<Intuit.Dalvevik.Quicken.Capabilities.App.IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
				garmevoBT.TrackUserEvent(trackingData);
			}
			catch (Exception ex)
			{
				IErrorReport er = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
				er.LogData(ex.Message, logType.NONETWORK);
			}
		}

		/// <summary>
		/// Runs from the dispatcher after the dialog closes and sets AllowSignInOnUserMismatch, so
		/// the next dialog offers the sign-in link rather than the preferences instructions.
		/// </summary>
		private static void OnUserMismatchSignInAndRelaunch()
		{
			try
			{
				SymbolLookupViewModel.AllowSignInOnUserMismatch = true;
				var appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
				// When the app manager cannot be resolved the result is null, which falls to the
				// default case and is reported as "Invalid()".
				int? secSetupRetValue = appManager?.LaunchSecuritySetupWithUserMismatch();
				string actionTakenByUser = string.Empty;
				switch (secSetupRetValue)
				{
					case 0:
						actionTakenByUser = "Cancel";
						break;
					case 1:
						actionTakenByUser = "Change Owner";
						ResetRelaunchParameters();
						break;
					case 2:
						actionTakenByUser = "Sign In";
						break;
					default:
						actionTakenByUser = "Invalid(" + secSetupRetValue + ")";
						ResetRelaunchParameters();
						break;
				}
				SymbolLookupViewModel.SendMixPanelEvent($"userMismatchUserAction;source:Security Setup;action:{actionTakenByUser}");
			}
			catch (Exception e)
			{
				var er = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
				er?.LogData(@"Exception in SymbolLookupViewModel::OnUserMismatchSignInAndRelaunch - " + e.Message, logType.NONETWORK);
			}
		}

		/// <summary>
		/// Row of the crypto/forex lookup reply; each property maps to the JSON key of the same
		/// name.
		/// </summary>
		private class V2SymbolSearchResult
		{
			[JsonProperty("name")]
			public string name { get; set; }

			[JsonProperty("symbol")]
			public string symbol { get; set; }

			[JsonProperty("exchange")]
			public string exchange { get; set; }
		}

		private class V2SymbolSearchResultList
		{
			/// <summary>
			/// Maps the "results" array; it stays null when the reply has no such key, which both
			/// query methods check for.
			/// </summary>
			[JsonProperty("results")]
			public List<V2SymbolSearchResult> V2SymbolSearchResult { get; set; }
		}

		/// <summary>
		/// Fixed endpoints for the non-crypto searches; the crypto route builds its URL from the
		/// configured base URL instead.
		/// </summary>
		const string SimpleQueryUrl = @"https://investing.example/public/resources/asp/getSymbols.asp";
		const string AdvancedQueryUrl = @"https://investing.example/public/resources/buffer/SymbolLookup.load.2.asp?";
		const string InternetConnectionErrorText = @"Symbol lookup request did not succeed. Please check your internet connection and try again.";

		/// <summary>
		/// Text1 goes with the sign-in link, used when AllowSignInOnUserMismatch is true. Text2
		/// points to the preferences menu instead.
		/// </summary>
		const string UserMismatchErrorText1 = @"To search for Crypto and Metals, please sign in to your Garmevo account. ";
		const string UserMismatchErrorText2 = @"To search for Crypto and Metals, you need to sign in to your Garmevo Account." + "\n" +
											  @"Go to Edit -> Preferences -> Garmevo ID & Cloud Accounts to sign in.              ";

		private bool showAddManualOption;

		private bool showMoreResultsOption;

		private bool showDefaultResultsOption;

		private string userQueryString;

		private bool bAddToWatchList;

		private bool showSimpleResults;

		private bool showAdvancedResults;

		private bool showNoResultsMessage;

		private bool queryInProgress;

		private bool isCryptoAndMetalCheck;

		private bool canShowManualLookupLinkInErrorText;

		private bool canShowSignInLinkInErrorText;

		private int simpleQuerySelectionIndex;

		private int advancedTabSelectionIndex;

		private int stockResultsSelectionIndex;

		private int mfResultsSelectionIndex;

		private int etfResultsSelectionIndex;

		private int indexResultsSelectionIndex;

		private int cryptoResultsSelectionIndex;

		private int metalResultsSelectionIndex;

		private string stockTabHeaderName;

		private string mfTabHeaderName;

		private string etfTabHeaderName;

		private string indexTabHeaderName;

		private string cryptoTabHeaderName;

		private string metalTabHeaderName;

		/// <summary>
		/// The record handed back by GetUserSelection. Next, Cancel and AddManual write it, and an
		/// empty search clears it.
		/// </summary>
		private string userSelection;

		/// <summary>
		/// Chooses the tabbed search over the simple one. The tick handler, the Next command and
		/// the tab setter all read it, and FireAdvancedQuery switches it off briefly while it moves
		/// tabs.
		/// </summary>
		private bool useAdvancedQuery;

		/// <summary>
		/// Shared by both query methods, so starting a simple search also makes a pending advanced
		/// reply stale, and the other way round.
		/// </summary>
		private int queryGeneration;

		private string resultErrorMessage;
	}
}
