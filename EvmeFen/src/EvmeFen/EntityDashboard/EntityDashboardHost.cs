/*
 * Hosts the entity dashboard's WPF views as child windows inside native parent windows and relays
 * data and user actions between the two sides. Each Create method builds one HwndSource under a
 * given parent handle. The first such call builds a single view model that all five views share,
 * and later calls for the same view return the existing handle. Data arrives as strings through
 * the Set methods, which forward to the shared view model and do nothing until some view exists.
 * User actions leave through public static Action hooks, and Destroy disposes every window, drops
 * the view model and clears the hooks.
 */
using System;
using Newtonsoft.Json.Linq;
using EvmeFen.EntityDashboard.View;
using EvmeFen.EntityDashboard.ViewModel;
using Garmevo.Interface;
using System.Windows;
using System.Windows.Interop;

namespace EvmeFen.EntityDashboard
{
	public static class EntityDashboardHost
	{
		/// <summary>
		/// Win32 window style bits. The literal style in CreateHostedSource equals their sum:
		/// 1073741824 + 268435456 + 67108864 + 33554432 = 1442840576.
		/// </summary>
		private const int WS_CHILD = 1073741824;

		private const int WS_VISIBLE = 268435456;

		private const int WS_CLIPSIBLINGS = 67108864;

		private const int WS_CLIPCHILDREN = 33554432;

		/// <summary>
		/// Holds one hosted window per dashboard view. Non-null means that view exists, and its
		/// Create method then returns this handle instead of building a new window. Destroy
		/// disposes and nulls each one.
		/// </summary>
		private static HwndSource _entitiesSource;

		private static HwndSource _partnershipsSource;

		private static HwndSource _sharingSource;

		private static HwndSource _nwnSource;

		private static HwndSource _fundsFlowSource;

		/// <summary>
		/// Shared by every hosted view, so data pushed once through a Set method reaches all views
		/// bound to it. It is null before the first Create call and after Destroy, and in those
		/// windows every Set call is ignored.
		/// </summary>
		private static EntityDashboardViewModel _viewModel;

		/// <summary>
		/// Outgoing hooks for user actions, assigned by the host. The NetWorth Neighborhood and
		/// funds-flow wrappers read their hook at call time, so those hooks can be assigned before
		/// or after the view exists. Destroy sets the hooks back to null only if a view model had
		/// been built.
		/// </summary>
		public static Action<int> OnSetPartnershipValuation;

		public static Action<int> OnSetPartnershipEntityFilter;

		public static Action OnOpenPartnershipReport;

		public static Action<bool> OnShowClosedPartnershipsChanged;

		public static Action<bool> OnShowClosedPartnershipsCCChanged;

		public static Action<bool> OnShowPartnershipTxDetailChanged;

		public static Action OnSetupPartnership;

		public static Action OnImportPartnerships;

		public static Action OnCreateSampleFiles;

		public static Action OnConvertExistingPartnerships;

		public static Action OnAddPartnershipAccount;

		public static Action<int, int> OnClosePartnership;

		public static Action<int> OnEditPartnership;

		public static Action<int> OnMovePartnershipTransactions;

		public static Action<int, int> OnCapitalCall;

		public static Action<int, int> OnDistribution;

		public static Action<int> OnSetAssetEntityFilter;

		public static Action OnOpenAssetAllocationReport;

		public static Action<bool> OnShowEntityGroupAllocationChanged;

		public static Action OnOpenEntitySummaryReport;

		public static Action OnOpenFundsFlowReport;

		public static Action OnManageEntities;

		public static Action OnManageCashSecurities;

		public static Action OnManageNwnSelSecurities;

		public static Action<int> OnSetEntitySummaryFilter;

		public static Action<int> OnEntitySummaryTrendTypeChanged;

		public static Action<bool> OnEntitySummaryShowLiquidityChanged;

		public static Action<bool> OnHideEntityGroupDetailSummaryChanged;

		public static Action<int> OnSetEntityInvestmentFilter;

		public static Action OnOpenInvestmentReport;

		public static Action OnUpdateQuotes;

		public static Action<int> OnSetCapitalCallsYearRange;

		public static Action<int> OnSetDistributionsFilter;

		public static Action<int> OnSetDistributionsYearRange;

		public static Action OnSetupInvestmentAccount;

		public static Action<bool> OnHideEntityGroupDetailInvestmentsChanged;

		public static Action<int> OnSetEntityInvestmentYearRange;

		public static Action<int> OnSetIncomeExpenseFilter;

		public static Action<bool> OnIncludeUnrealizedGainsChanged;

		public static Action<int> OnSetIncomeExpenseDateRange;

		public static Action<bool> OnHideEntityGroupDetailIncExpChanged;

		public static Action<int> OnSetCapitalCallsFilter;

		public static Action OnEnableCloudSync;

		public static Action OnRefreshShares;

		public static Action OnAddShare;

		public static Action<string> OnChangeAccess;

		public static Action<string> OnRemoveShare;

		public static Action<string> OnReSendShare;

		public static Action<string> OnSyncShareAccounts;

		public static Action OnSyncNeededAccounts;

		public static Action OnNwnSave;

		public static Action OnNwnRebuild;

		public static Action<int> OnSetNwnEntityFilter;

		public static Action OnNwnParticipate;

		public static Action OnNwnDeleteData;

		public static Action<bool, bool, bool, bool> OnFileSharingSettings;

		public static Action<int> OnFundsFlowFilter;

		public static Action<int> OnFundsFlowDateRange;

		public static Action<int> OnFundsFlowTopN;

		public static Action<int> OnFundsFlowBlockTopN;

		public static Action<bool> OnFundsFlowInclUnrlzd;

		public static Action<bool> OnFundsFlowShowRelated;

		public static Action<bool> OnFundsFlowShowGroups;

		public static Action<bool> OnFundsFlowFlowLabels;

		public static Action<bool> OnFundsFlowNetFlows;

		public static Action OnFundsFlowEditCustom;

		public static Action<int> OnFundsFlowDrill;

		public static Action OnFundsFlowReset;

		public static Action OnFundsFlowBack;

		/// <summary>
		/// Creates the view model and fills it with BuildDataSource on first use only, so a second
		/// view reuses the same instance without rebuilding it. Refresh is the way to rebuild
		/// later.
		/// </summary>
		private static EntityDashboardViewModel EnsureViewModel()
		{
			if (_viewModel == null)
			{
				_viewModel = new EntityDashboardViewModel();
				_viewModel.BuildDataSource();
			}
			return _viewModel;
		}

		/// <summary>
		/// Makes a child window under hwndParent using the four style bits above and no extended
		/// style, placed at the parent's origin at 100 by 100 pixels. The name becomes the window
		/// name. Nothing in this class resizes the window afterwards.
		/// </summary>
		private static HwndSource CreateHostedSource(IntPtr hwndParent, string name)
		{
			HwndSourceParameters initialParameters = new HwndSourceParameters(name)
			{
				ParentWindow = hwndParent,
				WindowStyle = 1442840576,
				ExtendedWindowStyle = 0,
				PositionX = 0,
				PositionY = 0,
				Width = 100,
				Height = 100
			};
			return new HwndSource(initialParameters);
		}

		/// <summary>
		/// On a repeat call the existing handle is returned and hwndParent is ignored, so the view
		/// stays under its first parent. Otherwise the window is created first, then the view is
		/// attached as its root visual.
		/// </summary>
		public static IntPtr CreateEntitiesView(IntPtr hwndParent)
		{
			if (_entitiesSource != null)
			{
				return _entitiesSource.Handle;
			}
			_entitiesSource = CreateHostedSource(hwndParent, "EntityDashboard_Entities");
			_entitiesSource.RootVisual = new EntityDashboardView(EnsureViewModel());
			return _entitiesSource.Handle;
		}

		/// <summary>
		/// Follows the same create-once pattern as CreateEntitiesView, hosting the partnerships
		/// view over the shared view model.
		/// </summary>
		public static IntPtr CreatePartnershipsView(IntPtr hwndParent)
		{
			if (_partnershipsSource != null)
			{
				return _partnershipsSource.Handle;
			}
			_partnershipsSource = CreateHostedSource(hwndParent, "EntityDashboard_Partnerships");
			_partnershipsSource.RootVisual = new InvestmentPartnershipsView(EnsureViewModel());
			return _partnershipsSource.Handle;
		}

		/// <summary>
		/// Follows the same create-once pattern, hosting the sharing view over the shared view
		/// model.
		/// </summary>
		public static IntPtr CreateSharingView(IntPtr hwndParent)
		{
			if (_sharingSource != null)
			{
				return _sharingSource.Handle;
			}
			_sharingSource = CreateHostedSource(hwndParent, "EntityDashboard_Sharing");
			_sharingSource.RootVisual = new EntitySharingView(EnsureViewModel());
			return _sharingSource.Handle;
		}

		/// <summary>
		/// An early return on repeat calls means the callbacks below are wired only when the window
		/// is first built. After Destroy, a new call wires them onto the fresh view model.
		/// </summary>
		public static IntPtr CreateNetWorthNeighborhoodView(IntPtr hwndParent)
		{
			if (_nwnSource != null)
			{
				return _nwnSource.Handle;
			}
			EntityDashboardViewModel entityDashboardViewModel = EnsureViewModel();
			// Installs three callbacks on the view model's NetWorth Neighborhood part that forward
			// to OnNwnSave, OnNwnParticipate and OnNwnDeleteData. This is done before the view is
			// attached.
			entityDashboardViewModel.NetWorthNeighborhood.SaveSettingsCallback = delegate
			{
				// The hook is copied to a local before the null check, so the check and the call
				// see the same delegate even if the field is cleared in between, for example by
				// Destroy. A null hook turns the action into a no-op.
				Action onNwnSave = OnNwnSave;
				if (onNwnSave != null)
				{
					onNwnSave();
				}
			};
			entityDashboardViewModel.NetWorthNeighborhood.ParticipateCallback = delegate
			{
				Action onNwnParticipate = OnNwnParticipate;
				if (onNwnParticipate != null)
				{
					onNwnParticipate();
				}
			};
			entityDashboardViewModel.NetWorthNeighborhood.DeleteDataCallback = delegate
			{
				Action onNwnDeleteData = OnNwnDeleteData;
				if (onNwnDeleteData != null)
				{
					onNwnDeleteData();
				}
			};
			_nwnSource = CreateHostedSource(hwndParent, "EntityDashboard_NWN");
			_nwnSource.RootVisual = new NetWorthNeighborhoodView(entityDashboardViewModel);
			return _nwnSource.Handle;
		}

		public static IntPtr CreateFundsFlowView(IntPtr hwndParent)
		{
			if (_fundsFlowSource != null)
			{
				return _fundsFlowSource.Handle;
			}
			// Wires thirteen funds-flow callbacks. Each forwards its int or bool argument
			// unchanged, or no argument, to the matching hook, using the same copy-then-check
			// pattern as the NetWorth Neighborhood wrappers.
			EntityDashboardViewModel entityDashboardViewModel = EnsureViewModel();
			entityDashboardViewModel.FundsFlow.EntityFilterCallback = delegate(int i)
			{
				Action<int> onFundsFlowFilter = OnFundsFlowFilter;
				if (onFundsFlowFilter != null)
				{
					onFundsFlowFilter(i);
				}
			};
			entityDashboardViewModel.FundsFlow.DateRangeCallback = delegate(int i)
			{
				Action<int> onFundsFlowDateRange = OnFundsFlowDateRange;
				if (onFundsFlowDateRange != null)
				{
					onFundsFlowDateRange(i);
				}
			};
			entityDashboardViewModel.FundsFlow.TopNCallback = delegate(int i)
			{
				Action<int> onFundsFlowTopN = OnFundsFlowTopN;
				if (onFundsFlowTopN != null)
				{
					onFundsFlowTopN(i);
				}
			};
			entityDashboardViewModel.FundsFlow.BlockTopNCallback = delegate(int i)
			{
				Action<int> onFundsFlowBlockTopN = OnFundsFlowBlockTopN;
				if (onFundsFlowBlockTopN != null)
				{
					onFundsFlowBlockTopN(i);
				}
			};
			entityDashboardViewModel.FundsFlow.InclUnrealizedCallback = delegate(bool b)
			{
				Action<bool> onFundsFlowInclUnrlzd = OnFundsFlowInclUnrlzd;
				if (onFundsFlowInclUnrlzd != null)
				{
					onFundsFlowInclUnrlzd(b);
				}
			};
			entityDashboardViewModel.FundsFlow.ShowRelatedCallback = delegate(bool b)
			{
				Action<bool> onFundsFlowShowRelated = OnFundsFlowShowRelated;
				if (onFundsFlowShowRelated != null)
				{
					onFundsFlowShowRelated(b);
				}
			};
			entityDashboardViewModel.FundsFlow.ShowGroupsCallback = delegate(bool b)
			{
				Action<bool> onFundsFlowShowGroups = OnFundsFlowShowGroups;
				if (onFundsFlowShowGroups != null)
				{
					onFundsFlowShowGroups(b);
				}
			};
			entityDashboardViewModel.FundsFlow.ShowFlowLabelsCallback = delegate(bool b)
			{
				Action<bool> onFundsFlowFlowLabels = OnFundsFlowFlowLabels;
				if (onFundsFlowFlowLabels != null)
				{
					onFundsFlowFlowLabels(b);
				}
			};
			entityDashboardViewModel.FundsFlow.NetFlowsCallback = delegate(bool b)
			{
				Action<bool> onFundsFlowNetFlows = OnFundsFlowNetFlows;
				if (onFundsFlowNetFlows != null)
				{
					onFundsFlowNetFlows(b);
				}
			};
			entityDashboardViewModel.FundsFlow.EditCustomRangeCallback = delegate
			{
				Action onFundsFlowEditCustom = OnFundsFlowEditCustom;
				if (onFundsFlowEditCustom != null)
				{
					onFundsFlowEditCustom();
				}
			};
			entityDashboardViewModel.FundsFlow.DrillDownCallback = delegate(int i)
			{
				Action<int> onFundsFlowDrill = OnFundsFlowDrill;
				if (onFundsFlowDrill != null)
				{
					onFundsFlowDrill(i);
				}
			};
			entityDashboardViewModel.FundsFlow.ResetCallback = delegate
			{
				Action onFundsFlowReset = OnFundsFlowReset;
				if (onFundsFlowReset != null)
				{
					onFundsFlowReset();
				}
			};
			entityDashboardViewModel.FundsFlow.BackCallback = delegate
			{
				Action onFundsFlowBack = OnFundsFlowBack;
				if (onFundsFlowBack != null)
				{
					onFundsFlowBack();
				}
			};
			// The window is created only after all callbacks are set, so the view never sees an
			// unwired funds-flow part.
			_fundsFlowSource = CreateHostedSource(hwndParent, "EntityDashboard_FundsFlow");
			_fundsFlowSource.RootVisual = new FundsFlowView(entityDashboardViewModel);
			return _fundsFlowSource.Handle;
		}

		/// <summary>
		/// Passes the raw string to the funds-flow part's parser. The null-conditional makes this a
		/// no-op before any view exists, so data sent too early is dropped, not queued.
		/// </summary>
		public static void SetFundsFlowData(string data)
		{
			_viewModel?.FundsFlow.ParseFundsFlowData(data);
		}

		/// <summary>
		/// The same no-op rule applies to the NetWorth Neighborhood state setters below when no
		/// view model exists.
		/// </summary>
		public static void SetNwnSubmissionState(int state)
		{
			_viewModel?.NetWorthNeighborhood.SetSubmissionState(state);
		}

		public static void SetNwnCommunityData(string json)
		{
			_viewModel?.NetWorthNeighborhood.ParseNwnCommunityData(json);
		}

		public static void SetNwnCommunityDataPending()
		{
			_viewModel?.NetWorthNeighborhood.SetNwnCommunityDataPending();
		}

		public static void ClearNwnCommunityData()
		{
			_viewModel?.NetWorthNeighborhood.ClearNwnCommunityData();
		}

		/// <summary>
		/// Equivalent to CreateEntitiesView, including its reuse of an existing window.
		/// </summary>
		public static IntPtr Create(IntPtr hwndParent)
		{
			return CreateEntitiesView(hwndParent);
		}

		/// <summary>
		/// Each of these setters hands the caller's string unchanged to the matching parser on the
		/// shared view model. All parsing happens there.
		/// </summary>
		public static void SetEntityData(string data)
		{
			_viewModel?.ParseEntityData(data);
		}

		public static void SetPartnershipData(string data)
		{
			_viewModel?.ParsePartnershipData(data);
		}

		public static void SetEntityListData(string data)
		{
			_viewModel?.ParseEntityListData(data);
		}

		public static void SetEntitySharingData(string data)
		{
			_viewModel?.ParseEntitySharingData(data);
		}

		public static void SetNetWorthNeighborhoodData(string data)
		{
			_viewModel?.ParseNetWorthNeighborhoodData(data);
		}

		public static void SetNwnEntityListData(string data)
		{
			_viewModel?.ParseNwnEntityListData(data);
		}

		/// <summary>
		/// Returns an empty string, never null, both when no view model exists and when the view
		/// model returns null.
		/// </summary>
		public static string GetNwnSettings()
		{
			return _viewModel?.GetNwnSettings() ?? string.Empty;
		}

		public static void SetAssetAllocationData(string data)
		{
			_viewModel?.ParseAssetAllocationData(data);
		}

		public static void SetEntityInvestmentData(string data)
		{
			_viewModel?.ParseEntityInvestmentData(data);
		}

		public static void SetIncomeExpenseData(string data)
		{
			_viewModel?.ParseIncomeExpenseData(data);
		}

		public static void SetCapitalCallsData(string data)
		{
			_viewModel?.ParseCapitalCallsData(data);
		}

		public static void SetDistributionsData(string data)
		{
			_viewModel?.ParseDistributionsData(data);
		}

		/// <summary>
		/// Ignored before the first view is created. The value is not stored here, so it has to be
		/// sent again after Create, including after a Destroy.
		/// </summary>
		public static void SetAmountsInThousands(bool on)
		{
			if (_viewModel != null)
			{
				_viewModel.AmountsInThousands = on;
			}
		}

		/// <summary>
		/// Follows the same rule as SetAmountsInThousands: a symbol sent with no view model is
		/// lost.
		/// </summary>
		public static void SetCurrencySymbol(string symbol)
		{
			if (_viewModel != null)
			{
				_viewModel.CurrencySymbol = symbol;
			}
		}

		/// <summary>
		/// Records a toggle on the sharing subtab's file-sharing card. If status is null, it is
		/// left out of the event.
		/// </summary>
		public static void TrackFileSharingToggle(string status)
		{
			CfeMixpanel.Track("SharingSubtab", "FileSharingCard", "toggle", "FileSharing", status);
		}

		/// <summary>
		/// Rebuilds the shared view model's data source in place, so every open view sees the
		/// result. Does nothing without a view model.
		/// </summary>
		public static void Refresh()
		{
			_viewModel?.BuildDataSource();
		}

		/// <summary>
		/// Disposes each hosted window that exists and nulls its field, so the next Create builds a
		/// new window. This runs even when no view model exists.
		/// </summary>
		public static void Destroy()
		{
			if (_entitiesSource != null)
			{
				_entitiesSource.Dispose();
				_entitiesSource = null;
			}
			if (_partnershipsSource != null)
			{
				_partnershipsSource.Dispose();
				_partnershipsSource = null;
			}
			if (_sharingSource != null)
			{
				_sharingSource.Dispose();
				_sharingSource = null;
			}
			if (_nwnSource != null)
			{
				_nwnSource.Dispose();
				_nwnSource = null;
			}
			if (_fundsFlowSource != null)
			{
				_fundsFlowSource.Dispose();
				_fundsFlowSource = null;
			}
			// With no view model, the method returns here and the hooks keep their values.
			// Otherwise the view model is dropped, so later Set calls are ignored and the next
			// Create builds and fills a fresh one. Every hook is then cleared, so old handlers are
			// no longer reached through this class.
			if (_viewModel == null)
			{
				return;
			}
			_viewModel = null;
			OnSetPartnershipValuation = null;
			OnSetPartnershipEntityFilter = null;
			OnOpenPartnershipReport = null;
			OnShowClosedPartnershipsChanged = null;
			OnShowClosedPartnershipsCCChanged = null;
			OnShowPartnershipTxDetailChanged = null;
			OnSetupPartnership = null;
			OnImportPartnerships = null;
			OnCreateSampleFiles = null;
			OnConvertExistingPartnerships = null;
			OnAddPartnershipAccount = null;
			OnClosePartnership = null;
			OnEditPartnership = null;
			OnMovePartnershipTransactions = null;
			OnCapitalCall = null;
			OnDistribution = null;
			OnSetAssetEntityFilter = null;
			OnOpenAssetAllocationReport = null;
			OnShowEntityGroupAllocationChanged = null;
			OnOpenEntitySummaryReport = null;
			OnOpenFundsFlowReport = null;
			OnManageEntities = null;
			OnManageCashSecurities = null;
			OnManageNwnSelSecurities = null;
			OnSetEntitySummaryFilter = null;
			OnEntitySummaryTrendTypeChanged = null;
			OnEntitySummaryShowLiquidityChanged = null;
			OnHideEntityGroupDetailSummaryChanged = null;
			OnSetEntityInvestmentFilter = null;
			OnOpenInvestmentReport = null;
			OnUpdateQuotes = null;
			OnSetupInvestmentAccount = null;
			OnHideEntityGroupDetailInvestmentsChanged = null;
			OnSetEntityInvestmentYearRange = null;
			OnSetIncomeExpenseFilter = null;
			OnIncludeUnrealizedGainsChanged = null;
			OnSetIncomeExpenseDateRange = null;
			OnHideEntityGroupDetailIncExpChanged = null;
			OnSetCapitalCallsFilter = null;
			OnSetCapitalCallsYearRange = null;
			OnSetDistributionsFilter = null;
			OnSetDistributionsYearRange = null;
			OnNwnSave = null;
			OnNwnRebuild = null;
			OnSetNwnEntityFilter = null;
			OnNwnParticipate = null;
			OnNwnDeleteData = null;
			OnEnableCloudSync = null;
			OnRefreshShares = null;
			OnAddShare = null;
			OnChangeAccess = null;
			OnRemoveShare = null;
			OnReSendShare = null;
			OnSyncShareAccounts = null;
			OnSyncNeededAccounts = null;
			OnFileSharingSettings = null;
			OnFundsFlowFilter = null;
			OnFundsFlowDateRange = null;
			OnFundsFlowTopN = null;
			OnFundsFlowBlockTopN = null;
			OnFundsFlowInclUnrlzd = null;
			OnFundsFlowShowRelated = null;
			OnFundsFlowShowGroups = null;
			OnFundsFlowFlowLabels = null;
			OnFundsFlowNetFlows = null;
			OnFundsFlowEditCustom = null;
			OnFundsFlowDrill = null;
			OnFundsFlowReset = null;
			OnFundsFlowBack = null;
		}
	}
}
