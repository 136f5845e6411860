/*
 * Builds the Property & Debt and Planning top-level menus for ApplicationMenuManager as trees of
 * MenuItemViewModel objects. Each builder first creates the top item with its execute and
 * can-execute delegates and its load and submenu-closed callbacks. It then assembles the nested
 * child lists bottom-up, appends the finished list to the top item's Children and returns the
 * item. Leaf entries carry a numeric Uid and resource text, and separators are flagged with
 * isSeparator. The Planning builder also takes its Spending Reports children from
 * BuildSpendingReportsMenu.
 */
using ObviLio.Extensions;
using ObviLio.Resources.Strings.Menus;
using ObviLio.ViewModels;
using System.Collections.Generic;
using System.Windows.Input;

namespace ObviLio.Helpers
{
    /// <summary>
    /// ApplicationMenuManager class
    /// </summary>
    public partial class ApplicationMenuManager
    {
        #region Private Methods

        /// <summary>
        /// Creates and Populates Property & Debt menu
        /// </summary>
        private MenuItemViewModel BuildPropertyAndDebtMenu()
        {
            // The top item pairs OnExitMenuItemExecuted with CanExecutePropertyNDebtMenuItem.
            // OnLoadPropertyNDebtViews runs when the menu loads, and SubMenuClosed runs when its
            // submenu closes; the Planning menu uses the same SubMenuClosed callback.
            var propertyAndDebtMenu = new MenuItemViewModel(OnExitMenuItemExecuted, CanExecutePropertyNDebtMenuItem)
            { MenuItemText = MenuResources.PropertyNDebtMenuItem, MenuLoadedDelegate = OnLoadPropertyNDebtViews, SubmenuClosedDelegate = SubMenuClosed };
            // Children of the Accounts submenu are built first so the list can be assigned to that
            // entry's Children below. The Account List entry also carries a Ctrl+A input gesture.
            // The trailing separator has its own can-execute delegate, unlike the plain separator
            // in the next list.
            var propertyAndDebtChildren = new List<MenuItemViewModel>()
            {
                new MenuItemViewModel()
                {
                    Uid = 7301, MenuItemText = MenuResources.AccountListMenuItem,
                    InputGestureModifier = System.Windows.Input.ModifierKeys.Control, InputGestureKey = Key.A
                },
                new MenuItemViewModel() { Uid = 7808, MenuItemText = MenuResources.AddAccountMenuItem },
                new MenuItemViewModel(OnMenuItemExecuted,CanExecutePropNDebtChildrenSeparator, isSeparator: true)
            };
            // These are the direct children, in display order. The Accounts entry has no Uid and
            // gets its own load callback, OnLoadPropertyNDebtAccts. Uids 7233 and 7221 for the
            // refinance and loan calculators are the same values used in the Calculators submenu
            // of BuildPlanningMenu, so both menus carry identical identifiers for those entries.
            var propertyAndDebtChild = new List<MenuItemViewModel>()
            {
                new MenuItemViewModel() { Uid = 7264, MenuItemText = MenuResources.GoToPropertyNDebtMenuItem },
                new MenuItemViewModel(isSeparator: true),
                new MenuItemViewModel() { MenuItemText = MenuResources.PropertyNDebtAccountsMenuItem, Children = propertyAndDebtChildren, MenuLoadedDelegate=OnLoadPropertyNDebtAccts },
                new MenuItemViewModel(OnMenuItemExecuted,CanExecuteAddNewLoanMenuItem) { Uid = 7871, MenuItemText = MenuResources.AddNewLoanMenuItem },
                new MenuItemViewModel() { Uid = 7233, MenuItemText = MenuResources.RefinanceCalculatorMenuItem},
                new MenuItemViewModel() { Uid = 7221, MenuItemText = MenuResources.LoanCalculatorMenuItem },
                new MenuItemViewModel(OnMenuItemExecuted,CanExecuteDebtReductionPlannerMenuItemAndHIMSeparator, isSeparator: true),
                new MenuItemViewModel(OnMenuItemExecuted,CanExecuteDebtReductionPlannerMenuItem)
                { Uid = 7562, MenuItemText = MenuResources.DebtReductionPlannerMenuItem },
                new MenuItemViewModel(OnMenuItemExecuted,CanExecuteHomeInventoryManagerMenuItem) {Uid = 3103, MenuItemText = MenuResources.HomeInventoryManagerMenuItem },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteEmergencyRecordsOrganizerMenuItemSeparator, isSeparator: true),
                new MenuItemViewModel(OnMenuItemExecuted,CanExecuteEmergencyRecordsOrganizerMenuItem)
                { Uid = 7564, MenuItemText = MenuResources.EmergencyRecordsOrganizerMenuItem }
            };
            // The list is appended only after it is complete, so the top item receives the entries
            // in the order written above, after any children it already holds.
            propertyAndDebtMenu.Children.AddRange(propertyAndDebtChild);
            return propertyAndDebtMenu;
        }

        /// <summary>
        /// Creates and Populates Planning menu
        /// </summary>
        private MenuItemViewModel BuildPlanningMenu()
        {
            // Unlike the Property & Debt top item, this one uses OnMenuItemExecuted rather than
            // OnExitMenuItemExecuted. OnLoadPlanningChildren runs when the menu loads.
            var planningMenu = new MenuItemViewModel(OnMenuItemExecuted, CanExecutePlanningMenuItem)
            {
                MenuItemText = MenuResources.PlanningMenuItem,
                MenuLoadedDelegate = OnLoadPlanningChildren,
                SubmenuClosedDelegate = SubMenuClosed
            };
            // There are eight assumption pages with consecutive Uids 7566 through 7573. They
            // become the children of the Update Planning Assumptions entry.
            var updatePlanningAssumptionsMenuChildren = new List<MenuItemViewModel>()
            {
                new MenuItemViewModel() { Uid = 7566, MenuItemText = MenuResources.AboutYouMenuItem },
                new MenuItemViewModel() { Uid = 7567, MenuItemText = MenuResources.IncomeMenuItem},
                new MenuItemViewModel() { Uid = 7568, MenuItemText = MenuResources.TaxRateMenuItem},
                new MenuItemViewModel() { Uid = 7569, MenuItemText = MenuResources.InflationRateMenuItem},
                new MenuItemViewModel() { Uid = 7570, MenuItemText = MenuResources.SavingsNInvestmentsMenuItem},
                new MenuItemViewModel() { Uid = 7571, MenuItemText = MenuResources.HomeNAssetsMenuItem},
                new MenuItemViewModel() { Uid = 7572, MenuItemText = MenuResources.LoansNDebtMenuItem},
                new MenuItemViewModel() { Uid = 7573, MenuItemText = MenuResources.ExpensesMenuItem}
            };
            // The calculator Uids are not in list order (7224, 7223, 7233, 7222, 7221), so display
            // position and Uid are independent; reordering entries does not change their
            // identifiers.
            var calculatorsChildren = new List<MenuItemViewModel>()
            {
                new MenuItemViewModel(){ Uid = 7224,MenuItemText = MenuResources.RetirementCalculatorMenuItem},
                new MenuItemViewModel(){ Uid = 7223,MenuItemText = MenuResources.CollegeCalculatorMenuItem},
                new MenuItemViewModel(){ Uid = 7233,MenuItemText = MenuResources.RefinanceCalculatorMenuItem},
                new MenuItemViewModel(){ Uid = 7222, MenuItemText = MenuResources.SavingsCalculatorMenuItem},
                new MenuItemViewModel(){ Uid = 7221, MenuItemText = MenuResources.LoanCalculatorMenuItem}
            };
            // Each of the two entries has its own can-execute delegate. The list becomes the
            // children of the Online Tax Tools entry.
            var taxChildren = new List<MenuItemViewModel>() { new MenuItemViewModel(OnMenuItemExecuted, CanExecuteTaxCalculatorsNCommonQueriesMenuItem)
                { Uid = 7079, MenuItemText = MenuResources.TaxCalculatorsNCommonQueriesMenuItem },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteTaxFormsNPublicationsMenuItem) { Uid = 7081, MenuItemText = MenuResources.TaxFormsNPublicationsMenuItem } };
            // These five entries become the children of the submenu whose load callback is
            // OnLoadTurboTaxChildren. Each entry has a separate can-execute delegate, so each can
            // be enabled independently of its siblings.
            var onlineTaxChildren = new List<MenuItemViewModel>()
            {
 new MenuItemViewModel(OnMenuItemExecuted,CanExecuteQuickTaxMenuItem)
                    { Uid = 3113, MenuItemText = MenuResources.QuickTaxMenuItem },
 new MenuItemViewModel(OnMenuItemExecuted,CanLaunchTaxMenuItem)
                    { Uid = 3101, MenuItemText = MenuResources.LaunchTurboTaxMenuItem },
                new MenuItemViewModel(OnMenuItemExecuted,CanExecuteImportTTFileMenuItem)
                    {Uid = 7071, MenuItemText=MenuResources.ImportTTFileMenuItem },
                new MenuItemViewModel(OnMenuItemExecuted,CanExecuteExportTTTaxScheduleReportMenuItem)
                    {Uid = 7070, MenuItemText=MenuResources.ExportTTTaxScheduleReportMenuItem },
                new MenuItemViewModel(OnMenuItemExecuted,CanExecuteExportTTCapitalGainsReportMenuItem)
                    { Uid = 7245, MenuItemText = MenuResources.ExportTTCapitalGainsReportMenuItem }
            };
            // These are the direct children of Planning, in display order. The two separators
            // around Projected Balances share CanExecuteProjectedBalancesMenuItemSeparator, so a
            // single check governs both. The Calculators entry uses OnExitMenuItemExecuted, while
            // the other delegated entries here use OnMenuItemExecuted.
            var submenuChildren = new List<MenuItemViewModel>()
            {
 new MenuItemViewModel() { Uid = 7236,
                    MenuItemText = MenuResources.GoToPlanningMenuItem },
                new MenuItemViewModel(isSeparator: true),

 new MenuItemViewModel(OnMenuItemExecuted,CanExecuteUpdatePlanningAssumptionsMenuItem) { MenuItemText = MenuResources.UpdatePlanningAssumptionsMenuItem,
                    Children = updatePlanningAssumptionsMenuChildren },
 new MenuItemViewModel(OnMenuItemExecuted,CanExecuteProjectedBalancesMenuItemSeparator, isSeparator: true),
 new MenuItemViewModel() { Uid = 7149,
                    MenuItemText = MenuResources.ProjectedBalancesMenuItem },
 new MenuItemViewModel(OnMenuItemExecuted,CanExecuteProjectedBalancesMenuItemSeparator, isSeparator: true),
 new MenuItemViewModel(OnExitMenuItemExecuted,CanExecuteCalculatorsMenuItem) { MenuItemText = MenuResources.CalculatorsMenuItem,
                    Children = calculatorsChildren },
                new MenuItemViewModel(isSeparator: true),
 new MenuItemViewModel(OnMenuItemExecuted,CanExecuteTaxPlannerMenuItem)
                    { Uid = 7237, MenuItemText = MenuResources.TaxPlannerMenuItem },
 new MenuItemViewModel(OnMenuItemExecuted,CanExecuteDeductionFinderMenuItem)
                    { Uid = 7563, MenuItemText = MenuResources.DeductionFinderMenuItem },
 new MenuItemViewModel(OnMenuItemExecuted,CanExecuteCapitalGainsEstimatorMenuItem)
                    { Uid = 7290, MenuItemText = MenuResources.CapitalGainsEstimatorMenuItem },
 new MenuItemViewModel(OnMenuItemExecuted,CanExecuteTaxWithHoldingEstimatorMenuItem)
                    { Uid = 12053, MenuItemText = MenuResources.TaxWithholdingEstimatorMenuItem },
 new MenuItemViewModel(OnMenuItemExecuted,CanExecuteOnlineTaxToolsMenuItem) { MenuItemText = MenuResources.OnlineTaxToolsMenuItem,
                    Children = taxChildren },
 new MenuItemViewModel(OnMenuItemExecuted,CanExecuteTurboTaxMenuItem) { MenuItemText = MenuResources.TurboTaxMenuItem,
                    Children = onlineTaxChildren, MenuLoadedDelegate = OnLoadTurboTaxChildren },
            };
            // The separator and the Spending Reports entry are added after the initializer, so
            // they always follow the entry whose load callback is OnLoadTurboTaxChildren. Their
            // children come from BuildSpendingReportsMenu, which is called anew on each build of
            // this menu.
            submenuChildren.Add(new MenuItemViewModel(isSeparator: true));
            submenuChildren.Add(new MenuItemViewModel()
            {
                MenuItemText = MenuResources.SpendingReportsMenuItem,
                Children = BuildSpendingReportsMenu()
            });
            // All entries, including the two appended above, are attached in one call only after
            // the list is complete.
            planningMenu.Children.AddRange(submenuChildren);
            return planningMenu;
        }

        #endregion Private Methods

    }
}
