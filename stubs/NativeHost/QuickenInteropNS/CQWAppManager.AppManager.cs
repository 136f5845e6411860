// Stands in for the native host program: the members of its application manager (CQWAppManager)
// that 011's QWAppManagerWrapper forwards to (one per IQWAppManager member), and the frame the
// host creates under the main window, with its first menu. Requests are recorded and answered
// with plain defaults (false, 0, empty); a Get* value is what the matching Set* stored; nothing is
// unlocked, paid or signed in unless a caller or a test sets it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;
using InsideQuicken;
using NativeHost;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Garmevo.Capabilities.App;

namespace QuickenInteropNS
{
    public partial class CQWAppManager
    {
        /// <summary>
        /// The host's frame window, created as a plain child of the main window (the native
        /// program's frame is not here), with the bridge's panels in it (none in the starts that
        /// keep the main window hidden). The handle is zero where no window can be made.
        /// </summary>
        public IntPtr CreateQuickenFrame(IntPtr parent, string arguments, int startupType)
        {
            Record(nameof(CreateQuickenFrame), parent, arguments, startupType);
            // Its first menu comes from its message loop, after the window's Loaded handlers.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(new QMenu().RaiseMenuChange));
            const int WS_CHILD = 0x40000000, WS_VISIBLE = 0x10000000, WS_CLIPCHILDREN = 0x02000000;
            try
            {
                return CreateBridgePanels(CreateWindowEx(0, "STATIC", string.Empty, WS_CHILD | WS_VISIBLE | WS_CLIPCHILDREN,
                    0, 0, 0, 0, parent, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero), arguments);
            }
            catch (DllNotFoundException)
            {
                return IntPtr.Zero;
            }
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr CreateWindowEx(int exStyle, string className, string windowName, int style,
            int x, int y, int width, int height, IntPtr parent, IntPtr menu, IntPtr instance, IntPtr param);

        public void StartAddAccountFlowForBillPay() { Record(nameof(StartAddAccountFlowForBillPay)); }
        public bool IsCanadaVersion() { return Query(nameof(IsCanadaVersion)); }
        public uint StoreBillersInformation(string billPayInfo) { Record(nameof(StoreBillersInformation), billPayInfo); return default(uint); }
        public void AddConnLogMsg(string message, short severity, string area) { Record(nameof(AddConnLogMsg), message, severity, area); }
        public void DoQuickenMenu(IntPtr window, int menuId) { Record(nameof(DoQuickenMenu), window, menuId); }
        public void DoAccountOsu(UInt64 accountQid) { Record(nameof(DoAccountOsu), accountQid); }
        public void StoreReminderInformation(string reminderInfo) { Record(nameof(StoreReminderInformation), reminderInfo); }
        public int DeleteBiller(string billerId) { Record(nameof(DeleteBiller), billerId); return default(int); }
        public int DeleteBiller(UInt64 billerQid) { Record(nameof(DeleteBiller), billerQid); return default(int); }
        public void RefreshBillers() { Record(nameof(RefreshBillers)); }
        public int EnterTransaction(UInt64 reminderQid, bool showPayWindow = false) { Record(nameof(EnterTransaction), reminderQid, showPayWindow); return default(int); }
        public void EnterBillpayment(string payeeName) { Record(nameof(EnterBillpayment), payeeName); }
        public void SkipTransaction(UInt64 reminderQid, bool isOnlineBill, bool bSkipAllOverDue) { Record(nameof(SkipTransaction), reminderQid, isOnlineBill, bSkipAllOverDue); }
        public void MarkAsPaidTransaction(UInt64 reminderQid, bool showDailog, bool bMarkAllOverDue) { Record(nameof(MarkAsPaidTransaction), reminderQid, showDailog, bMarkAllOverDue); }
        public void ActivateBillPresentment() { Record(nameof(ActivateBillPresentment)); }
        public void SetBillUpdateAvailableStatus(bool bStatus) { Record(nameof(SetBillUpdateAvailableStatus), bStatus); }
        public void RedrawBillTabAfterBPActivation() { Record(nameof(RedrawBillTabAfterBPActivation)); }
        public UInt64 UnlinkBillerFromReminder(UInt64 reminderQid) { Record(nameof(UnlinkBillerFromReminder), reminderQid); return default(UInt64); }
        public void SetPresentmentRefreshTime() { Record(nameof(SetPresentmentRefreshTime)); }
        public void ShowReminderHistory(UInt32 reminderQid) { Record(nameof(ShowReminderHistory), reminderQid); }
        public void ReverseAdditionalAmountUsage(UInt32 reminderQid) { Record(nameof(ReverseAdditionalAmountUsage), reminderQid); }
        public void UnlinkAndDeleteReminder(UInt64 reminderQid, bool bSilentDelete) { Record(nameof(UnlinkAndDeleteReminder), reminderQid, bSilentDelete); }
        public void EditReminder(UInt64 reminderQid, bool bAllInstances) { Record(nameof(EditReminder), reminderQid, bAllInstances); }
        public String GetBillHistory(int days, UInt64 reminderQid) { Record(nameof(GetBillHistory), days, reminderQid); return string.Empty; }
        public String GetBillReminderHistory(UInt64 reminderQid) { Record(nameof(GetBillReminderHistory), reminderQid); return string.Empty; }
        public String GetSkippedTransactions(UInt64 reminderQid) { Record(nameof(GetSkippedTransactions), reminderQid); return string.Empty; }
        public string GetPayeeNameFromReminderQID(UInt64 reminderQid) { Record(nameof(GetPayeeNameFromReminderQID), reminderQid); return string.Empty; }
        public bool InjectTrasaction(UInt32 reminderQid) { Record(nameof(InjectTrasaction), reminderQid); return default(bool); }
        public int GetNumberOfTrayIcon() { Record(nameof(GetNumberOfTrayIcon)); return default(int); }
        public bool LaunchBillSuggestionDailog() { return Query(nameof(LaunchBillSuggestionDailog)); }
        public int GetBillsDashboardAccountGroupbyIndex() { return Value<int>(nameof(GetBillsDashboardAccountGroupbyIndex)); }
        public void SetBillsDashboardAccountGroupbyIndex(int groupbyIndex) { Set(nameof(GetBillsDashboardAccountGroupbyIndex), groupbyIndex); }
        public int GetBillsDashboardSelectedStackIndex() { return Value<int>(nameof(GetBillsDashboardSelectedStackIndex)); }
        public void SetBillsDashboardSelectedStackIndex(int iStackIndex) { Set(nameof(GetBillsDashboardSelectedStackIndex), iStackIndex); }
        public int GetBillsDashboardSubGroupbyIndex() { return Value<int>(nameof(GetBillsDashboardSubGroupbyIndex)); }
        public void SetBillsDashboardSubGroupbyIndex(int subGroupbyIndex) { Set(nameof(GetBillsDashboardSubGroupbyIndex), subGroupbyIndex); }
        public int GetBpsDashBoardBillTypeState() { return Value<int>(nameof(GetBpsDashBoardBillTypeState)); }
        public void SetBpsDashBoardBillTypeState(int iBillTypeState) { Set(nameof(GetBpsDashBoardBillTypeState), iBillTypeState); }
        public int GetBpsDashBoardViewAsState() { return Value<int>(nameof(GetBpsDashBoardViewAsState)); }
        public void SetBpsDashBoardViewAsState(int iViewAsState) { Set(nameof(GetBpsDashBoardViewAsState), iViewAsState); }
        public int GetBpsDashBoardDueWithinState() { return Value<int>(nameof(GetBpsDashBoardDueWithinState)); }
        public void SetBpsDashBoardDueWithinState(int iBillwithInState) { Set(nameof(GetBpsDashBoardDueWithinState), iBillwithInState); }
        public int GetBpsDashBoardStackDueWithinState() { return Value<int>(nameof(GetBpsDashBoardStackDueWithinState)); }
        public void SetBpsDashBoardStackDueWithinState(int iStackBillDuewithInState) { Set(nameof(GetBpsDashBoardStackDueWithinState), iStackBillDuewithInState); }
        public int GetBpsDashboardStackSelectedAccountIndex() { return Value<int>(nameof(GetBpsDashboardStackSelectedAccountIndex)); }
        public void SetBpsDashboardStackSelectedAccountIndex(int iStackSelectedAccountIndex) { Set(nameof(GetBpsDashboardStackSelectedAccountIndex), iStackSelectedAccountIndex); }
        public void GoToRegisterTransaction(UInt32 txnQid) { Record(nameof(GoToRegisterTransaction), txnQid); }
        public void GoToRegisterTxn(UInt32 hAccount, UInt32 TxIndex) { Record(nameof(GoToRegisterTxn), hAccount, TxIndex); }
        public int GetBpsDashBoardRecentPaymentState() { return Value<int>(nameof(GetBpsDashBoardRecentPaymentState)); }
        public void SetBpsDashBoardRecentPaymentState(int iRecentPaymentState) { Set(nameof(GetBpsDashBoardRecentPaymentState), iRecentPaymentState); }
        public int GetShowIncludePaidCheckboxEnabledState() { return Value<int>(nameof(GetShowIncludePaidCheckboxEnabledState)); }
        public void SetShowIncludePaidCheckboxEnabledState(int iIncludePaidState) { Set(nameof(GetShowIncludePaidCheckboxEnabledState), iIncludePaidState); }
        public int GetCombineBillsWithIncomeTransferViewState() { return Value<int>(nameof(GetCombineBillsWithIncomeTransferViewState)); }
        public void SetCombineBillsWithIncomeTransferViewState(int iCombineBillsWithIncomeTransferViewState) { Set(nameof(GetCombineBillsWithIncomeTransferViewState), iCombineBillsWithIncomeTransferViewState); }
        public void SetShowBillsMemoOnDashboard(int iCombineBillsWithIncomeTransferViewState) { Set(nameof(GetShowBillsMemoOnDashboard), iCombineBillsWithIncomeTransferViewState); }
        public int GetShowBillsMemoOnDashboard() { return Value<int>(nameof(GetShowBillsMemoOnDashboard)); }
        public int GetShowLatestOnlineBillsOnly() { return Value<int>(nameof(GetShowLatestOnlineBillsOnly)); }
        public void SetShowLatestOnlineBillsOnly(int iShowRecentOnlineBillsOnly) { Set(nameof(GetShowLatestOnlineBillsOnly), iShowRecentOnlineBillsOnly); }
        public long LaunchAddBillWizard() { Record(nameof(LaunchAddBillWizard)); return default(long); }
        public void ToolbarSearchCommand(string searchText) { Record(nameof(ToolbarSearchCommand), searchText); }
        public bool IsFeatureEnabled(string featureName) { Record(nameof(IsFeatureEnabled), featureName); return default(bool); }
        public void HandleMenuItem(int menuId) { Record(nameof(HandleMenuItem), menuId); }
        public void PnmUserCreated() { Record(nameof(PnmUserCreated)); }
        public uint StoreBillerSyncInformation(bool isReset, string strProviderUserId) { Record(nameof(StoreBillerSyncInformation), isReset, strProviderUserId); return default(uint); }
        public bool AddBusiness() { return Query(nameof(AddBusiness)); }
        public void HideBizGetStartedWindow() { Record(nameof(HideBizGetStartedWindow)); }
        public bool OnEntitlementModified() { return Query(nameof(OnEntitlementModified)); }
        public void UpdateDatasetInfo(ulong datasetId, string profileName) { Record(nameof(UpdateDatasetInfo), datasetId, profileName); }
        public string GetDatasetsForManagement() { Record(nameof(GetDatasetsForManagement)); return string.Empty; }
        public void DeleteDataset(ulong datasetId) { Record(nameof(DeleteDataset), datasetId); }
        public int MSGMessageBoxEx(IntPtr window, string szMessage, MessageBoxButton nButtonStyle = MessageBoxButton.OK, MessageBoxImage nImageStyle = MessageBoxImage.Asterisk) { Record(nameof(MSGMessageBoxEx), window, szMessage, nButtonStyle, nImageStyle); return default(int); }
        public void StartAddAccountFlow(string strFlow) { Record(nameof(StartAddAccountFlow), strFlow); }
        public void GetCloudSyncInfo(ref string cloudAccountId, ref string cloudAccountName, ref string syncTime) { Record(nameof(GetCloudSyncInfo), cloudAccountId, cloudAccountName, syncTime); }
        public void SyncMobileAccount() { Record(nameof(SyncMobileAccount)); }
        public void ShowMobileAndWebDashBoard() { Record(nameof(ShowMobileAndWebDashBoard)); }
        public void ShowMobileFirstUseMsg() { Record(nameof(ShowMobileFirstUseMsg)); }
        public void GoForMobileSyncNow() { Record(nameof(GoForMobileSyncNow)); }
        public void GoForMobileSyncNow(bool bBackground, bool bUserInitiated) { Record(nameof(GoForMobileSyncNow), bBackground, bUserInitiated); }
        public bool IsDataSetValid() { return Query(nameof(IsDataSetValid)); }
        public bool IsAnyBusinessTransactionExist() { return Query(nameof(IsAnyBusinessTransactionExist)); }
        public void ShowBrowser(String url) { Record(nameof(ShowBrowser), url); }
        public bool IsIAMUserMigrated() { return Query(nameof(IsIAMUserMigrated)); }
        public UInt32 GetNoOfDocuments(int filterType, int noOfMonth, ref UInt64 lTotalSize) { Record(nameof(GetNoOfDocuments), filterType, noOfMonth, lTotalSize); return default(UInt32); }
        public bool MigratDocumentToCloud() { return Query(nameof(MigratDocumentToCloud)); }
        public String GetAccountSyncInfo() { Record(nameof(GetAccountSyncInfo)); return string.Empty; }
        public String GetSubscrUserName() { Record(nameof(GetSubscrUserName)); return string.Empty; }
        public void GetDatasetRenameDialog() { Record(nameof(GetDatasetRenameDialog)); }
        public void GetMobilePreferenceWindow() { Record(nameof(GetMobilePreferenceWindow)); }
        public void GetMobileAlertSettings() { Record(nameof(GetMobileAlertSettings)); }
        public void StartDocMigrationCloudsync() { Record(nameof(StartDocMigrationCloudsync)); }
        public void ShowNaitiveMessageBox(String msg) { Record(nameof(ShowNaitiveMessageBox), msg); }
        public void SetMcpMessages(String strMessage, String strHook) { Record(nameof(SetMcpMessages), strMessage, strHook); }
        public void SetFeaturesFunctionality(String strMenuName, bool bGlobalSearch) { Record(nameof(SetFeaturesFunctionality), strMenuName, bGlobalSearch); }
        public void ShowSubscrExpiredMessage() { Record(nameof(ShowSubscrExpiredMessage)); }
        public void OpenHelp(int helpId) { Record(nameof(OpenHelp), helpId); }
        public SubscriptionInfoArgs GetSubscriptionInfo() { Record(nameof(GetSubscriptionInfo)); return new SubscriptionInfoArgs(); }
        /// <summary>
        /// Puts the host's log (the calls it recorded, as conn.log) in %AppData%\Quicken\Log\Feedback,
        /// where the Feedback dialog and the log uploader take the collected logs from.
        /// </summary>
        public void CollectLogs()
        {
            Record(nameof(CollectLogs));
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Quicken", "Log", "Feedback");
            Directory.CreateDirectory(folder);
            File.WriteAllLines(Path.Combine(folder, "conn.log"), NativeHostState.Log());
        }

        public void SanitizeDatafile() { Record(nameof(SanitizeDatafile)); }
        public void PopupNewExpenseTransaction(IntPtr handle, DateTime selectedDate) { Record(nameof(PopupNewExpenseTransaction), handle, selectedDate); }
        public void PopupNewIncomeTransaction(IntPtr handle, DateTime selectedDate) { Record(nameof(PopupNewIncomeTransaction), handle, selectedDate); }
        public void DeleteRegisterTransaction(Int64 RegTxnID) { Record(nameof(DeleteRegisterTransaction), RegTxnID); }
        public void PopupNewReminderDialog(DateTime selectedDate, int stoType = -1) { Record(nameof(PopupNewReminderDialog), selectedDate, stoType); }
        public String GetNetBalanceAmount(DateTime selectedDate, Boolean IsCombinedView) { Record(nameof(GetNetBalanceAmount), selectedDate, IsCombinedView); return string.Empty; }
        public void LaunchFullCalendar() { Record(nameof(LaunchFullCalendar)); }
        public String GetEmailConstuctionInfo() { Record(nameof(GetEmailConstuctionInfo)); return string.Empty; }
        public void StoreEmailConstuctionInfo(String contentToStore) { Record(nameof(StoreEmailConstuctionInfo), contentToStore); }
        public Boolean CheckForCanMakeQCSCalls(Boolean bIsSilent) { Record(nameof(CheckForCanMakeQCSCalls), bIsSilent); return default(Boolean); }
        public void ShowBrowserDlg(String url) { Record(nameof(ShowBrowserDlg), url); }
        public void ToggleToolbarTabs(Boolean bToogleToolbar, Boolean bToggleTabs) { Record(nameof(ToggleToolbarTabs), bToogleToolbar, bToggleTabs); }
        public UInt32 ShowMismatchDlg(bool checkUserMismatch) { Record(nameof(ShowMismatchDlg), checkUserMismatch); return default(UInt32); }
        public bool IsUserMismatch(bool getLastMismatchStatus) { Record(nameof(IsUserMismatch), getLastMismatchStatus); return default(bool); }
        public Boolean IsRegistrationInProgress() { return Query(nameof(IsRegistrationInProgress)); }
        public String UserMismatchQDFFileID() { Record(nameof(UserMismatchQDFFileID)); return string.Empty; }
        public bool IsChangeOwnerInProgress() { return Query(nameof(IsChangeOwnerInProgress)); }
        public void ReloadToolbar(bool subscriptionAlertPresent) { Record(nameof(ReloadToolbar), subscriptionAlertPresent); }
        public void SetRegistrationWindowHandle(IntPtr window) { Record(nameof(SetRegistrationWindowHandle), window); }
        public int DoBatchBillPresentmentUpdateIfConfigured(UInt32 ReminderQID) { Record(nameof(DoBatchBillPresentmentUpdateIfConfigured), ReminderQID); return default(int); }
        public int DoBatchBillPresentmentUpdate_Query_IfConfigured(ref string sResponse) { Record(nameof(DoBatchBillPresentmentUpdate_Query_IfConfigured), sResponse); return default(int); }
        public int DoBatchBillPresentmentUpdate_Save_IfConfigured(string sResponse, UInt32 ReminderQID) { Record(nameof(DoBatchBillPresentmentUpdate_Save_IfConfigured), sResponse, ReminderQID); return default(int); }
        public bool IsBillerDirectFeatureEnabled() { return Query(nameof(IsBillerDirectFeatureEnabled)); }
        public bool IsRPSFeatureEnabled() { return Query(nameof(IsRPSFeatureEnabled)); }
        public bool IsReminderRPSEnabled(UInt16 hAccount, UInt32 ReminderQID) { Record(nameof(IsReminderRPSEnabled), hAccount, ReminderQID); return default(bool); }
        public bool IsRPSActiveInAnyAccount() { return Query(nameof(IsRPSActiveInAnyAccount)); }
        public int GetCountPendingRPSAccounts() { Record(nameof(GetCountPendingRPSAccounts)); return default(int); }
        public bool MakeRPSPayment(UInt32 reminderQID, UInt16 hAccount) { Record(nameof(MakeRPSPayment), reminderQID, hAccount); return default(bool); }
        public bool IsQuickenBillPayAcctExists() { return Query(nameof(IsQuickenBillPayAcctExists)); }
        public bool IsWebDirectAcctExists() { return Query(nameof(IsWebDirectAcctExists)); }
        public void ManagePaymentMethods(IntPtr window) { Record(nameof(ManagePaymentMethods), window); }
        public void MakeBillerDirectPayment(IntPtr window, UInt32 reminderQid) { Record(nameof(MakeBillerDirectPayment), window, reminderQid); }
        public bool CancelBillerDirectPayment(UInt32 reminderQid) { Record(nameof(CancelBillerDirectPayment), reminderQid); return default(bool); }
        public void ShowPayStatusFromReminderQID(UInt32 reminderQid, bool bRPS) { Record(nameof(ShowPayStatusFromReminderQID), reminderQid, bRPS); }
        public void ShowPayStatus(UInt32 hacctTx, Int32 txIndex) { Record(nameof(ShowPayStatus), hacctTx, txIndex); }
        public void UpdateReminderQID(UInt32 ExistingQid, UInt32 newQid) { Record(nameof(UpdateReminderQID), ExistingQid, newQid); }
        public void SetLastPaymentStatus(UInt32 ReminderQid) { Record(nameof(SetLastPaymentStatus), ReminderQid); }
        public Int32 GetLastPaymentStatus(UInt32 ReminderQid, bool IsRPS) { Record(nameof(GetLastPaymentStatus), ReminderQid, IsRPS); return default(Int32); }
        public bool IsWebDirectPaymentProcessing(UInt32 ReminderQID) { Record(nameof(IsWebDirectPaymentProcessing), ReminderQID); return default(bool); }
        public void CleanupWebDirectPaymentsAfterOnlineBillDeletion(UInt32 ReminderQID) { Record(nameof(CleanupWebDirectPaymentsAfterOnlineBillDeletion), ReminderQID); }
        public void SetBillPayDashboardMessageNotificationStatus(UInt32 Qid, bool showStatus) { Record(nameof(SetBillPayDashboardMessageNotificationStatus), Qid, showStatus); }
        public void SetLastPaymentMethod(UInt32 Qid, int lastPaymentMethod) { Record(nameof(SetLastPaymentMethod), Qid, lastPaymentMethod); }
        public void GetLastPaymentDateAmount(UInt32 Qid, ref string date, ref string amount) { Record(nameof(GetLastPaymentDateAmount), Qid, date, amount); }
        public bool AddEditRPSPayee(UInt32 reminderQID, bool IsEdit) { Record(nameof(AddEditRPSPayee), reminderQID, IsEdit); return default(bool); }
        public bool DeleteRPSPayee(UInt32 reminderQID) { Record(nameof(DeleteRPSPayee), reminderQID); return default(bool); }
        public bool IsNakedRPSPayee(UInt32 reminderQID) { Record(nameof(IsNakedRPSPayee), reminderQID); return default(bool); }
        public bool ConvertRPSPayeeToFromReminder(UInt32 reminderQID) { Record(nameof(ConvertRPSPayeeToFromReminder), reminderQID); return default(bool); }
        public void SetBillPayAlertPreference(Int32 bShow) { Set(nameof(GetBillPayAlertPreference), bShow); }
        public Int32 GetBillPayAlertPreference() { return Value<Int32>(nameof(GetBillPayAlertPreference)); }
        public void ValidateOnlineBills() { Record(nameof(ValidateOnlineBills)); }
        public void SignalExternalCommandLineArgs(string arguments) { Record(nameof(SignalExternalCommandLineArgs), arguments); }
        public string GetUserProfileZipCode(bool bForceCheck) { Record(nameof(GetUserProfileZipCode), bForceCheck); return string.Empty; }
        public void SetBillPayData() { Record(nameof(SetBillPayData)); }
        public bool ResetBillHistory() { return Query(nameof(ResetBillHistory)); }
        public void GetMcpMessageData(string messages) { Record(nameof(GetMcpMessageData), messages); }
        public void SetSideBarWidth(bool minimize) { Record(nameof(SetSideBarWidth), minimize); }
        public bool StartAddOnlineBillFlow() { return Query(nameof(StartAddOnlineBillFlow)); }
        public bool StartCategorizingTxns() { return Query(nameof(StartCategorizingTxns)); }
        public void StartCategorizingTxns(string categoryQid, int tileFilter, bool bCategoryFilter = false, bool bIncome = false, int accountFilterType = 0, ushort tileQid = 0) { Record(nameof(StartCategorizingTxns), categoryQid, tileFilter, bCategoryFilter, bIncome, accountFilterType, tileQid); }
        public bool StartAddBudgetFlow() { return Query(nameof(StartAddBudgetFlow)); }
        public bool StartAddInvAccountFlow() { return Query(nameof(StartAddInvAccountFlow)); }
        public bool StartTaxPlannerFlow() { return Query(nameof(StartTaxPlannerFlow)); }
        public void HideLaunchPad(bool bHide) { Record(nameof(HideLaunchPad), bHide); }
        public void SetFeatureSetupCompleted(int featureType, bool completed) { Record(nameof(SetFeatureSetupCompleted), featureType, completed); }
        public String GetLaunchPadData() { Record(nameof(GetLaunchPadData)); return string.Empty; }
        public void SetQcsForTransactionDownload(bool bUseQcs) { Record(nameof(SetQcsForTransactionDownload), bUseQcs); }
        public string AutoEnterToolTip(uint reminderQID) { Record(nameof(AutoEnterToolTip), reminderQID); return string.Empty; }
        public void PerformMemPayeeAction(MemPayeeAction action, uint value) { Record(nameof(PerformMemPayeeAction), action, value); }
        public void PerformMemPayeesAction(MemPayeeAction action, string payeeGroupsJson) { Record(nameof(PerformMemPayeesAction), action, payeeGroupsJson); }
        public int PerformMerchantOrderAction(MerchantOrderAction action, string json) { Record(nameof(PerformMerchantOrderAction), action, json); return default(int); }
        public string GetMerchantSettings() { Record(nameof(GetMerchantSettings)); return string.Empty; }
        public void SaveMerchantSettings(string settingsJson) { Record(nameof(SaveMerchantSettings), settingsJson); }
        public bool IsROCEnabled() { return Query(nameof(IsROCEnabled)); }
        public bool IsROCScrapeStale(int days) { Record(nameof(IsROCScrapeStale), days); return default(bool); }
        public void SetROCExtensionConnected(bool isConnected) { Record(nameof(SetROCExtensionConnected), isConnected); }
        public void UpdateROCLastSyncTime() { Record(nameof(UpdateROCLastSyncTime)); }
        public void DismissROCNotification() { Record(nameof(DismissROCNotification)); }
        public bool InvokeFeature(Features feature) { Record(nameof(InvokeFeature), feature); return default(bool); }
        public int HandleCommand(int command, ref string fileName, ulong transactionQid, ushort accountHandle) { Record(nameof(HandleCommand), command, fileName, transactionQid, accountHandle); return default(int); }
        public void DisplayMessage(string hook, string ruleId) { Record(nameof(DisplayMessage), hook, ruleId); }
        public void DismissMessage(string hook, string type, string ruleId) { Record(nameof(DismissMessage), hook, type, ruleId); }
        public void ClearHookFromOfflineMessages(string hook, string type, string ruleId) { Record(nameof(ClearHookFromOfflineMessages), hook, type, ruleId); }
        public string GetMCPOfflineMessages() { Record(nameof(GetMCPOfflineMessages)); return string.Empty; }
        public bool IsMCPOfflineMessagePresent(string hook, string type) { Record(nameof(IsMCPOfflineMessagePresent), hook, type); return default(bool); }
        public void GetAlertAndMessagesWindow() { Record(nameof(GetAlertAndMessagesWindow)); }
        public void SetAppWideBanner(bool show) { Record(nameof(SetAppWideBanner), show); }
        public void ReloadAppWideBanner(bool show) { Record(nameof(ReloadAppWideBanner), show); }
        public void ReloadFIRegisterBanner(ulong accountHandle) { Record(nameof(ReloadFIRegisterBanner), accountHandle); }
        public void InitializeBackupService() { Record(nameof(InitializeBackupService)); }
        public void BackupSettings() { Record(nameof(BackupSettings)); }
        public void BackupNow() { Record(nameof(BackupNow)); }
        public void CreateAnOnlineBackup() { Record(nameof(CreateAnOnlineBackup)); }
        public void EnableOnlineBackup() { Record(nameof(EnableOnlineBackup)); }
        public void CancelOnlineBackup() { Record(nameof(CancelOnlineBackup)); }
        public void DismissOnlineBackup() { Record(nameof(DismissOnlineBackup)); }
        public void TryAgainOnlineBackup() { Record(nameof(TryAgainOnlineBackup)); }
        public void LearnMoreOnlineBackup() { Record(nameof(LearnMoreOnlineBackup)); }
        public void ViewRestoreBackups() { Record(nameof(ViewRestoreBackups)); }
        public void HideOnlineBackupStatusIcon() { Record(nameof(HideOnlineBackupStatusIcon)); }
        public void EnableDisasterAuthService() { Record(nameof(EnableDisasterAuthService)); }
        public void AddFI(int bid, string institutionName, bool invokeFromBackCommand, bool isAdvancedOptionVisible, bool isInvestingAccount, bool isBillPay, bool isLoanFlow, bool isFromAdvancedOptions = false) { Record(nameof(AddFI), bid, institutionName, invokeFromBackCommand, isAdvancedOptionVisible, isInvestingAccount, isBillPay, isLoanFlow, isFromAdvancedOptions); }
        public void AddFI(int bid, string cpInstitutionId, ulong institutionId, Aggregator aggregator, bool invokeFromBackCommand, string institutionName, bool isAdvancedOptionVisible, bool isBillPay, bool isInvestingInstitution, bool isReauthorize, bool isLoanFlow, bool isBidMigration, bool isActivation) { Record(nameof(AddFI), bid, cpInstitutionId, institutionId, aggregator, invokeFromBackCommand, institutionName, isAdvancedOptionVisible, isBillPay, isInvestingInstitution, isReauthorize, isLoanFlow, isBidMigration, isActivation); }
        public void AddAccountFlow(int accountType, bool invokeFromBackCommand, bool isLoanFlow, int bid) { Record(nameof(AddAccountFlow), accountType, invokeFromBackCommand, isLoanFlow, bid); }
        public bool IsNewLoanAccountScreentoShow(int bid) { Record(nameof(IsNewLoanAccountScreentoShow), bid); return default(bool); }
        public void ProcessDiscoveredAccounts(ulong institutionId, ulong institutionLoginId, int aggregator, string institutionName, string accountsJson, string errorMessage, bool isInReauthorizeFlow, bool isInBidMigrationFlow, bool isInActivationFlow) { Record(nameof(ProcessDiscoveredAccounts), institutionId, institutionLoginId, aggregator, institutionName, accountsJson, errorMessage, isInReauthorizeFlow, isInBidMigrationFlow, isInActivationFlow); }
        public void UpdateCredentials(ulong institutionLoginId, string userName, string password) { Record(nameof(UpdateCredentials), institutionLoginId, userName, password); }
        public void StartReauthorize(uint accountHandle, uint newBid) { Record(nameof(StartReauthorize), accountHandle, newBid); }
        public void StartMigrateToFDP() { Record(nameof(StartMigrateToFDP)); }
        public void TurnOnNormalizeOnlineBalance(uint accountHandle, bool turnOn) { Record(nameof(TurnOnNormalizeOnlineBalance), accountHandle, turnOn); }
        public void PerformFamilyEnterpriseAction(FamilyEnterpriseManagementUserAction action, string data) { Record(nameof(PerformFamilyEnterpriseAction), action, data); }
        public bool IsCustomAccountSelected(string tileQid, ushort accountHandle) { Record(nameof(IsCustomAccountSelected), tileQid, accountHandle); return default(bool); }
        public void StoreTileOrder(string tileOrderJson) { Record(nameof(StoreTileOrder), tileOrderJson); }
        public void SaveAccountOrder(string accountsJson) { Record(nameof(SaveAccountOrder), accountsJson); }
        public void ExecuteHomeTabOptions(int option) { Record(nameof(ExecuteHomeTabOptions), option); }
        public void OnDashboardTileTitleClick(uint tileQid, uint reportType) { Record(nameof(OnDashboardTileTitleClick), tileQid, reportType); }
        public void OpenPayeeReport(uint tileQid, string payee, int tileFilter) { Record(nameof(OpenPayeeReport), tileQid, payee, tileFilter); }
        public void OpenRegister(uint transactionQid, ushort accountHandle) { Record(nameof(OpenRegister), transactionQid, accountHandle); }
        public void OpenSecuirtiyDetails(int securityIndex) { Record(nameof(OpenSecuirtiyDetails), securityIndex); }
        public void UpdateQuotes() { Record(nameof(UpdateQuotes)); }
        public void LocationAndAllocationDriftAlerts(bool alertsOn) { Record(nameof(LocationAndAllocationDriftAlerts), alertsOn); }
        public void LocationAnalysisCompleted() { Record(nameof(LocationAnalysisCompleted)); }
        public bool CanStartFromZero() { return Query(nameof(CanStartFromZero)); }
        public void SetStartFromZero(bool startFromZero) { Record(nameof(SetStartFromZero), startFromZero); }
        public int GetExapndLauchPadQBMFeaturePreference() { Record(nameof(GetExapndLauchPadQBMFeaturePreference)); return default(int); }
        public string GetReportAndGraphData(bool savedReports) { Record(nameof(GetReportAndGraphData), savedReports); return string.Empty; }
        public bool NewReportFolder(int folderIndex, bool rename) { Record(nameof(NewReportFolder), folderIndex, rename); return default(bool); }
        public void UpdateColumnCustomizationsInReport(string reportJson) { Record(nameof(UpdateColumnCustomizationsInReport), reportJson); }
        public void ShowReportsInfoDialog() { Record(nameof(ShowReportsInfoDialog)); }
        public bool DeleteSavedReport(int folderIndex, int reportIndex) { Record(nameof(DeleteSavedReport), folderIndex, reportIndex); return default(bool); }
        public bool EditSavedReport(int folderIndex, int reportIndex) { Record(nameof(EditSavedReport), folderIndex, reportIndex); return default(bool); }
        public bool MoveSavedReport(int folderIndex, int reportIndex) { Record(nameof(MoveSavedReport), folderIndex, reportIndex); return default(bool); }
        public bool DeleteReportFolder(int folderIndex) { Record(nameof(DeleteReportFolder), folderIndex); return default(bool); }
        public void ShowReportFromCenter(int reportId, int menuId, int folderIndex, int reportIndex, string dateTypeJson) { Record(nameof(ShowReportFromCenter), reportId, menuId, folderIndex, reportIndex, dateTypeJson); }
        public void ShowGraphFromCenter(int reportId, int menuId, int folderIndex, int reportIndex, string dateTypeJson) { Record(nameof(ShowGraphFromCenter), reportId, menuId, folderIndex, reportIndex, dateTypeJson); }
        public void CustomizeReportFromCenter(int reportId, int menuId, int folderIndex, int reportIndex, string dateTypeJson) { Record(nameof(CustomizeReportFromCenter), reportId, menuId, folderIndex, reportIndex, dateTypeJson); }
        public string GetReportCenterEntryData(int reportId, int menuId, int folderIndex, int reportIndex) { Record(nameof(GetReportCenterEntryData), reportId, menuId, folderIndex, reportIndex); return string.Empty; }
        public void SaveReportCenterExpandedData(string expandedReportsJson) { Record(nameof(SaveReportCenterExpandedData), expandedReportsJson); }
        public void UpdateReportVisualSettings(int fontSizeGroup, int rowSpacing, bool alternateRowColor, bool collapseGraph, bool showPreferences, bool hideCents) { Record(nameof(UpdateReportVisualSettings), fontSizeGroup, rowSpacing, alternateRowColor, collapseGraph, showPreferences, hideCents); }
        public bool GetTXFIsOnlinePaymentEnabledAccount() { return Query(nameof(GetTXFIsOnlinePaymentEnabledAccount)); }
        public void ResizeParentWindow(string title, int width, int height) { Record(nameof(ResizeParentWindow), title, width, height); }
        public int GetFlags(FlagId flag) { Record(nameof(GetFlags), flag); return default(int); }
        public void SetFlags(FlagId flag, int value) { Record(nameof(SetFlags), flag, value); }
        public int ImportWebConnectFile(string filePath, string accountName) { Record(nameof(ImportWebConnectFile), filePath, accountName); return default(int); }
        public void InsertToSyncLog(string url, string cause, string request, string response) { Record(nameof(InsertToSyncLog), url, cause, request, response); }
        public bool IgnoreModifiedDateForInvTxn() { return Query(nameof(IgnoreModifiedDateForInvTxn)); }
        public void HandleSignInUserChange(string userName) { Record(nameof(HandleSignInUserChange), userName); }
        public int LaunchSecuritySetupWithUserMismatch() { Record(nameof(LaunchSecuritySetupWithUserMismatch)); return default(int); }
        public bool IsQBPDiscontinued() { return Query(nameof(IsQBPDiscontinued)); }
        public void OpenMyAccountPage() { Record(nameof(OpenMyAccountPage)); }
        public void OpenReleaseNotes() { Record(nameof(OpenReleaseNotes)); }
        public void CloseWhatsNewWindow() { Record(nameof(CloseWhatsNewWindow)); }

        // E-mail templates (NotificationManager)
        public bool ManageEmailTemplates(IntPtr window) { Record(nameof(ManageEmailTemplates), window); return Query(nameof(ManageEmailTemplates)); }
    }
}
