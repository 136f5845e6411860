/*
 * Builds the view-model trees for three top-level menus: a Canadian Planning menu, a Rental
 * Property menu and a Mobile & Alerts menu. Each tree is a parent MenuItemViewModel whose Children
 * hold leaf entries, each keyed by a ListMenuIds value cast to int as its Uid, plus nested
 * submenus. Planning is the only menu that merges in entries read at build time from _qMenu. It
 * also nests the list returned by BuildSpendingReportsMenu. Each builder creates new item
 * instances on every call, so a rebuilt menu shares no objects with an earlier one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using InsideQuicken;
using ObviLio.Extensions;
using ObviLio.Resources.Strings;
using ObviLio.Resources.Strings.Menus;
using ObviLio.ViewModels;
using WindowsApplication = System.Windows.Application;

namespace ObviLio.Helpers
{
	/// <summary>
	/// This class abstracts the QMenu and QView functionality and separates it in a way that we can use for menu and tool bar generation.
	/// </summary>
	public partial class ApplicationMenuManager
	{
		#region Menu Building

		/// <summary>
		/// Build up the Planning menu tree. Query the QMenu to get the MVP menu options
		/// </summary>
		/// <returns>Menu item containing planning menu contents</returns>
		private MenuItemViewModel BuildPlanningMenu_CA()
		{
			// The top-level item wires OnMenuItemExecuted with a Planning-specific can-execute
			// check, and SubMenuClosed as its close callback; the Rental and Mobile builders set
			// up their top-level items the same way.
			var planningMenu = new MenuItemViewModel(
				OnMenuItemExecuted,
				CanExecutePlanningCAMenuItem,
				false,
				true)
			{
				MenuItemText = MenuResources.PlanningMenuItem,
				SubmenuClosedDelegate = SubMenuClosed
			};

			// Add MVP menu items
			var mvpMenuItems =
				_qMenu.GetViewsPlanning().Select(item => new MenuItemViewModel(false)
				{
					MenuItemText = item.Text,
					Uid = item.MenuId
				});

			// Children of the Online Tax Tools submenu; both entries share the same can-execute
			// delegate as most Planning leaves.
			List<MenuItemViewModel> onlineTaxtoolsList = new List<MenuItemViewModel>(new[]
			{
				new MenuItemViewModel(OnMenuItemExecuted, CanExecuteOnCAHABMenuItem)
				{
					// The enum value is cast to int because Uid is what identifies the chosen
					// entry when OnMenuItemExecuted is invoked.
					Uid = (int)ListMenuIds.MenuIdNavRate,
					MenuItemText = MenuResources.TaxCalculatorsNCommonQueriesMenuItem
				},

				new MenuItemViewModel(OnMenuItemExecuted, CanExecuteOnCAHABMenuItem)
				{
					Uid = (int)ListMenuIds.MenuIdNavTaxForms,
					MenuItemText = MenuResources.TaxFormsNPublicationsMenuItem
				}
			});

			// The fixed part of the menu has 16 entries in display order. The text-less entries
			// built with true sit between the groups. The one just before Spending Reports has its
			// own delegate, SpendingReportsMenuItemSeparator, rather than
			// CanExecuteOnCAHABMenuItem.
			List<MenuItemViewModel> lmenu = new List<MenuItemViewModel>((new[]
			{
				new MenuItemViewModel(false)
				{
					// Built with false only, so it gets no execute or can-execute delegate of its
					// own, unlike the calculator entries below.
					Uid = (int)ListMenuIds.MenuIdNavPlanning, 
					MenuItemText = MenuResources.GoToPlanningMenuItem
				},

				 new MenuItemViewModel(OnMenuItemExecuted, CanExecuteOnCAHABMenuItem, true),

                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteProjectedBalancesMenuItem)
				{
					Uid = (int)ListMenuIds.MenuIdNavCashFlow, 
					MenuItemText = MenuResources.ProjectedBalancesMenuItem
				},

				 new MenuItemViewModel(OnMenuItemExecuted, CanExecuteOnCAHABMenuItem, true),

				new MenuItemViewModel(OnMenuItemExecuted, CanExecuteOnCAHABMenuItem)
				{
					Uid = (int)ListMenuIds.MenuIdNavCalcRetirement, MenuItemText = MenuResources.RetirementCalculatorMenuItem
				},

				new MenuItemViewModel(OnMenuItemExecuted, CanExecuteOnCAHABMenuItem)
				{
					Uid = (int)ListMenuIds.MenuIdNavCalcCollege, 
					MenuItemText = MenuResources.CollegeCalculatorMenuItem
				},

				new MenuItemViewModel(OnMenuItemExecuted, CanExecuteOnCAHABMenuItem)
				{
					Uid = (int)ListMenuIds.MenuIdNavCalcRefinance, 
					MenuItemText = MenuResources.RefinanceCalculatorMenuItem
				},

				new MenuItemViewModel(OnMenuItemExecuted, CanExecuteOnCAHABMenuItem)
				{
					Uid = (int)ListMenuIds.MenuIdNavCalcSavings, 
					MenuItemText = MenuResources.SavingsCalculatorMenuItem
				},

				new MenuItemViewModel(OnMenuItemExecuted, CanExecuteOnCAHABMenuItem)
				{
					Uid = (int)ListMenuIds.MenuIdNavCalcLoan, 
					MenuItemText = MenuResources.LoanCalculatorMenuItem
				},

				 new MenuItemViewModel(OnMenuItemExecuted, CanExecuteOnCAHABMenuItem, true),

                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteOnCAHABMenuItem)
				{
					Uid = (int)ListMenuIds.MenuIdNavCapitalGains, 
					MenuItemText = MenuResources.CapitalGainsEstimatorMenuItem
				},

				 new MenuItemViewModel(OnMenuItemExecuted, CanExecuteOnCAHABMenuItem, true),

				new MenuItemViewModel(OnMenuItemExecuted, CanExecuteOnCAHABMenuItem)
				{
					Uid = (int)ListMenuIds.MenuIdNavTurboTax, 
					MenuItemText = MenuResources.TurboTaxMenuItem
				},

				new MenuItemViewModel(OnMenuItemExecuted, CanExecuteOnCAHABMenuItem)
                {
                    MenuItemText = MenuResources.OnlineTaxToolsMenuItem,
                	Children = (ObservableCollectionExt<MenuItemViewModel>)onlineTaxtoolsList
                },

				 new MenuItemViewModel(OnMenuItemExecuted, SpendingReportsMenuItemSeparator, true),

				new MenuItemViewModel(OnMenuItemExecuted, CanExecuteSpendingReportsMenuItem)
				{
					MenuItemText = MenuResources.SpendingReportsMenuItem,
					Children = (ObservableCollectionExt<MenuItemViewModel>)BuildSpendingReportsMenu()
				}
			}));

			// The fixed entries must be added first, so that index 1 in the next step falls
			// directly after the Go To Planning entry.
			planningMenu.Children.AddRange(lmenu);
			// Select is deferred, so the view items are created only when InsertRange enumerates
			// the query. For example, if GetViewsPlanning yields 3 views, the menu ends with 19
			// children: the views sit at indexes 1 to 3, and the entry that was at index 1 moves
			// to index 4.
			planningMenu.Children.InsertRange(1, mvpMenuItems);
			return planningMenu;
		}

		/// <summary>
		/// Builds the Rental Property menu with 13 top-level children, two of which are fixed
		/// submenus plus a reports submenu; it has no entries taken from _qMenu.
		/// </summary>
		private MenuItemViewModel BuildRentalPropertyMenu()
		{
			// Unlike Planning, this top-level item also sets a loaded callback, OnLoadRPMViews,
			// which is invoked when the menu is loaded.
			var mvpMenu = new MenuItemViewModel(
				OnMenuItemExecuted,
				canExecuteRentalPropertyMenuItem,
				false,
				true)
			{
				MenuItemText = MenuResources.RentalPropertyMenuItem,
				MenuLoadedDelegate = OnLoadRPMViews,
				SubmenuClosedDelegate = SubMenuClosed
			};

			// The Accounts submenu starts with these three entries, and its loaded callback is
			// OnLoadRPMAccts. Its last entry is governed by its own can-execute delegate,
			// CanExecuteRentalPropertyAccountsChildrenSeparator.
			List<MenuItemViewModel> rpmAcctsMenu = new List<MenuItemViewModel>(new[]
			{
				new MenuItemViewModel(false)
				{
					// Ctrl+A is attached as the input gesture for the Account List entry; changing
					// it may clash with other gestures bound elsewhere in the menus.
					Uid = (int) ListMenuIds.MenuIdNavAcctListRental,
					MenuItemText = MenuResources.AccountListMenuItem,
					InputGestureModifier = ModifierKeys.Control,
        			InputGestureKey = Key.A
				},

				new MenuItemViewModel(false)
				{
					Uid = (int) ListMenuIds.MenuIdNavAddAcctListRental,
					MenuItemText = MenuResources.AddAccountMenuItem
				},

				new MenuItemViewModel(OnMenuItemExecuted, CanExecuteRentalPropertyAccountsChildrenSeparator, true)
			});

			// Properties & Tenants submenu with 9 entries: property, tenant and rent-receipt
			// entries with text-less entries between the groups.
			List<MenuItemViewModel> rpmProptenant = new List<MenuItemViewModel>(new[]
			{
				new MenuItemViewModel(false)
				{
					// Entries built with false only carry just a Uid and text; they receive no
					// per-item execute or can-execute delegates.
					Uid = (int) ListMenuIds.MenuIdRentalPropertyAddProperty,
					MenuItemText = MenuResources.AddPropertyMenuItem,
				},

				new MenuItemViewModel(false)
				{
					Uid = (int) ListMenuIds.MenuIdRentalPropertyShowPropertyList,
					MenuItemText = MenuResources.ShowPropertyListMenuItem
				},

				new MenuItemViewModel(true),

				new MenuItemViewModel(false)
				{
					Uid = (int) ListMenuIds.MenuIdRentalPropertyAddTenant,
					MenuItemText = MenuResources.AddTenantMenuItem,
				},

				new MenuItemViewModel(false)
				{
					Uid = (int) ListMenuIds.MenuIdRentalPropertyShowTenantList,
					MenuItemText = MenuResources.ShowTenantListMenuItem
				},

				new MenuItemViewModel(true),

				new MenuItemViewModel(false)
				{
					Uid = (int) ListMenuIds.TenantMenuItem_PrepareRentReceipt,
					MenuItemText = MenuResources.CreateRentReceiptMenuItem,
				},

				 new MenuItemViewModel(true),
			
				new MenuItemViewModel(false)
				{
					Uid = (int) ListMenuIds.TenantMenuItem_ManageRentReceipt,
					MenuItemText = MenuResources.ViewRentReceiptMenuItem
				}
			});

			// Top-level order for this menu: Go To, Accounts, the three Enter entries, Mileage
			// Tracker, Properties & Tenants and Reports, with text-less entries between the
			// groups.
			List<MenuItemViewModel> rpmMenu = new List<MenuItemViewModel>(
			new[]
			{
				new MenuItemViewModel(false)
				{
					// Sits first, in the same place as the Go To entries in the other menus.
					Uid = (int) ListMenuIds.MenuIdNavRental,
					MenuItemText = MenuResources.GoToRentalPropertyMenuItem,
				},

				new MenuItemViewModel(true),

				new MenuItemViewModel(false)
				{
					MenuItemText = MenuResources.RentalPropertyAccountsMenuItem,
					Children = (ObservableCollectionExt<MenuItemViewModel>)rpmAcctsMenu,
					MenuLoadedDelegate = OnLoadRPMAccts
				},

				new MenuItemViewModel(true),

				new MenuItemViewModel(false)
				{
					Uid = (int) ListMenuIds.MenuIdRentalPropertyEnterRent,
					MenuItemText = MenuResources.EnterRentMenuItem,
				},

				new MenuItemViewModel(false)
				{
					Uid = (int) ListMenuIds.MenuIdRentalPropertyEnterExpense,
					MenuItemText = MenuResources.EnterExpenseMenuItem,
				},

				new MenuItemViewModel(false)
				{
					Uid = (int) ListMenuIds.MenuIdRentalPropertyEnterOtherIncome,
					MenuItemText = MenuResources.EnterOtherIncomeMenuItem,
				},

				new MenuItemViewModel(true),
				
				new MenuItemViewModel(false)
				{
					Uid = (int) ListMenuIds.MenuIdRentalPropertyMileageTracker,
					MenuItemText = MenuResources.MileageTrackerMenuItem
				},

				new MenuItemViewModel(true),

                new MenuItemViewModel(false) 
                { 
                    MenuItemText = MenuResources.PropertiesNTenantsMenuItem,
                    Children = (ObservableCollectionExt<MenuItemViewModel>) rpmProptenant

                },

				new MenuItemViewModel(true),

				new MenuItemViewModel(false)
				{
					MenuItemText = MenuResources.RentalPropertyReportsMenuItem,
					Children = (ObservableCollectionExt<MenuItemViewModel>)BuildRentalPropertyReportsMenu()
				}
			});

			// The top-level item gets all 13 entries in one AddRange, in the order listed.
			mvpMenu.Children.AddRange(rpmMenu);

			// The returned tree holds the nested Accounts, Properties & Tenants and Reports
			// submenus as children, not as flattened entries.
			return mvpMenu;
		}
		/// <summary>
		/// Builds the Mobile &amp; Alerts menu as a Go To entry followed by the seven sync and
		/// cloud entries, for 8 children in total.
		/// </summary>
		private MenuItemViewModel BuildMobileAndAlertsMenu()
		{
			// These seven entries each have their own can-execute delegate, and their texts are
			// literals rather than MenuResources strings. The underscore in each text marks the
			// WPF access key; for example, "_Cloud Sync" uses C.
			List<MenuItemViewModel> mobilemenu = new List<MenuItemViewModel>(new[]
			{
				new MenuItemViewModel(OnMenuItemExecuted, canExecuteSyncWithGarmevoCloudMenuItem)
				{
					// The Uid constant name is used as spelled in ListMenuIds; renaming it here
					// would require the enum to change too.
					Uid = (int) ListMenuIds.MenuIdMobileAndAleretsSyncNow,
					MenuItemText = "_Cloud Sync"
				},

				new MenuItemViewModel(OnMenuItemExecuted, canExecuteAddorRemoveAccountsToSyncMenuItem)
				{
					Uid = (int) ListMenuIds.MenuIdAddorRemoveAccountsToSync,
					MenuItemText = "Add or Remove _Accounts to Sync..."
				},
				new MenuItemViewModel(OnMenuItemExecuted, canExecuteGarmevoCloudAlertSettingsMenuItem)
				{
					Uid = (int) ListMenuIds.MenuIdGarmevoCloudAlertSettings,
					MenuItemText = "Garmevo Cloud Aler_t Settings..."
				},
				new MenuItemViewModel(OnMenuItemExecuted, canExecuteGarmevoCloudBudgetToSyncMenuItem)
                {
                    Uid = (int) ListMenuIds.MenuIdGarmevoCloudBudgetToSync,
                    MenuItemText = "Garmevo Cloud _Budget to Sync..."
				},
                new MenuItemViewModel(OnMenuItemExecuted, canExecuteGarmevoCloudProfileMenuItem)
                {
                    Uid = (int) ListMenuIds.MenuIdGarmevoProfile,
                    MenuItemText = "Garmevo Cloud _Profile..."
                },
				new MenuItemViewModel(OnMenuItemExecuted, canExecuteRemindMeToSyncToGarmevoCloudOnExitMenuItem)
				{
					Uid = (int) ListMenuIds.MenuIdRemindMeToSyncToGarmevoCloudOnExit,
					MenuItemText = "Remind Me to Sync to Garmevo Cloud on E_xit"
				},
				new MenuItemViewModel(OnMenuItemExecuted, canExecuteUploadDocToCloudMenuItem)
				{
					Uid = (int) ListMenuIds.MenuIdUploadDocsToCloud,
					MenuItemText = "Upload Documents to Cloud..."
				}
			});

			// The top-level item is created after the child list but before any children are
			// added. Its loaded callback is OnLoadMobileAndAlertsViews.
			MenuItemViewModel mvpMenu = new MenuItemViewModel(
                OnMenuItemExecuted,
                CanExecuteMobileNAlertsMenuItem,
				false,
				true)
			{
				MenuItemText = MenuResources.MobileNAlertsMenuItem,
				MenuLoadedDelegate = OnLoadMobileAndAlertsViews,
				SubmenuClosedDelegate = SubMenuClosed
			};

			// Add MVP menu items
			mvpMenu.Children.Add(new MenuItemViewModel(false)
			{
				Uid = (int)ListMenuIds.MenuIdNavWebConnect,
				MenuItemText = MenuResources.GoToMobileNAlertsMenuItem
			});

			// Added after the Go To entry so that the Go To entry stays first, matching the other
			// two menus.
			mvpMenu.Children.AddRange(mobilemenu);
			return mvpMenu;
		}

		/// <summary>
		/// Returns 11 report entries for the Spending Reports submenu under Planning. Only Itemized
		/// Tags has its own can-execute delegate; the rest are built with false only.
		/// </summary>
		private List<MenuItemViewModel> BuildSpendingReportsMenu()
		{
			// Array order is display order: itemized lists, then spending by category or payee,
			// then the comparison and income/expense reports, then the current and historical
			// budget.
			var children = new[]
			{
				new MenuItemViewModel(false)
				{
					// The Itemized Categories entry uses the Tags report list id; the Uid, not the
					// text, is what identifies the entry.
					Uid = (int) ListMenuIds.MenuIdTagsReportList,
					MenuItemText = MenuResources.ItemizedCategoriesMenuItem,
				},

				new MenuItemViewModel(false)
				{
					Uid = (int) ListMenuIds.MenuIdPayeesReportList,
					MenuItemText = MenuResources.ItemizedPayeesMenuItem
				},

				new MenuItemViewModel(OnMenuItemExecuted, CanExecuteSpendingReportsItemizedTagsMenuItem)
				{
					Uid = (int) ListMenuIds.MenuIdNavAnyTaggedReport,
					MenuItemText = MenuResources.ItemizedTagsMenuItem
				},

				new MenuItemViewModel(false)
				{
					Uid = (int) ListMenuIds.MenuId_ThirdPartyCategorySpending,
					MenuItemText = MenuResources.SpendingByCategoryMenuItem
				},

				new MenuItemViewModel(false)
				{
					Uid = (int) ListMenuIds.MenuId_ThirdPartyPayeeSpending,
					MenuItemText = MenuResources.SpendingByPayeeMenuItem
				},

				new MenuItemViewModel(false)
				{
					Uid = (int) ListMenuIds.MenuId_ThirdPartyCategorySpendingCompare,
					MenuItemText = MenuResources.CurrentVsAverageSpendingByCategoryMenuItem
				},

				new MenuItemViewModel(false)
				{
					Uid = (int) ListMenuIds.MenuId_ThirdPartyPayeeSpendingCompare,
					MenuItemText = MenuResources.CurrentVsAverageSpendingByPayeeMenuItem
				},

				new MenuItemViewModel(false)
				{
					Uid = (int) ListMenuIds.MenuId_ThirdPartyIncomeNExpenseSpending,
					MenuItemText = MenuResources.IncomeNExpenseByCategoryMenuItem
				},

				new MenuItemViewModel(false)
				{
					Uid = (int) ListMenuIds.MenuId_ThirdPartyIncomeNExpenseSpending2,
					MenuItemText = MenuResources.IncomeNExpenseByPayeeMenuItem
				},

				new MenuItemViewModel(false)
				{
					Uid = (int) ListMenuIds.MenuIdNavBudgetCurrent,
					MenuItemText = MenuResources.CurrentBudgetMenuItem
				},

				new MenuItemViewModel(false)
				{
					Uid = (int) ListMenuIds.MenuIdNavBudgetHistorical,
					MenuItemText = MenuResources.HistoricalBudgetMenuItem
				}
			};

			// A new List is returned on each call, so the caller can cast and attach it as
			// Children without sharing items with another menu.
			return new List<MenuItemViewModel>(children);
		}

		#endregion
	}
}
