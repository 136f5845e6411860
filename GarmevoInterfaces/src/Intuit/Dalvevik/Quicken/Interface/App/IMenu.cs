/*
 * Declares the host-state queries behind menus: a long run of bool checks on edition, country,
 * enabled features, display layout, tab use, accounts, clipboard and unlock tiers, followed by
 * getters returning IList<MenuItem> for menu sections such as recent files, views, account lists
 * and reports.
 */
using System.Collections.Generic;

namespace Intuit.Dalvevik.Quicken.Interface.App
{
    /// <summary>
    /// Every member except MatchPNFName and the string overload of GetMatchPNFENV takes no
    /// arguments.
    /// </summary>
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
        /// Country checks are separate members, so the interface does not make them mutually
        /// exclusive; callers testing for one country must query it directly.
        /// </summary>
        bool Country_US();
        bool Country_CA();        
        bool Country_UK();
        bool Country_CF();
        /// <summary>
        /// Edition checks; suffixed US and CA variants sit beside unsuffixed ones, so an
        /// implementation answers both the general and the country-specific question.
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
        /// IsLargeFonts and IsLargeFont are distinct members with near-identical names; an
        /// implementation must supply each, and callers must call the one they mean by its exact
        /// name.
        /// </summary>
        bool IsLargeFonts();
        bool IsRegularFont();
        bool IsMediumFont();
        bool IsLargeFont();
        bool IsTabsShowAll();
        bool IsTabsShowActionbar();
        bool IsTabsHideAll();
        bool IsRegisterNonPopup();
        bool IsRegisterPopup();
        bool IsToolbarShow();
        bool IsAcctbarNoMinimize();

        /// <summary>
        /// Returns true of accountbar is visible
        /// </summary>
        bool IsAcctbarShow();
        bool IsAcctbarLeft();
        bool IsSidebarDock();
        /// <summary>
        /// The UseTab queries form a set separate from the Is...TabEnabled queries further down;
        /// the interface does not tie their answers together.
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
         
        /// <summary>
        /// Key map state queries; the numeric suffixes are part of the names as they stand and
        /// carry no meaning defined here.
        /// </summary>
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
        bool IsQuickenHomeInventory();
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
        /// Enable states for cut, copy and paste.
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

        /// <summary>
        /// Unlock queries per tier; IsUnlockAny is its own member, so nothing here makes it equal
        /// to the others combined.
        /// </summary>
        bool IsUnlockDeluxe();
        bool IsUnlockPremierTools();
        bool IsUnlockBizTools();
        bool IsUnlockRPMTools();
        bool IsUnlockSkuSelector();
        bool IsUnlockCheckBook();
        bool IsUnlockCheckBookPlus();
        bool IsUnlockAny();
        bool IsCreditMonitoringAlertExists();
        bool IsCreditScoreAvailable();
        /// <summary>
        /// Each member from here returns a list of menu items; as a reference type the result may
        /// be null, and the interface does not say whether no items means null or an empty list.
        /// </summary>
        IList<MenuItem> GetMRUList();
        IList<MenuItem> GetViewsOverview();
        IList<MenuItem> GetPrintItems();
        IList<MenuItem> GetViewsBills();
        IList<MenuItem> GetViewsBanking();
        IList<MenuItem> GetBankAccounts();
        IList<MenuItem> GetInvestingAccounts();
        /// <summary>
        /// One of two lookups taking a menu item name; the other is the string overload of
        /// GetMatchPNFENV.
        /// </summary>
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
        IList<MenuItem> GetMatchPNFENV();
        /// <summary>
        /// Overloads the parameterless GetMatchPNFENV with a name argument; an implementation
        /// supplies both.
        /// </summary>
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
