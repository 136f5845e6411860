/*
 * Declares the queries a menu host answers in order to build and enable its menus. Most members
 * are parameterless yes/no checks, grouped by edition, country, font and layout, tabs, unlocks,
 * connectivity and clipboard. The rest return IList<MenuItem> collections of views, accounts,
 * reports and recent items. Only MatchPNFName and one GetMatchPNFENV overload take an argument, a
 * menu item name. As an interface it fixes no call order and ties no flag to any other, so any
 * such rule belongs to the implementation.
 */
using System.Collections.Generic;
namespace Garmevo.Interface.App
{
    public interface IMenu
    {
        bool IsRPMEnabled();
        bool IsMultiCurrencyEnabled();
        bool IsStandardMenu();
        bool IsTrackingUsageEnabled();
        bool AccountbarAvailable();
        bool ToolBarAvailable();
        bool SectionCustomize();
        bool MiniMode();
        bool FullMode();
        bool IsInCriticalCode();
        /// <summary>
        /// The country checks are separate members, and nothing here makes them mutually exclusive,
        /// so a caller must not assume that exactly one of them returns true.
        /// </summary>
        bool Country_US();
        bool Country_CA();
        bool Country_UK();
        bool Country_CF();
        /// <summary>
        /// The edition checks also stand alone: DeluxeVersion, DeluxeVersion_US and
        /// DeluxeVersion_CA are distinct members that an implementation may answer independently.
        /// </summary>
        bool BusinessVersion();
        bool PremierVersion();
        bool PremierUSVersion();
        bool BasicVersion();
        bool DeluxeGoldMasterVersion();
        bool BasicOnlyVersion();
        bool DeluxeVersion();
        bool DeluxeVersion_US();
        bool HABVersion_CA();
        bool CashManager_CA();
        bool DeluxeVersion_CA();
        bool TaxEnabled();
        bool PlanningEnabled_US();
        bool PlanningEnabled_CA();
        bool TaxEnabled_US();
        bool UsePlanningTab();
        bool BusinessEnabled();
        bool InvestingEnabled();
        bool PropDebtEnabled();
        bool RentalEnabled();
        bool BillEnabled();
        bool IsMyPageEnabled();
        bool IsMyPagesActionsEnabled();
        bool IsMyPagesDeleteEnabled();
        bool BusinessAvailable();
        bool IsRPMAvailable();
        bool IsNUEAvailable();
        /// <summary>
        /// IsLargeFonts and IsLargeFont differ only by a trailing s, yet they are distinct members,
        /// so check which one a menu item is bound to before changing either.
        /// </summary>
        bool IsLargeFonts();
        bool IsRegularFont();
        bool IsMediumFont();
        bool IsLargeFont();
        /// <summary>
        /// Nothing here stops these three tab-display checks from being true together.
        /// </summary>
        bool IsTabsShowAll();
        bool IsTabsShowActionbar();
        bool IsTabsHideAll();
        bool IsRegisterNonPopup();
        bool IsRegisterPopup();
        bool IsToolbarShow();
        bool IsAcctbarNoMinimize();
        bool IsAcctbarShow();
        bool IsAcctbarLeft();
        bool IsSidebarDock();
        /// <summary>
        /// The UseTab members are separate from the Is...TabEnabled checks further down, and the
        /// interface links no pair, so each must be implemented on its own.
        /// </summary>
        bool UseTabHome();
        bool UseTabBills();
        bool UseTabBanking();
        bool UseTabInvesting();
        bool UseTabPropDebt();
        bool UseTabBusiness();
        bool UseTabRentalProperty();
        bool UseTabMobile();
        bool UseTabServices();
        bool UseTabAddonServices();
        bool UseTabReports();
        bool CGEstimator_CA();
        bool IsKeyMapState1();
        bool IsPropDebtKeyMapState0();
        bool IsPropDebtKeyMapState01();
        bool IsConnected();
        bool IsBillPay();
        bool IsElectronicPayEnabled();
        bool IsOnlineAcctsExits();
        bool IsBudgetViewChanged();
        bool IsMobileEnabled();
        bool IsMobileSyncDone();
        bool IsDocUploadToolNeeded();
        bool IsEnvironmentsEnabled();
        bool IsMobileRemindSyncOnExit();
        bool IsMobileBudgetsEnabled();
        bool IsDeductionFinder();
        bool IsTurboTax();
        bool PlanVersion();
        bool DetReductionVersion();
        bool IsQuickTax();
        bool IsEmergencyRecordsOrganizer();
        bool IsGarmevoHomeInventory();
        bool IsVatListEnabled();
        bool IsPasswordVaultExists();
        bool Anote_PatchAvailable();
        bool IsPrintingEnabled();
        bool ResetGuidance();
        bool IsProdRegisterd();
        bool HaveMemorizedReports();
        bool HaveMoreMemorizedReports();
        bool AnyAccountExist();
        bool IsQuickPayroll_HB();
        bool IsInvestmentIncomeReport();
        bool IsInvestmentPerformanceReport();
        /// <summary>
        /// There is one enablement query per edit command, and EnableFind and EnableFindNext follow
        /// the same pattern.
        /// </summary>
        bool CutEnabled();
        bool CopyEnabled();
        bool PasteEnabled();
        bool IsHomeTabEnabled();
        bool IsBillsTabEnabled();
        bool IsBankingTabEnabled();
        bool IsInvestingTabEnabled();
        bool IsPropertyDebtTabEnabled();
        bool IsPlanningTabEnabled();
        bool IsBusinessTabEnabled();
        bool IsRPMTabEnabled();
        bool IsMobileTabEnabled();
        bool IsServicesTabEnabled();
        bool EnableFind();
        bool EnableFindNext();
        bool IsSampleFileExists();
        bool IsRegisterOpen();
        bool IsRegisterReminderTxn();
        bool IsInvestingAcct();
        bool IsCheckingAcct();
        bool IsBillPayExists();
        bool IsUnlockDeluxe();
        bool IsUnlockPremierTools();
        bool IsUnlockBizTools();
        bool IsUnlockRPMTools();
        bool IsUnlockSkuSelector();
        bool IsUnlockCheckBook();
        bool IsUnlockCheckBookPlus();
        /// <summary>
        /// IsUnlockAny is its own member and is not derived here from the other unlock checks, so
        /// nothing in this interface makes it agree with them.
        /// </summary>
        bool IsUnlockAny();
        bool IsCreditMonitoringAlertExists();
        bool IsCreditScoreAvailable();
        /// <summary>
        /// The list getters return IList&lt;MenuItem&gt;, and whether an empty list or null means
        /// there is nothing to show is left to the implementation.
        /// </summary>
        IList<MenuItem> GetMRUList();
        IList<MenuItem> GetViewsOverview();
        IList<MenuItem> GetPrintItems();
        IList<MenuItem> GetViewsBills();
        IList<MenuItem> GetViewsBanking();
        IList<MenuItem> GetBankAccounts();
        IList<MenuItem> GetInvestingAccounts();
        IList<MenuItem> MatchPNFName(string menuItemName);
        IList<MenuItem> GetViewsProperty();
        IList<MenuItem> GetViewsPlanning();
        IList<MenuItem> GetBizAccounts();
        IList<MenuItem> GetViewsBusiness();
        IList<MenuItem> GetRentalAccounts();
        IList<MenuItem> GetViewsMobile();
        IList<MenuItem> GetViewsServices();
        IList<MenuItem> GetViewsAddon();
        IList<MenuItem> GetReportName();
        /// <summary>
        /// GetMatchPNFENV is overloaded: one form takes no argument and the other takes a
        /// menuItemName, as MatchPNFName does.
        /// </summary>
        IList<MenuItem> GetMatchPNFENV();
        IList<MenuItem> GetMatchPNFENV(string menuItemName);
        IList<MenuItem> GetUnlockPermittedCommand();
        IList<MenuItem> GetExtTxnMenus();
        IList<MenuItem> GetViewsInvesting();
        IList<MenuItem> GetViewsRPM();
        IList<MenuItem> GetTransferReminderItem();
        IList<MenuItem> GetInvoiceReminderItem();
        IList<MenuItem> GetHouseAccts();
        IList<MenuItem> GetToolbarGestureList();
    }
}
