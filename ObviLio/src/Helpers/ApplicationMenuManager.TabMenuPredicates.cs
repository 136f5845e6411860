/*
 * Decides, for each entry and separator of the application's tab menus, whether it is shown, and
 * for a few whether it is checked or clickable. Every predicate takes the MenuItemViewModel being
 * evaluated and writes IsVisible, sometimes IsChecked, onto it as a side effect. It then returns a
 * bool that is kept apart from visibility: most return true, and a few return a condition, so a
 * shown item can still be disabled. Nearly every condition starts with a null test on the shared
 * _qMenu field, whose edition, country, feature and account queries decide the rest, so those
 * items stay hidden while _qMenu is null. The three environment predicates also read marker files
 * on disk.
 */
using System;
using InsideQuicken;
using System.Windows;
using ObviLio.ViewModels;

namespace ObviLio.Helpers
{
    public partial class ApplicationMenuManager
    {
        #region CanExecute Methods

        /// <summary>
        /// Because &amp;&amp; short-circuits, PremierVersion is never called while _qMenu is null;
        /// every predicate below relies on the same leading null test to avoid throwing before
        /// _qMenu is set.
        /// </summary>
        private bool CanExecuteTaxReportScheduleDCapitalGainsNLossesMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.PremierVersion();
            return true;
        }

        /// <summary>
        /// No edition or country test applies, so this entry is visible exactly when _qMenu exists.
        /// </summary>
        private bool CanExecuteSpendingReportsItemizedTagsMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null;
            return true;
        }
        /// <summary>
        /// The investing report entries here and below mostly share InvestingEnabled, so they
        /// appear and disappear together with the investing feature.
        /// </summary>
        private bool CanExecuteInvestingReportMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.InvestingEnabled();
            return true;
        }

        private bool CanExecuteInvestingReportsCapitalGainsMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.InvestingEnabled();
            return true;
        }

        /// <summary>
        /// Gated by edition, not by InvestingEnabled, so with PremierVersion true this entry shows
        /// even when the investing feature is off.
        /// </summary>
        private bool CanExecuteInvestingReportsInvestingActivityMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.PremierVersion();
            return true;
        }

        private bool CanExecuteInvestingReportsInvestmentIncomeMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.InvestingEnabled();
            return true;
        }

        private bool CanExecuteInvestingReportsInvestmentPerformanceMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.InvestingEnabled();
            return true;
        }

        /// <summary>
        /// Uses DeluxeVersion instead of InvestingEnabled, unlike its neighbouring investing
        /// reports.
        /// </summary>
        private bool CanExecuteInvestingReportsPortfolioValueNCostBasisMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.DeluxeVersion();
            return true;
        }
        /// <summary>
        /// Uses the same BusinessEnabled test as the business menu and business information
        /// entries, so the comparison report follows the business feature.
        /// </summary>
        private bool CanExecuteComparisonReportsProfitNLossComparisonMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.BusinessEnabled();
            return true;
        }

        private bool CanExecuteBankingReportsCashFlowByTagMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null;
            return true;
        }

        private bool canExecuteRentalPropertyMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.RentalEnabled();
            return true;
        }

        /// <summary>
        /// Divider above the rental account list: a count of 0 from GetRentalAccounts hides it, so
        /// no empty divider remains. The list is fetched again on each evaluation.
        /// </summary>
        private bool CanExecuteRentalPropertyAccountsChildrenSeparator(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.GetRentalAccounts().Count > 0;
            return true;
        }

        private bool canExecuteBusinessMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.BusinessEnabled();
            return true;
        }

        private bool CanExecuteManageBusinessInformationMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.BusinessEnabled();
            return true;
        }

        /// <summary>
        /// Needs both the Canadian HAB edition and an enabled VAT list; either one false hides the
        /// entry.
        /// </summary>
        private bool CanExecuteSalesTaxCodeListMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && (_qMenu.HABVersion_CA() && _qMenu.IsVatListEnabled());
            return true;
        }

        private bool CanExecuteOnlineToolsMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.Country_US();
            return true;
        }



        private bool CanExecuteSmallBusinessGuidanceMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.Country_US();
            return true;
        }

        private bool CanExecuteEmployeePayrollManagementMenuItem(MenuItemViewModel obj)
        {
            // Depends only on IsQuickPayroll_HB, with no country or edition test.
            obj.IsVisible = _qMenu != null && _qMenu.IsQuickPayroll_HB();
            return true;
        }

        private bool CanExecutePlanningMenuItem(MenuItemViewModel obj)
        {
            // US planning gate; the Canadian counterpart is the PlanningEnabled_CA predicate
            // further down.
            obj.IsVisible = _qMenu != null && _qMenu.PlanningEnabled_US();
            return true;
        }

        private bool CanExecuteUpdatePlanningAssumptionsMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.PlanVersion();
            return true;
        }

        private bool CanExecuteProjectedBalancesMenuItemSeparator(MenuItemViewModel obj)
        {
            // Stricter than the projected balances item itself, which only excludes
            // CashManager_CA. In a non-Deluxe edition that is not CashManager_CA, the item shows
            // without this separator.
            obj.IsVisible = _qMenu != null && _qMenu.DeluxeVersion() && !_qMenu.CashManager_CA();
            return true;
        }

        private bool CanExecuteCalculatorsMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.PlanVersion();
            return true;
        }

        private bool CanExecuteTaxPlannerMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.DeluxeVersion();
            return true;
        }

        private bool CanExecuteDeductionFinderMenuItem(MenuItemViewModel obj)
        {
            // Needs both Deluxe and US, so a Canadian Deluxe edition hides it.
            obj.IsVisible = _qMenu != null && _qMenu.DeluxeVersion() && _qMenu.Country_US();
            return true;
        }

        private bool CanExecuteEstimatorMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.PremierVersion();
            return true;
        }

        private bool CanExecuteCapitalGainsEstimatorMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.DeluxeVersion();
            return true;
        }

        private bool CanExecuteOnlineTaxToolsMenuItem(MenuItemViewModel obj)
        {
            // The three online tax entries here share the same US-and-Deluxe test, which keeps the
            // group consistent; changing one without the others splits the group.
            obj.IsVisible = _qMenu != null && _qMenu.Country_US() && _qMenu.DeluxeVersion();
            return true;
        }

        private bool CanExecuteTaxCalculatorsNCommonQueriesMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.Country_US() && _qMenu.DeluxeVersion();
            return true;
        }

        private bool CanExecuteTaxFormsNPublicationsMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.Country_US() && _qMenu.DeluxeVersion();
            return true;
        }

        private bool CanExecuteTurboTaxMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.Country_US();
            return true;
        }

        private bool CanExecuteProjectedBalancesMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && !_qMenu.CashManager_CA();
            return true;
        }

        private bool CanExecuteOnCAHABMenuItem(MenuItemViewModel obj)
        {
            // Shown only in the Canadian HAB edition.
            obj.IsVisible = _qMenu != null && _qMenu.HABVersion_CA();
            return true;
        }

        private bool CanExecuteSpendingReportsMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && !_qMenu.CashManager_CA();
            return true;
        }

        private bool CanExecuteQuickTaxMenuItem(MenuItemViewModel obj)
        {
            // These two tax entries each depend on a single product query, IsQuickTax and
            // IsTurboTax respectively.
            obj.IsVisible = _qMenu != null && _qMenu.IsQuickTax();
            return true;
        }

        private bool CanLaunchTaxMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.IsTurboTax();
            return true;
        }
        private bool CanExecuteImportTTFileMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.Country_US() && _qMenu.DeluxeVersion();
            return true;
        }

        private bool CanExecuteExportTTTaxScheduleReportMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.Country_US();
            return true;
        }

        private bool CanExecuteExportTTCapitalGainsReportMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.Country_US();
            return true;
        }

        private bool CanExecutePropertyNDebtMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.PropDebtEnabled();
            return true;
        }

        private bool CanExecuteAddNewLoanMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.PropDebtEnabled();
            return true;
        }

        private bool CanExecutePropNDebtChildrenSeparator(MenuItemViewModel obj)
        {
            // Divider above the house account list; it shows only when GetHouseAccts returns at
            // least one account.
            obj.IsVisible = _qMenu != null && _qMenu.GetHouseAccts().Count > 0;
            return true;
        }

        private bool CanExecuteDebtReductionPlannerMenuItemAndHIMSeparator(MenuItemViewModel obj)
        {
            // The country decides which rule applies. In the US, debt reduction or home inventory
            // shows the separator; in Canada, debt reduction also needs the HAB edition, while
            // home inventory alone still suffices. Example: Canada, HABVersion_CA false,
            // DetReductionVersion true, home inventory false gives hidden. If neither Country_US
            // nor Country_CA is true, no branch runs and IsVisible keeps its earlier value.
            if (_qMenu != null && _qMenu.Country_US())
                obj.IsVisible = _qMenu != null && (_qMenu.DetReductionVersion() || _qMenu.IsGarmevoHomeInventory());
            else if (_qMenu != null && _qMenu.Country_CA())
                obj.IsVisible = _qMenu != null && ((_qMenu.HABVersion_CA() && _qMenu.DetReductionVersion()) || _qMenu.IsGarmevoHomeInventory());
            return true;
        }

        private bool CanExecuteDebtReductionPlannerMenuItem(MenuItemViewModel obj)
        {
            // Same country split as the separator, without the home inventory term. With home
            // inventory on and debt reduction off, the separator shows while this item hides. A
            // country that is neither US nor CA leaves IsVisible unchanged.
            if (_qMenu != null && _qMenu.Country_US())
                obj.IsVisible = _qMenu != null && _qMenu.DetReductionVersion();
            else if (_qMenu != null && _qMenu.Country_CA())
                obj.IsVisible = _qMenu != null && _qMenu.HABVersion_CA() && _qMenu.DetReductionVersion();
            return true;
        }

        private bool CanExecuteHomeInventoryManagerMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.IsGarmevoHomeInventory();
            return true;
        }

        private bool CanExecuteEmergencyRecordsOrganizerMenuItemSeparator(MenuItemViewModel obj)
        {
            // The separator and the item below use the same IsEmergencyRecordsOrganizer test, so
            // they always appear together.
            obj.IsVisible = _qMenu != null && _qMenu.IsEmergencyRecordsOrganizer();
            return true;
        }

        private bool CanExecuteEmergencyRecordsOrganizerMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.IsEmergencyRecordsOrganizer();
            return true;
        }

        private bool CanExecuteInvestingMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.InvestingEnabled();
            return true;
        }

        private bool CanExecuteInvestingAccountChildrenSeparator(MenuItemViewModel obj)
        {
            // Divider above the investing account list, hidden when GetInvestingAccounts returns
            // an empty list.
            obj.IsVisible = _qMenu != null && _qMenu.GetInvestingAccounts().Count > 0;
            return true;
        }

        private bool CanExecuteHistoricalPricesMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.DeluxeVersion();
            return true;
        }

        private bool CanExecuteUpdatePortfolioMenuItem(MenuItemViewModel obj)
        {
            // US only, and hidden whenever DeluxeGoldMasterVersion is true.
            obj.IsVisible = _qMenu != null && _qMenu.Country_US() && !_qMenu.DeluxeGoldMasterVersion();
            return true;
        }

        private bool CanExecuteBuyOrSellPreviewMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.Country_US() && _qMenu.PremierVersion();
            return true;
        }

        private bool CanExecuteInvestingCapitalGainsEstimatorMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.DeluxeVersion();
            return true;
        }

        private bool CanExecutePortfolioAnalyzerMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.Country_US() && _qMenu.DeluxeVersion();
            return true;
        }

        private bool CanExecuteRRSPSummaryMenuItemSeparator(MenuItemViewModel obj)
        {
            // Canadian Deluxe only; a US Deluxe edition hides this separator.
            obj.IsVisible = _qMenu != null && _qMenu.Country_CA() && _qMenu.DeluxeVersion();
            return true;
        }

        private bool CanExecuteInvestingReportsMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.InvestingEnabled();
            return true;
        }

        private bool CanExecuteSpendingMenuItem(MenuItemViewModel obj)
        {
            // The Spending tab item follows UseTabBanking, while its go-to entry below follows
            // BasicVersion, so each can show without the other.
            obj.IsVisible = _qMenu != null && _qMenu.UseTabBanking();
            return true;
        }

        private bool CanExecuteSpending_GoToSpendingMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.BasicVersion();
            return true;
        }

        private bool CanExecuteAccountMenuChilderSeparator(MenuItemViewModel obj)
        {
            // Divider above the bank account list; zero bank accounts hides it.
            obj.IsVisible = _qMenu != null && _qMenu.GetBankAccounts().Count > 0;
            return true;
        }

        private bool CanExecuteBillsMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.BillEnabled();
            return true;
        }


        private bool CanExecuteBills_GoToBillsMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.BillEnabled();
            return true;
        }

        private bool CanExecuteLinkToReminder(MenuItemViewModel obj)
        {
            // Needs bill presentment and the US; either one false hides the entry.
            obj.IsVisible = _qMenu != null && _qMenu.IsBillPresentmentEnabled() && _qMenu.Country_US();
            return true;
        }

        private bool CanExecuteHomeMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.IsMyPageEnabled();
            return true;
        }

        private bool CanExecuteHome_GoToHomeMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.IsMyPageEnabled();
            return true;
        }

        private bool CanExecuteHome_AddCustomViewMenuItem(MenuItemViewModel obj)
        {
            // Visibility and the returned enablement come from different queries. In the Basic
            // edition the item shows but stays disabled unless IsMyPagesActionsEnabled is true,
            // and with _qMenu null it is both hidden and disabled.
            obj.IsVisible = _qMenu != null && _qMenu.BasicVersion();
            return _qMenu != null && _qMenu.IsMyPagesActionsEnabled();
        }

        private bool CanExecuteReports_MemorizedReportsandGraphs(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.HaveMemorizedReports();
            return true;
        }

        private bool CanExecuteMoreBusinessProductsMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && (_qMenu.Country_US() && _qMenu.MiniMode());
            // Returning IsVisible ties enablement to visibility. With Country_US true and MiniMode
            // false, the item is hidden and also disabled.
            return obj.IsVisible;
        }

        private bool CanExecuteDownloadLatestVersionMenuItem(MenuItemViewModel obj)
        {
            // Shows only outside mini mode and only while Anote_PatchAvailable reports true.
            obj.IsVisible = _qMenu != null && !_qMenu.MiniMode() && _qMenu.Anote_PatchAvailable();
            return true;
        }

        private bool CanExecuteRegisterGarmevoMenuItem(MenuItemViewModel obj)
        {
            // The negation shows this entry while IsProdRegisterd is false and hides it once that
            // query turns true.
            obj.IsVisible = _qMenu != null && !_qMenu.IsProdRegisterd();
            return true;
        }

        private bool CanExecuteUnlockOnlineServicesMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.Country_US() && _qMenu.IsUnlockCheckBook();
            return true;
        }

        private bool CanExecuteWhichGarmevoIsBestForYouMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.IsUnlockSkuSelector() && !_qMenu.MiniMode();
            return true;
        }

        private bool CanExecuteAddRetirementAndOtherPlanningToolsMenuItem(MenuItemViewModel obj)
        {
            // The parenthesised OR is tested first, then every unlock and gold-master exclusion
            // must also hold. Example: Deluxe true, Premier false, Basic true gives false OR
            // false, so hidden. Basic false with all three exclusions false gives shown.
            obj.IsVisible = _qMenu != null && ((!_qMenu.DeluxeVersion() && !_qMenu.PremierVersion()) || !_qMenu.BasicVersion())
                && !_qMenu.IsUnlockCheckBook() && !_qMenu.IsUnlockCheckBookPlus() && !_qMenu.DeluxeGoldMasterVersion();
            return true;
        }

        private bool CanExecuteAddInvestingAndTaxToolsMenuItem(MenuItemViewModel obj)
        {
            // Example: US, Deluxe true, Premier true, Basic true gives (false OR false), so
            // hidden. US, Deluxe true, Premier false, with no unlock or gold-master flag, gives
            // shown.
            obj.IsVisible = _qMenu != null && _qMenu.Country_US() && ((_qMenu.DeluxeVersion() && !_qMenu.PremierVersion()) || !_qMenu.BasicVersion())
                && !_qMenu.IsUnlockCheckBook() && !_qMenu.IsUnlockCheckBookPlus() && !_qMenu.DeluxeGoldMasterVersion();
            return true;
        }

        private bool CanExecuteAddBusinessToolsMenuItem(MenuItemViewModel obj)
        {
            // Hidden once BusinessAvailable is true. Otherwise it needs a non-Basic edition, or
            // Deluxe, or Premier, and no unlock or gold-master flag. Example: Basic true, Deluxe
            // false, Premier false gives hidden.
            obj.IsVisible = _qMenu != null && !_qMenu.BusinessAvailable() && (!_qMenu.BasicVersion() || _qMenu.DeluxeVersion() || _qMenu.PremierVersion())
                && !_qMenu.IsUnlockCheckBook() && !_qMenu.IsUnlockCheckBookPlus() && !_qMenu.DeluxeGoldMasterVersion();
            return true;
        }

        private bool CanExecuteBusinessAccountChilderSeparator(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.GetBizAccounts().Count > 0;
            return true;
        }

        private bool CanExecuteAddRentalPropertyMenuItem(MenuItemViewModel obj)
        {
            // Adds a Canada exclusion to the pattern of the other add-on entries. Example:
            // IsRPMAvailable false, Basic false, with no unlock, CA or gold-master flag, gives
            // shown; any CA edition hides it.
            obj.IsVisible = _qMenu != null && !_qMenu.IsRPMAvailable() && (!_qMenu.BasicVersion() || _qMenu.BusinessVersion())
                && !_qMenu.IsUnlockCheckBook() && !_qMenu.IsUnlockCheckBookPlus() && !_qMenu.Country_CA() && !_qMenu.DeluxeGoldMasterVersion();
            return true;
        }

        private bool CanExecuteUpgradeToGarmevoHomeNBusinessMenuItem(MenuItemViewModel obj)
        {
            // Visibility and enablement use the same CashManager_CA test, so the item is never
            // shown disabled.
            obj.IsVisible = _qMenu != null && _qMenu.CashManager_CA();
            return _qMenu != null && _qMenu.CashManager_CA();
        }

        private bool CanExecuteGSTPSTReportMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.Country_CA();
            return true;
        }

        private bool canExecuteSyncWithGarmevoCloudMenuItem(MenuItemViewModel obj)
        {
            // The mobile sync entries share IsMobileEnabled; only the budget entry below uses
            // IsMobileBudgetsEnabled.
            obj.IsVisible = _qMenu != null && _qMenu.IsMobileEnabled();
            return true;
        }

        private bool canExecuteAddorRemoveAccountsToSyncMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.IsMobileEnabled();
            return true;
        }

        private bool canExecuteGarmevoCloudAlertSettingsMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.IsMobileEnabled();
            return true;
        }

        private bool canExecuteGarmevoCloudBudgetToSyncMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.IsMobileBudgetsEnabled();
            return true;
        }

        private bool canExecuteGarmevoCloudProfileMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.IsMobileEnabled();
            return true;
        }

        private bool canExecuteRemindMeToSyncToGarmevoCloudOnExitMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.IsMobileEnabled();
            // IsChecked is reread on each evaluation, so the check mark follows
            // IsMobileRemindSyncOnExit rather than the last click. A null _qMenu leaves it
            // unchecked as well as hidden.
            obj.IsChecked = _qMenu != null && _qMenu.IsMobileRemindSyncOnExit();
            return true;
        }

        private bool canExecuteUploadDocToCloudMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.IsMobileEnabled();
            // Visible as soon as mobile is enabled, but clickable only after IsMobileSyncDone and
            // IsDocUploadToolNeeded are both true as well.
            return  _qMenu != null && _qMenu.IsMobileEnabled() && _qMenu.IsMobileSyncDone() && _qMenu.IsDocUploadToolNeeded();
        }

        private bool CanExecuteEnvironmentMenu(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.IsEnvironmentsEnabled();
            // Checked unconditionally, even when the item is hidden or _qMenu is null.
            obj.IsChecked = true;
            return true;
        }

        private bool CanExecuteProdEnvironmentMenu(MenuItemViewModel obj)
        {
            // The selection rule across the three environment predicates: no marker file checks
            // Prod; QA.ini alone checks QA; STG.ini alone checks Stg. Both files check QA and Stg
            // together and uncheck Prod. While hidden, IsChecked is left at its previous value.
            obj.IsVisible = _qMenu != null && _qMenu.IsEnvironmentsEnabled();
            if (obj.IsVisible == true)
            {
                // The environment is chosen by marker files in the common application data folder
                // under a Garmevo subfolder, not by a stored setting.
                string iniPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                // Backslash-joined with a trailing separator, so a marker file name can be
                // appended directly.
                iniPath += "\\" + "Garmevo" + "\\";
                string QAini = iniPath + "QA.ini";
                string Stgini = iniPath + "STG.ini";
                // Prod is the default: any one marker file unchecks it.
                if (System.IO.File.Exists(QAini) == false && System.IO.File.Exists(Stgini) == false)
                {
                    obj.IsChecked = true;
                }
                else
                {
                    obj.IsChecked = false;
                }
            }
            return true;
        }

        private bool CanExecuteQAEnvironmentMenu(MenuItemViewModel obj)
        {
            // QA is checked exactly when QA.ini exists, whatever STG.ini holds.
            obj.IsVisible = _qMenu != null && _qMenu.IsEnvironmentsEnabled();
            if (obj.IsVisible == true)
            {
                string iniPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                iniPath += "\\" + "Garmevo" + "\\";
                string QAini = iniPath + "QA.ini";
                if (System.IO.File.Exists(QAini) == true)
                {
                    obj.IsChecked = true;
                }
                else
                {
                    obj.IsChecked = false;
                }
            }
            return true;
        }

        private bool CanExecuteStgEnvironmentMenu(MenuItemViewModel obj)
        {
            // Stg is checked exactly when STG.ini exists, whatever QA.ini holds.
            obj.IsVisible = _qMenu != null && _qMenu.IsEnvironmentsEnabled();
            if (obj.IsVisible == true)
            {
                string iniPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                iniPath += "\\" + "Garmevo" + "\\";
                string Stgini = iniPath + "STG.ini";
                if (System.IO.File.Exists(Stgini) == true)
                {
                    obj.IsChecked = true;
                }
                else
                {
                    obj.IsChecked = false;
                }
            }
            return true;
        }
        private bool CanExecutePlanningCAMenuItem(MenuItemViewModel obj)
        {
            // Canadian counterpart of the US planning gate above.
            obj.IsVisible = _qMenu != null && _qMenu.PlanningEnabled_CA();
            return true;
        }

        private bool CanExecuteManageBusinessInformationMenuItemSeparator(MenuItemViewModel obj)
        {
            // The business information and mileage tracker separators share this test: any US
            // edition, or the Canadian HAB edition.
            obj.IsVisible = _qMenu != null && (_qMenu.Country_US() || _qMenu.HABVersion_CA());
            return true;
        }

        private bool CanExecuteMiniModeMenuItemSeparator(MenuItemViewModel obj)
        {
            // CanShowStandardAndClassicMenu is evaluated first; when it is false, _qMenu is not
            // queried at all.
            obj.IsVisible = CanShowStandardAndClassicMenu && _qMenu != null && !_qMenu.MiniMode();
            return true;
        }

        private bool CanExecuteManageMileageTrackerMenuItemSeparator(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && (_qMenu.Country_US() || _qMenu.HABVersion_CA());
            return true;
        }

        private bool CanExecuteBusinessReportsMenuItemSeparator(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.Country_US();
            return true;
        }

        private bool CanExecuteGarmevoLiveCommunityMenuItemSeparator(MenuItemViewModel obj)
        {
            // Same shape as the Canada separator below, differing only in the country query.
            obj.IsVisible = CanShowStandardAndClassicMenu && _qMenu != null && _qMenu.Country_US() && !_qMenu.MiniMode();
            return true;
        }

        private bool CanExecuteCanadaMenuItemSeparator(MenuItemViewModel obj)
        {
            obj.IsVisible = CanShowStandardAndClassicMenu && _qMenu != null && _qMenu.Country_CA() && !_qMenu.MiniMode();
            return true;
        }

        private bool CanExecuteHelpPrivacyPreferencesMenuItem(MenuItemViewModel obj)
        {
            // Hidden in mini mode; the separator below is controlled separately by
            // CanShowStandardAndClassicMenu.
            obj.IsVisible = _qMenu != null && !_qMenu.MiniMode();
            return true;
        }

        private bool CanExecuteHelpPrivacyPreferencesMenuItemSeparator(MenuItemViewModel obj)
        {
            obj.IsVisible = CanShowStandardAndClassicMenu && _qMenu != null;
            // Returning IsVisible disables the separator whenever it is hidden.
            return obj.IsVisible;
        }

        private bool CanExecuteHelpLogFilesMenuItem(MenuItemViewModel obj)
        {
            // The only entry here whose visibility does not consult _qMenu, so it stays shown even
            // when _qMenu is null.
            obj.IsVisible = true;
            return true;
        }

        private bool CanExecuteRegisterGarmevoMenuItemSeparator(MenuItemViewModel obj)
        {
            // Needs IsUnlockAny and no mini mode.
            obj.IsVisible = _qMenu != null && _qMenu.IsUnlockAny() && !_qMenu.MiniMode();
            return true;
        }

        private bool CanExecuteUpgradeToGarmevoHomeNBusinessMenuItemSeparator(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.CashManager_CA();
            return true;
        }

        private bool CanExecuteStepUpdateMenuItemSeparator(MenuItemViewModel obj)
        {
            // The step update and password vault separators both follow IsConnected.
            obj.IsVisible = _qMenu != null && _qMenu.IsConnected();
            return true;
        }

        private bool CanExecutePasswordVaultMenuItemSeparator(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.IsConnected();
            return true;
        }

        private bool CanExecuteOrderChequesNSuppliesMenuItemSeparator(MenuItemViewModel obj)
        {
            // The cheque-ordering and online-tax-filing separators both follow Country_CA alone.
            obj.IsVisible = _qMenu != null && _qMenu.Country_CA();
            return true;
        }

        private bool CanExecuteFileTaxesOnlineWithTurboTaxMenuItemSeparator(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.Country_CA();
            return true;
        }

        private bool CanExecuteUsageTrackingMenuItemSeparator(MenuItemViewModel obj)
        {
            // Follows IsTrackingUsageEnabled alone.
            obj.IsVisible = _qMenu != null && _qMenu.IsTrackingUsageEnabled();
            return true;
        }

        private bool CanExecuteCustomizeHomeMenuItemSeparator(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.BasicVersion();
            return true;
        }

        private bool SpendingReportsMenuItemSeparator(MenuItemViewModel obj)
        {
            // Same pattern as the predicates above; shown only in the Canadian HAB edition.
            obj.IsVisible = _qMenu != null && _qMenu.HABVersion_CA();
            return true;
        }

        private bool CanExecuteItemizedDeductionEstimatorMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.IsDeductionFinder();
            return true;
        }

        private bool CanExecuteTaxWithHoldingEstimatorMenuItem(MenuItemViewModel obj)
        {
            // Depends on PremierUSVersion alone, not on the separate Premier and US queries used
            // elsewhere.
            obj.IsVisible = _qMenu != null && _qMenu.PremierUSVersion();
            return true;
        }

        private bool CanExecuteTransactionMenuItem(MenuItemViewModel obj)
        {
            // The item and its separator below share this test, so they appear together: a
            // register must be open and the current transaction must not be a reminder.
            obj.IsVisible = _qMenu != null && _qMenu.IsRegisterOpen()&& !_qMenu.IsRegisterReminderTxn();
            return true;
        }

        private bool CanExecuteTransactionMenuItemSeparator(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.IsRegisterOpen()&& !_qMenu.IsRegisterReminderTxn();
            return true;
        }

        private bool CanExecuteMobileNAlertsMenuItem(MenuItemViewModel obj)
        {
            // The mobile, tips and add-on tab items each follow their own UseTab query.
            obj.IsVisible = _qMenu != null && _qMenu.UseTabMobile();
            return true;
        }

        private bool CanExecuteTipsNTutorialsMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.UseTabServices();
            return true;
        }

        private bool CanExecuteAddonServicesMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.UseTabAddonServices();
            return true;
        }

        private bool CanExecutePrintSetupCommand(MenuItemViewModel obj)
        {
            // Visibility and enablement both depend on not being in mini mode, so the item is
            // never shown disabled.
            obj.IsVisible = _qMenu != null && !_qMenu.MiniMode();
            return _qMenu != null && !_qMenu.MiniMode();
        }
        #endregion

    }
}
