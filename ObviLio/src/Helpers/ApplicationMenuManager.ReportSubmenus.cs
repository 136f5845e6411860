/*
 * Builds the report submenus of the application menu and supplies the execute and can-execute
 * callbacks their entries are created with. Each Build...Menu method returns a new list of
 * MenuItemViewModel entries, each pairing a numeric Uid with a localized caption from
 * MenuResources. Entries that need a runtime check get OnMenuItemExecuted plus a can-execute
 * predicate. BuildSubMenu converts the children of a Garmevo.Interface.App.MenuItem into plain
 * entries instead. Every predicate here reads state through the _qMenu field and treats a null
 * _qMenu as hidden or disabled; many of them set the item's IsVisible as a side effect and return
 * true, so they decide showing rather than enabling.
 */
using ObviLio.Resources.Strings.Menus;
using ObviLio.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ObviLio.Helpers
{
    /// <summary>
    /// Encapsulates Application Menu Management Logic
    /// </summary>
    public partial class ApplicationMenuManager
    {
        #region Private Methods
        /// <summary>
        /// A new list is created on every call, so a caller can change it without touching other
        /// menus. The order of the initializer sets the order of the entries; Uids are not
        /// sequential, for example 7443 comes before 7447 and then 7442.
        /// </summary>
        private List<MenuItemViewModel> BuildBusinessReportsMenu()
        {
            // Entries built only with an object initializer get no handler or predicate from this
            // code, while the two-argument constructor passes OnMenuItemExecuted and a specific
            // check. The 7441 entry repeats the Uid and predicate of the same entry in the
            // comparison reports list.
            var rptSubMenuListNew = new List<MenuItemViewModel>
            {
                new MenuItemViewModel{Uid = 7443, MenuItemText = MenuResources.AccountsPayableMenuItem},
                new MenuItemViewModel{Uid = 7444, MenuItemText = MenuResources.AccountsReceivableMenuItem},
                new MenuItemViewModel{Uid = 7447, MenuItemText = MenuResources.BalanceSheetMenuItem},
                new MenuItemViewModel{Uid = 7442, MenuItemText = MenuResources.Reports_CashFlowMenuItem},
                new MenuItemViewModel{Uid = 7449, MenuItemText = MenuResources.CashFlowComparisonMenuItem},
                new MenuItemViewModel{Uid = 7448, MenuItemText = MenuResources.Reports_MissingChecksMenuItem},
                new MenuItemViewModel{Uid = 7446, MenuItemText = MenuResources.Reports_PayrollMenuItem},
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteComparisonReportsProfitNLossComparisonMenuItem){Uid = 7441, MenuItemText = MenuResources.ProfitNLossComparisonMenuItem},
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteBusinessReportProfitNLossStatementMenuItem){Uid = 7440, MenuItemText = MenuResources.ProfitNLossStatementMenuItem},
                new MenuItemViewModel{Uid = 7445, MenuItemText = MenuResources.ProjectOrJobByBusinessTagMenuItem},
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteBusinessReportProjectOrJobByProjectMenuItem){Uid = 7454, MenuItemText = MenuResources.ProjectOrJobByProjectMenuItem},
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteBusinessReportScheduleCProfitOrLossFromBusinessMenuItem){Uid = 7451, MenuItemText = MenuResources.ScheduleCProfitOrLossFromBusinessMenuItem},
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteBusinessReportTaxScheduleMenuItem){Uid = 7450, MenuItemText = MenuResources.TaxScheduleMenuItem},
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteGSTPSTReportMenuItem){Uid = 7457, MenuItemText = MenuResources.GSTPSTReportMenuItem},
            };
            return rptSubMenuListNew;
        }

        /// <summary>
        /// Like the other builders, this returns a fresh list on each call.
        /// </summary>
        private List<MenuItemViewModel> BuildInvestingReportsMenu()
        {
            // The asset allocation entry here (7475) has no predicate, while the graph entry with
            // the same caption (7480) does; the captions match but the Uids differ.
            var rptSubMenuListNew = new List<MenuItemViewModel>
            {
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteInvestingReportsCapitalGainsMenuItem){Uid = 7423, MenuItemText = MenuResources.CapitalGainsMenuItem},
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteInvestingReportsInvestingActivityMenuItem){Uid = 7425, MenuItemText = MenuResources.InvestingActivityMenuItem},
                new MenuItemViewModel{Uid = 7475, MenuItemText = MenuResources.InvestmentAssetAllocationMenuItem},
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteInvestingReportsInvestmentIncomeMenuItem){Uid = 7422, MenuItemText = MenuResources.InvestmentIncomeMenuItem},
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteInvestingReportsInvestmentPerformanceMenuItem){Uid = 7421, MenuItemText = MenuResources.InvestmentPerformanceMenuItem},
                new MenuItemViewModel{Uid = 7424, MenuItemText = MenuResources.InvestmentTransactionsMenuItem},
                new MenuItemViewModel{Uid = 7426, MenuItemText = MenuResources.MaturityDatesForBondsNCDsMenuItem},
                new MenuItemViewModel{Uid = 7420, MenuItemText = MenuResources.PortfolioValueMenuItem},
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteInvestingReportsPortfolioValueNCostBasisMenuItem){Uid = 7476, MenuItemText = MenuResources.PortfolioValueNCostBasisMenuItem},
            };
            return rptSubMenuListNew;
        }

        /// <summary>
        /// Uses CashFlowMenuItem for Uid 7414, a different resource from the
        /// Reports_CashFlowMenuItem caption used by the business and rental property lists.
        /// </summary>
        private List<MenuItemViewModel> BuildBankingReportsMenu()
        {
            var rptSubMenuListNew = new List<MenuItemViewModel>
            {
                new MenuItemViewModel{Uid = 7403, MenuItemText = MenuResources.BankingSummaryMenuItem},
                new MenuItemViewModel{Uid = 7414, MenuItemText = MenuResources.CashFlowMenuItem},
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteBankingReportsCashFlowByTagMenuItem){Uid = 7407, MenuItemText = MenuResources.CashFlowByTagMenuItem},
                new MenuItemViewModel{Uid = 7402, MenuItemText = MenuResources.MissingChecksMenuItem},
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteReconciliationReportMenuItem){Uid = 7496, MenuItemText = MenuResources.ReconciliationMenuItem},
                new MenuItemViewModel{Uid = 7401, MenuItemText = MenuResources.TransactionMenuItem},
            };
            return rptSubMenuListNew;
        }

        private List<MenuItemViewModel> BuildGraphsReportsMenu()
        {
            // The two entries built with a true flag and no Uid or caption sit between three
            // groups: spending and budget graphs, investment graphs, and balance graphs. The first
            // of them also gets a predicate, so its state can follow a runtime check like the
            // investment entries after it. The second has neither handler nor predicate.
            var rptSubMenuListNew = new List<MenuItemViewModel>
            {
                new MenuItemViewModel{Uid = 7484, MenuItemText = MenuResources.SpendingByCategoryMenuItem},
                new MenuItemViewModel{Uid = 7485, MenuItemText = MenuResources.SpendingByPayeeMenuItem},
                new MenuItemViewModel{Uid = 7486, MenuItemText = MenuResources.CurrentVsAverageSpendingByCategoryMenuItem},
                new MenuItemViewModel{Uid = 7487, MenuItemText = MenuResources.CurrentVsAverageSpendingByPayeeMenuItem},
                new MenuItemViewModel{Uid = 7488, MenuItemText = MenuResources.IncomeNExpenseByCategoryMenuItem},
                new MenuItemViewModel{Uid = 7489, MenuItemText = MenuResources.IncomeNExpenseByPayeeMenuItem},
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteGraphReportCurrentBudgetMenuItem){Uid = 7490, MenuItemText = MenuResources.CurrentBudgetMenuItem},
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteGraphReportHistoricalBudgetMenuItem){Uid = 7491, MenuItemText = MenuResources.HistoricalBudgetMenuItem},
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteGraphReportInvestmentSeperatorMenuItem, true),
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteGraphReportInvestmentAssetAllocationMenuItem){Uid = 7480, MenuItemText = MenuResources.InvestmentAssetAllocationMenuItem},
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteGraphReportInvestmentPerformanceMenuItem){Uid = 7482, MenuItemText = MenuResources.InvestmentPerformanceMenuItem},
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteGraphReportPortfolioValueMenuItem){Uid = 7483, MenuItemText = MenuResources.PortfolioValueMenuItem},
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteGraphReportPortfolioValueNCostBasisMenuItem){Uid = 7481, MenuItemText = MenuResources.PortfolioValueNCostBasisMenuItem},
                new MenuItemViewModel(true),
                new MenuItemViewModel{Uid = 7477, MenuItemText = MenuResources.AccountBalancesMenuItem},
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteGraphReportNetWorthMenuItem){Uid = 7478, MenuItemText = MenuResources.NetWorthMenuItem},
            };
            return rptSubMenuListNew;
        }

        /// <summary>
        /// The four schedule and capital gains entries are gated, and the last two are not. The tax
        /// schedule caption comes from Reports_TaxScheduleMenuItem, not the TaxScheduleMenuItem
        /// resource used in the business and rental lists.
        /// </summary>
        private List<MenuItemViewModel> BuildTaxReportMenu()
        {
            var rptSubMenuListNew = new List<MenuItemViewModel>
            {
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteTaxReportCapitalGainsMenuItem){Uid = 7431, MenuItemText = MenuResources.CapitalGainsMenuItem},
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteTaxReportScheduleAItemizedDeductionsMenuItem){Uid = 7433, MenuItemText = MenuResources.ScheduleAItemizedDeductionsMenuItem},
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteTaxReportScheduleBInterestNDividendsMenuItem){Uid = 7434, MenuItemText = MenuResources.ScheduleBInterestNDividendsMenuItem},
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteTaxReportScheduleDCapitalGainsNLossesMenuItem){Uid = 7435, MenuItemText = MenuResources.ScheduleDCapitalGainsNLossesMenuItem},
                new MenuItemViewModel{Uid = 7432, MenuItemText = MenuResources.Reports_TaxScheduleMenuItem},
                new MenuItemViewModel{Uid = 7430, MenuItemText = MenuResources.Reports_TaxSummaryMenuItem},
            };
            return rptSubMenuListNew;
        }

        /// <summary>
        /// Both entries are gated, so each one's state is decided by its own predicate at runtime.
        /// </summary>
        private List<MenuItemViewModel> BuildCreditScoreReportMenu()
        {
            var rptSubMenuListNew = new List<MenuItemViewModel>
            {
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteCreditScoreMenuItem){Uid = 7788, MenuItemText = MenuResources.CreditScoreReportMenuItem},
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteCreditMonitoringAlertMenuItem){Uid = 7789, MenuItemText = MenuResources.CreditMonitoringAlertMenuItem},
            };
            return rptSubMenuListNew;
        }

        /// <summary>
        /// The captions match the graph entries 7477 and 7478, but these use Uids 7400 and 7410 and
        /// carry no predicate.
        /// </summary>
        private List<MenuItemViewModel> BuildNetWorthAndBalancesReportMenu()
        {
            var rptSubMenuListNew = new List<MenuItemViewModel>
            {
                new MenuItemViewModel{Uid = 7400, MenuItemText = MenuResources.AccountBalancesMenuItem},
                new MenuItemViewModel{Uid = 7410, MenuItemText = MenuResources.NetWorthMenuItem},
            };
            return rptSubMenuListNew;
        }

        /// <summary>
        /// Uids 7399, 7398 and 7396 fall below the 7400 range that the other report lists use. The
        /// last entry is a second instance with Uid 7441, built the same way as in the business
        /// list.
        /// </summary>
        private List<MenuItemViewModel> BuildComparisonReportsMenu()
        {
            var rptSubMenuListNew = new List<MenuItemViewModel>
            {
                new MenuItemViewModel{Uid = 7399, MenuItemText = MenuResources.CurrentVsAverageSpendingByCategoryMenuItem},
                new MenuItemViewModel{Uid = 7398, MenuItemText = MenuResources.CurrentVsAverageSpendingByPayeeMenuItem},
                new MenuItemViewModel{Uid = 7415, MenuItemText = MenuResources.Reports_CashFlowComparisonMenuItem},
                new MenuItemViewModel{Uid = 7404, MenuItemText = MenuResources.IncomeNExpenseComparisonByCategoryMenuItem},
                new MenuItemViewModel{Uid = 7396, MenuItemText = MenuResources.IncomeNExpenseComparisonByPayeeMenuItem},
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteComparisonReportsProfitNLossComparisonMenuItem){Uid = 7441, MenuItemText = MenuResources.ProfitNLossComparisonMenuItem},
            };
            return rptSubMenuListNew;
        }

        /// <summary>
        /// The two schedule entries are gated, and the two cash flow entries are plain.
        /// </summary>
        private List<MenuItemViewModel> BuildRentalPropertyReportsMenu()
        {
            var rptSubMenuListNew = new List<MenuItemViewModel>
            {
                new MenuItemViewModel{Uid = 7439, MenuItemText = MenuResources.Reports_CashFlowMenuItem},
                new MenuItemViewModel{Uid = 7437, MenuItemText = MenuResources.CashFlowComparisonMenuItem},
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteRentalPropertyReportsScheduleESupplementalIncomeNLossMenuItem){Uid = 7438, MenuItemText = MenuResources.ScheduleESupplementalIncomeNLossMenuItem},
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteRentalPropertyReportsTaxScheduleMenuItem){Uid = 7436, MenuItemText = MenuResources.TaxScheduleMenuItem},
            };
            return rptSubMenuListNew;
        }

        /// <summary>
        /// When item.Children is null, the result is an empty list rather than null, so callers can
        /// iterate it without a check. Only the direct children are read; any deeper levels are not
        /// added.
        /// </summary>
        private List<MenuItemViewModel> BuildSubMenu(Garmevo.Interface.App.MenuItem item)
        {
            var subMenu = new List<MenuItemViewModel>();
            if (item.Children != null)
            {
                // Each child's Text becomes MenuItemText and its MenuId becomes Uid, in the order
                // Children yields them. No handler or predicate is passed, unlike the gated report
                // entries.
                subMenu.AddRange(item.Children.Select(subItem => new MenuItemViewModel {MenuItemText = subItem.Text, Uid = subItem.MenuId}));
            }
            return subMenu;
        }

        /// <summary>
        /// This is the shared execute callback for every gated entry in this class. It hands
        /// control back to the clicked item's own HandleMenuUid, so what runs depends on that
        /// item's Uid rather than on this method.
        /// </summary>
        private void OnMenuItemExecuted(MenuItemViewModel obj)
        {
            obj.HandleMenuUid();
        }

        /// <summary>
        /// The argument is ignored. The command only closes the application's main window.
        /// </summary>
        private void OnExitMenuItemExecuted(MenuItemViewModel obj)
        {
            Application.Current.MainWindow.Close();
        }

        private bool CanExecuteFindMenuItem(MenuItemViewModel obj)
        {
            // Visibility and the return value both come from EnableFind, which is therefore called
            // twice on each check.
            obj.IsVisible = _qMenu != null && _qMenu.EnableFind();
            return _qMenu != null && _qMenu.EnableFind();
        }

        private bool CanExecuteFindNextMenuItem(MenuItemViewModel obj)
        {
            // Visibility follows EnableFind, but the result follows EnableFindNext. With
            // EnableFind true and EnableFindNext false, the item is shown but disabled.
            obj.IsVisible = _qMenu != null && _qMenu.EnableFind();
            return _qMenu != null && _qMenu.EnableFindNext();
        }

        private bool CanExecuteWindowCategoryListMenuItem(MenuItemViewModel obj)
        {
            // This item and the Garmevo category list test the same IsKeyMapState1 flag with
            // opposite results, so at most one of the two is shown. When _qMenu is null, neither
            // is shown.
            obj.IsVisible = _qMenu != null && _qMenu.IsKeyMapState1();
            // Always returns true, so the item never greys out; only its visibility changes.
            return true;
        }

        private bool CanExecuteGarmevoCategoryListMenuItem(MenuItemViewModel obj)
        {
            // This is the negation of the window category list test, guarded by the same null
            // check.
            obj.IsVisible = _qMenu != null && !_qMenu.IsKeyMapState1();
            return true;
        }

        private bool CanExecuteTagListMenuItem(MenuItemViewModel obj)
        {
            // Shown whenever _qMenu exists, whatever its state.
            obj.IsVisible = _qMenu != null;
            return true;
        }

        private bool CanExecuteSecurityListMenuItem(MenuItemViewModel obj)
        {
            // Both flags must be true; a false from either one hides the item.
            obj.IsVisible = _qMenu != null && _qMenu.BasicVersion() && _qMenu.InvestingEnabled();
            return true;
        }

        /// <summary>
        /// Unlike most checks here, this does not touch IsVisible. The item keeps its current
        /// visibility and is disabled when _qMenu is null or IsInvestingAcct returns true.
        /// </summary>
        private bool CanExecuteRecategorizeMenuItem(MenuItemViewModel obj)
        {
            return _qMenu != null && !_qMenu.IsInvestingAcct();
        }

        private bool CanExecuteStepUpdateMenuItem(MenuItemViewModel obj)
        {
            // Same condition as the one-step update and password vault checks, so all three appear
            // and disappear together.
            obj.IsVisible = _qMenu != null && _qMenu.IsConnected();
            return true;
        }

        private bool CanExecuteOneStepUpdateMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.IsConnected();
            return true;
        }

        private bool CanExecuteScheduleUpdatesMenuItem(MenuItemViewModel obj)
        {
            // Same BasicVersion test as the address book check.
            obj.IsVisible = _qMenu != null && _qMenu.BasicVersion();
            return true;
        }

        private bool CanExecuteCurrencyListMenuItem(MenuItemViewModel obj)
        {
            // Always enabled, and shown only when multi-currency is on.
            obj.IsVisible = _qMenu != null && _qMenu.IsMultiCurrencyEnabled();
            return true;
        }

        private bool CanExecuteRenamingRulesMenuItem(MenuItemViewModel obj)
        {
            // Always enabled, and shown only when IsOnlineAcctsExits reports true.
            obj.IsVisible = _qMenu != null && _qMenu.IsOnlineAcctsExits();
            return true;
        }

        /// <summary>
        /// An enable-only check: visibility is left unchanged, and the item is disabled unless
        /// IsCheckingAcct is true.
        /// </summary>
        private bool CanExecuteWriteNPrintChequesMenuItem(MenuItemViewModel obj)
        {
            return _qMenu != null && _qMenu.IsCheckingAcct();
        }

        /// <summary>
        /// An enable-only check: disabled when _qMenu is null or AnyAccountExist returns false.
        /// </summary>
        private bool CanExecuteReconcileAccountMenuItem(MenuItemViewModel obj)
        {
            return _qMenu != null && _qMenu.AnyAccountExist();
        }

        private bool CanExecuteOnlinePayeeListMenuItem(MenuItemViewModel obj)
        {
            // Visibility and enabling use different conditions. With Country_UK true and
            // IsElectronicPayEnabled false, the item is shown but disabled.
            obj.IsVisible = _qMenu != null && (_qMenu.IsBillPay() || _qMenu.Country_UK());
            return _qMenu != null && _qMenu.IsElectronicPayEnabled();
        }

        private bool CanExecuteAddressBookMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.BasicVersion();
            return true;
        }

        private bool CanExecutePasswordVaultMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.IsConnected();
            return true;
        }

        private bool CanExecuteOrderChequesNSuppliesMenuItem(MenuItemViewModel obj)
        {
            // Both Country_CA and BasicVersion must hold for the item to show.
            obj.IsVisible = _qMenu != null && _qMenu.Country_CA() && _qMenu.BasicVersion();
            return true;
        }

        private bool CanExecuteGarmevoBillPayMenuItem(MenuItemViewModel obj)
        {
            // Needs both Country_US and IsConnected. When Country_US holds but the connection does
            // not, this item is hidden while the online portfolio item below is still shown.
            obj.IsVisible = _qMenu != null && _qMenu.Country_US() && _qMenu.IsConnected();
            return true;
        }

        private bool CanExecuteOnlinePortfolioMenuItem(MenuItemViewModel obj)
        {
            // Depends only on Country_US, with no connection test.
            obj.IsVisible = _qMenu != null && _qMenu.Country_US();
            return true;
        }
        #endregion Private Methods
    }
}
