// Stands in for the native host program: its menu and toolbar state (QMenu), as the WPF shell
// and the registration pages query it.
using System;
using System.Collections.Generic;
using System.Linq;
using Garmevo.Interface.App;
using NativeHost;

namespace InsideQuicken
{
    /// <summary>
    /// Each instance reads the one host state (NativeHostState, keys "QMenu.Name"): a query nobody
    /// has set answers false, a list nobody has set is empty. Edition, unlock and registration
    /// queries are no exception, so none of them passes unless a test sets it.
    /// </summary>
    public class QMenu : NativeHostObject, IMenu
    {
        /// <summary>
        /// The host tells the shell that its menus changed: once when it creates its frame, then
        /// through RaiseMenuChange. The host has one menu, so the handlers of every instance hear it.
        /// </summary>
        private static EventHandler menuChange;

        public event EventHandler MenuChange
        {
            add { menuChange += value; }
            remove { menuChange -= value; }
        }

        public void RaiseMenuChange()
        {
            menuChange?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// A copy of the list set under the name, so a caller changing it leaves the host's own.
        /// </summary>
        private IList<MenuItem> Items(string name)
        {
            IList<MenuItem> items = Value<IList<MenuItem>>(name);
            return items == null ? new List<MenuItem>() : new List<MenuItem>(items);
        }

        public bool IsRPMEnabled() { return Query(nameof(IsRPMEnabled)); }
        public bool IsMultiCurrencyEnabled() { return Query(nameof(IsMultiCurrencyEnabled)); }
        public bool IsStandardMenu() { return Query(nameof(IsStandardMenu)); }
        public bool IsTrackingUsageEnabled() { return Query(nameof(IsTrackingUsageEnabled)); }
        public bool AccountbarAvailable() { return Query(nameof(AccountbarAvailable)); }
        public bool ToolBarAvailable() { return Query(nameof(ToolBarAvailable)); }
        public bool SectionCustomize() { return Query(nameof(SectionCustomize)); }
        public bool MiniMode() { return Query(nameof(MiniMode)); }
        public bool FullMode() { return Query(nameof(FullMode)); }
        public bool IsInCriticalCode() { return Query(nameof(IsInCriticalCode)); }
        public bool Country_US() { return Query(nameof(Country_US)); }
        public bool Country_CA() { return Query(nameof(Country_CA)); }
        public bool Country_UK() { return Query(nameof(Country_UK)); }
        public bool Country_CF() { return Query(nameof(Country_CF)); }
        public bool BusinessVersion() { return Query(nameof(BusinessVersion)); }
        public bool PremierVersion() { return Query(nameof(PremierVersion)); }
        public bool PremierUSVersion() { return Query(nameof(PremierUSVersion)); }
        public bool BasicVersion() { return Query(nameof(BasicVersion)); }
        public bool DeluxeGoldMasterVersion() { return Query(nameof(DeluxeGoldMasterVersion)); }
        public bool BasicOnlyVersion() { return Query(nameof(BasicOnlyVersion)); }
        public bool DeluxeVersion() { return Query(nameof(DeluxeVersion)); }
        public bool DeluxeVersion_US() { return Query(nameof(DeluxeVersion_US)); }
        public bool HABVersion_CA() { return Query(nameof(HABVersion_CA)); }
        public bool CashManager_CA() { return Query(nameof(CashManager_CA)); }
        public bool DeluxeVersion_CA() { return Query(nameof(DeluxeVersion_CA)); }
        public bool TaxEnabled() { return Query(nameof(TaxEnabled)); }
        public bool PlanningEnabled_US() { return Query(nameof(PlanningEnabled_US)); }
        public bool PlanningEnabled_CA() { return Query(nameof(PlanningEnabled_CA)); }
        public bool TaxEnabled_US() { return Query(nameof(TaxEnabled_US)); }
        public bool UsePlanningTab() { return Query(nameof(UsePlanningTab)); }
        public bool BusinessEnabled() { return Query(nameof(BusinessEnabled)); }
        public bool InvestingEnabled() { return Query(nameof(InvestingEnabled)); }
        public bool PropDebtEnabled() { return Query(nameof(PropDebtEnabled)); }
        public bool RentalEnabled() { return Query(nameof(RentalEnabled)); }
        public bool BillEnabled() { return Query(nameof(BillEnabled)); }
        public bool IsMyPageEnabled() { return Query(nameof(IsMyPageEnabled)); }
        public bool IsMyPagesActionsEnabled() { return Query(nameof(IsMyPagesActionsEnabled)); }
        public bool IsMyPagesDeleteEnabled() { return Query(nameof(IsMyPagesDeleteEnabled)); }
        public bool BusinessAvailable() { return Query(nameof(BusinessAvailable)); }
        public bool IsRPMAvailable() { return Query(nameof(IsRPMAvailable)); }
        public bool IsNUEAvailable() { return Query(nameof(IsNUEAvailable)); }
        public bool IsLargeFonts() { return Query(nameof(IsLargeFonts)); }
        public bool IsRegularFont() { return Query(nameof(IsRegularFont)); }
        public bool IsMediumFont() { return Query(nameof(IsMediumFont)); }
        public bool IsLargeFont() { return Query(nameof(IsLargeFont)); }
        public bool IsTabsShowAll() { return Query(nameof(IsTabsShowAll)); }
        public bool IsTabsShowActionbar() { return Query(nameof(IsTabsShowActionbar)); }
        public bool IsTabsHideAll() { return Query(nameof(IsTabsHideAll)); }
        public bool IsRegisterNonPopup() { return Query(nameof(IsRegisterNonPopup)); }
        public bool IsRegisterPopup() { return Query(nameof(IsRegisterPopup)); }
        public bool IsToolbarShow() { return Query(nameof(IsToolbarShow)); }
        public bool IsAcctbarNoMinimize() { return Query(nameof(IsAcctbarNoMinimize)); }
        public bool IsAcctbarShow() { return Query(nameof(IsAcctbarShow)); }
        public bool IsAcctbarLeft() { return Query(nameof(IsAcctbarLeft)); }
        public bool IsSidebarDock() { return Query(nameof(IsSidebarDock)); }
        public bool UseTabHome() { return Query(nameof(UseTabHome)); }
        public bool UseTabBills() { return Query(nameof(UseTabBills)); }
        public bool UseTabBanking() { return Query(nameof(UseTabBanking)); }
        public bool UseTabInvesting() { return Query(nameof(UseTabInvesting)); }
        public bool UseTabPropDebt() { return Query(nameof(UseTabPropDebt)); }
        public bool UseTabBusiness() { return Query(nameof(UseTabBusiness)); }
        public bool UseTabRentalProperty() { return Query(nameof(UseTabRentalProperty)); }
        public bool UseTabMobile() { return Query(nameof(UseTabMobile)); }
        public bool UseTabServices() { return Query(nameof(UseTabServices)); }
        public bool UseTabAddonServices() { return Query(nameof(UseTabAddonServices)); }
        public bool UseTabReports() { return Query(nameof(UseTabReports)); }
        public bool CGEstimator_CA() { return Query(nameof(CGEstimator_CA)); }
        public bool IsKeyMapState1() { return Query(nameof(IsKeyMapState1)); }
        public bool IsPropDebtKeyMapState0() { return Query(nameof(IsPropDebtKeyMapState0)); }
        public bool IsPropDebtKeyMapState01() { return Query(nameof(IsPropDebtKeyMapState01)); }
        public bool IsConnected() { return Query(nameof(IsConnected)); }
        public bool IsBillPay() { return Query(nameof(IsBillPay)); }
        public bool IsElectronicPayEnabled() { return Query(nameof(IsElectronicPayEnabled)); }
        public bool IsOnlineAcctsExits() { return Query(nameof(IsOnlineAcctsExits)); }
        public bool IsBudgetViewChanged() { return Query(nameof(IsBudgetViewChanged)); }
        public bool IsMobileEnabled() { return Query(nameof(IsMobileEnabled)); }
        public bool IsMobileSyncDone() { return Query(nameof(IsMobileSyncDone)); }
        public bool IsDocUploadToolNeeded() { return Query(nameof(IsDocUploadToolNeeded)); }
        public bool IsEnvironmentsEnabled() { return Query(nameof(IsEnvironmentsEnabled)); }
        public bool IsMobileRemindSyncOnExit() { return Query(nameof(IsMobileRemindSyncOnExit)); }
        public bool IsMobileBudgetsEnabled() { return Query(nameof(IsMobileBudgetsEnabled)); }
        public bool IsDeductionFinder() { return Query(nameof(IsDeductionFinder)); }
        public bool IsTurboTax() { return Query(nameof(IsTurboTax)); }
        public bool PlanVersion() { return Query(nameof(PlanVersion)); }
        public bool DetReductionVersion() { return Query(nameof(DetReductionVersion)); }
        public bool IsQuickTax() { return Query(nameof(IsQuickTax)); }
        public bool IsEmergencyRecordsOrganizer() { return Query(nameof(IsEmergencyRecordsOrganizer)); }
        public bool IsGarmevoHomeInventory() { return Query(nameof(IsGarmevoHomeInventory)); }
        public bool IsVatListEnabled() { return Query(nameof(IsVatListEnabled)); }
        public bool IsPasswordVaultExists() { return Query(nameof(IsPasswordVaultExists)); }
        public bool Anote_PatchAvailable() { return Query(nameof(Anote_PatchAvailable)); }
        public bool IsPrintingEnabled() { return Query(nameof(IsPrintingEnabled)); }
        public bool ResetGuidance() { return Query(nameof(ResetGuidance)); }
        public bool IsProdRegisterd() { return Query(nameof(IsProdRegisterd)); }
        public bool HaveMemorizedReports() { return Query(nameof(HaveMemorizedReports)); }
        public bool HaveMoreMemorizedReports() { return Query(nameof(HaveMoreMemorizedReports)); }
        public bool AnyAccountExist() { return Query(nameof(AnyAccountExist)); }
        public bool IsQuickPayroll_HB() { return Query(nameof(IsQuickPayroll_HB)); }
        public bool IsInvestmentIncomeReport() { return Query(nameof(IsInvestmentIncomeReport)); }
        public bool IsInvestmentPerformanceReport() { return Query(nameof(IsInvestmentPerformanceReport)); }
        public bool CutEnabled() { return Query(nameof(CutEnabled)); }
        public bool CopyEnabled() { return Query(nameof(CopyEnabled)); }
        public bool PasteEnabled() { return Query(nameof(PasteEnabled)); }
        public bool IsHomeTabEnabled() { return Query(nameof(IsHomeTabEnabled)); }
        public bool IsBillsTabEnabled() { return Query(nameof(IsBillsTabEnabled)); }
        public bool IsBankingTabEnabled() { return Query(nameof(IsBankingTabEnabled)); }
        public bool IsInvestingTabEnabled() { return Query(nameof(IsInvestingTabEnabled)); }
        public bool IsPropertyDebtTabEnabled() { return Query(nameof(IsPropertyDebtTabEnabled)); }
        public bool IsPlanningTabEnabled() { return Query(nameof(IsPlanningTabEnabled)); }
        public bool IsBusinessTabEnabled() { return Query(nameof(IsBusinessTabEnabled)); }
        public bool IsRPMTabEnabled() { return Query(nameof(IsRPMTabEnabled)); }
        public bool IsMobileTabEnabled() { return Query(nameof(IsMobileTabEnabled)); }
        public bool IsServicesTabEnabled() { return Query(nameof(IsServicesTabEnabled)); }
        public bool EnableFind() { return Query(nameof(EnableFind)); }
        public bool EnableFindNext() { return Query(nameof(EnableFindNext)); }
        public bool IsSampleFileExists() { return Query(nameof(IsSampleFileExists)); }
        public bool IsRegisterOpen() { return Query(nameof(IsRegisterOpen)); }
        public bool IsRegisterReminderTxn() { return Query(nameof(IsRegisterReminderTxn)); }
        public bool IsInvestingAcct() { return Query(nameof(IsInvestingAcct)); }
        public bool IsCheckingAcct() { return Query(nameof(IsCheckingAcct)); }
        public bool IsBillPayExists() { return Query(nameof(IsBillPayExists)); }
        public bool IsUnlockDeluxe() { return Query(nameof(IsUnlockDeluxe)); }
        public bool IsUnlockPremierTools() { return Query(nameof(IsUnlockPremierTools)); }
        public bool IsUnlockBizTools() { return Query(nameof(IsUnlockBizTools)); }
        public bool IsUnlockRPMTools() { return Query(nameof(IsUnlockRPMTools)); }
        public bool IsUnlockSkuSelector() { return Query(nameof(IsUnlockSkuSelector)); }
        public bool IsUnlockCheckBook() { return Query(nameof(IsUnlockCheckBook)); }
        public bool IsUnlockCheckBookPlus() { return Query(nameof(IsUnlockCheckBookPlus)); }
        public bool IsUnlockAny() { return Query(nameof(IsUnlockAny)); }
        public bool IsCreditMonitoringAlertExists() { return Query(nameof(IsCreditMonitoringAlertExists)); }
        public bool IsCreditScoreAvailable() { return Query(nameof(IsCreditScoreAvailable)); }
        public bool IsAddonServicesTabEnabled() { return Query(nameof(IsAddonServicesTabEnabled)); }
        public bool IsBillPresentmentEnabled() { return Query(nameof(IsBillPresentmentEnabled)); }
        public bool IsQuickenScreenShareEnabled() { return Query(nameof(IsQuickenScreenShareEnabled)); }
        public bool IsReportsTabEnabled() { return Query(nameof(IsReportsTabEnabled)); }

        public IList<MenuItem> GetMRUList() { return Items(nameof(GetMRUList)); }
        public IList<MenuItem> GetViewsOverview() { return Items(nameof(GetViewsOverview)); }
        public IList<MenuItem> GetPrintItems() { return Items(nameof(GetPrintItems)); }
        public IList<MenuItem> GetViewsBills() { return Items(nameof(GetViewsBills)); }
        public IList<MenuItem> GetViewsBanking() { return Items(nameof(GetViewsBanking)); }
        public IList<MenuItem> GetBankAccounts() { return Items(nameof(GetBankAccounts)); }
        public IList<MenuItem> GetInvestingAccounts() { return Items(nameof(GetInvestingAccounts)); }
        public IList<MenuItem> MatchPNFName(string menuItemName)
        {
            return Items(nameof(MatchPNFName)).Where(item => item.Text == menuItemName).ToList();
        }
        public IList<MenuItem> GetViewsProperty() { return Items(nameof(GetViewsProperty)); }
        public IList<MenuItem> GetViewsPlanning() { return Items(nameof(GetViewsPlanning)); }
        public IList<MenuItem> GetBizAccounts() { return Items(nameof(GetBizAccounts)); }
        public IList<MenuItem> GetViewsBusiness() { return Items(nameof(GetViewsBusiness)); }
        public IList<MenuItem> GetRentalAccounts() { return Items(nameof(GetRentalAccounts)); }
        public IList<MenuItem> GetViewsMobile() { return Items(nameof(GetViewsMobile)); }
        public IList<MenuItem> GetViewsServices() { return Items(nameof(GetViewsServices)); }
        public IList<MenuItem> GetViewsAddon() { return Items(nameof(GetViewsAddon)); }
        public IList<MenuItem> GetReportName() { return Items(nameof(GetReportName)); }
        public IList<MenuItem> GetMatchPNFENV() { return Items(nameof(GetMatchPNFENV)); }
        public IList<MenuItem> GetMatchPNFENV(string menuItemName)
        {
            return Items(nameof(GetMatchPNFENV)).Where(item => item.Text == menuItemName).ToList();
        }
        public IList<MenuItem> GetUnlockPermittedCommand() { return Items(nameof(GetUnlockPermittedCommand)); }
        public IList<MenuItem> GetExtTxnMenus() { return Items(nameof(GetExtTxnMenus)); }
        public IList<MenuItem> GetViewsInvesting() { return Items(nameof(GetViewsInvesting)); }
        public IList<MenuItem> GetViewsRPM() { return Items(nameof(GetViewsRPM)); }
        public IList<MenuItem> GetTransferReminderItem() { return Items(nameof(GetTransferReminderItem)); }
        public IList<MenuItem> GetInvoiceReminderItem() { return Items(nameof(GetInvoiceReminderItem)); }
        public IList<MenuItem> GetHouseAccts() { return Items(nameof(GetHouseAccts)); }
        public IList<MenuItem> GetToolbarGestureList() { return Items(nameof(GetToolbarGestureList)); }
    }
}
