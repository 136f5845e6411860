using System;
using System.Collections.Generic;
using System.Windows;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Garmevo.Capabilities.App;

namespace Intuit.Dalvevik.Quicken.Capabilities.App
{
	/// <summary>
	/// Calls into the host application for window handling, bill reminders and payments, bill
	/// dashboard view state, datasets, mobile sync and subscription prompts. Reminder and
	/// transaction ids appear as both UInt32 and UInt64, so match the width each member declares.
	/// </summary>
	public interface IQWAppManager
	{
		/// Dim out the main window of Quicken
		void DimWindow(bool disableWindow);

		/// Change the dimmed window to be owned by given window 
		void SetManagedChildWindow(IntPtr window);

		/// <summary>
		/// Start wizard to add bill
		/// </summary>
		void StartAddAccountFlowForBillPay();

		/// <summary>
		/// Check if Quicken, Canada version
		/// </summary>
		/// <returns>True - If it Canada</returns>
		bool IsCanadaVersion();

		/// <summary>
		/// Store the Biller Information to Biller Cache
		/// </summary>
		uint StoreBillersInformation(string billPayInfo);

		/// <summary>
		/// Give QW a message that can be place in the connection log
		/// </summary>
		/// <param name="message">The message string</param>
		/// <param name="severity">The severity of the message: info, warning, or error</param>
		/// <param name="area">Used to create filter groups in the connection log</param>
		void AddConnLogMsg(string message, short severity, string area);

		/// <summary>
		/// Asks Quicken to do help
		/// </summary>
		/// <param name="window">The source window for the command.</param>
		/// <param name="helpId">The help id to do help on</param>
		void DoQuickenHelp(IntPtr window, int helpId);

        /// <summary>
        /// Asks Quicken to do menu options
        /// </summary>
        /// <param name="window">The source window for the command.</param>
        /// <param name="menuId">The menu id to do menu options</param>
        void DoQuickenMenu(IntPtr window, int menuId);
		/// <summary>
		/// Asks Quicken to Do an OSU on the given Account
		/// </summary>
		void DoAccountOsu(UInt64 accountQid);

		/// <summary>
		/// Store the Reminder Information to Reminder Cache
		/// </summary>
		void StoreReminderInformation(string reminderInfo);

		/// <summary>
		/// Deletes the biller given the biller id
		/// </summary>
		/// <returns>Error Code</returns>
		int DeleteBiller(string billerId);

		/// <summary>
		/// Deletes the biller given the biller qid
		/// </summary>
		/// <returns>Error Code</returns>
		int DeleteBiller(UInt64 billerQid);

		/// <summary>
		/// Asks Quicken to Update the bills tab
		/// </summary>
		void RefreshBillers();

		/// <summary>
		/// Creates a transaction from passed in reminder qid
		/// </summary>
		/// <param name="reminderQid">Q id for the reminder. The transaction will be created for the reminder.</param>
		/// <returns>Error Code</returns>
		int EnterTransaction(UInt64 reminderQid, bool showPayWindow = false);

		/// <summary>
		/// Opens the Pay Bills dialog.
		/// </summary>
		void EnterBillpayment(string payeeName);

		/// <summary>
		/// Skip the transaction from passed in reminder qid
		/// </summary>
		/// <param name="reminderQid">Q id for the reminder. The transaction will be skped for the reminder.</param>
		void SkipTransaction(UInt64 reminderQid, bool isOnlineBill, bool bSkipAllOverDue);

		/// <summary>
		/// Mark as paid from passed in reminder qid
		/// </summary>
		/// <param name="reminderQid">Q id for the reminder. The transaction will be marked as paid for the reminder</param>
		void MarkAsPaidTransaction(UInt64 reminderQid, bool showDailog, bool bMarkAllOverDue);

		/// <summary>
		/// Activates Bill Payment
		/// </summary>
		void ActivateBillPresentment();

		/// <summary>
		/// Set if the presentment update is available. A refresh would change the status
		/// </summary>
		/// <param name="bStatus">False - presentment is not available</param>
		void SetBillUpdateAvailableStatus(bool bStatus);

		/// <summary>
		/// Activates Bill Payment
		/// </summary>
		void RedrawBillTabAfterBPActivation();

		/// <summary>
		/// Move the given biller to bills reminder as payee.
		/// </summary>
		/// <param name="reminderQid">Reminder Q Id</param>
		/// <returns>reminderQid of the new reminder, zero if no change is done</returns>
		UInt64 UnlinkBillerFromReminder(UInt64 reminderQid);

		/// <summary>
		/// Sets the time that a presentmenr update was called
		/// </summary>
		void SetPresentmentRefreshTime();

		/// <summary>
		/// Launch dialog to show reminder history
		/// </summary>
		void ShowReminderHistory(UInt32 reminderQid);

		/// <summary>
		/// Copys QwReminderInfo (provided when reminder was stored) associated with the missing_b additional 
		/// amount onto the register transaction created when this additional amount
		/// was used.
		/// </summary>
		void ReverseAdditionalAmountUsage(UInt32 reminderQid);

		/// <summary>
		/// Remove the reminder record from the quicken file.
		/// </summary>
		/// <param name="reminderQid">Reminder Q Id</param>
		/// <param name="bSilentDelete">To suppress user prompt to link/delete</param>
		void UnlinkAndDeleteReminder(UInt64 reminderQid, bool bSilentDelete);

		/// <summary>
		/// Launch edit txn dialog for the reminder
		/// </summary>
		/// <param name="reminderQid">The bill reminder qid</param>
		/// <param name="bAllInstances">Set true if editing all the sub txns</param>
		void EditReminder(UInt64 reminderQid, bool bAllInstances);

		/// <summary>
		/// Gets a JSON formatted list of transactions for the specified reminder
		/// </summary>
		/// <param name="days">Number of days up to which past transactions are retrieved</param>
		/// <param name="reminderQid">The qid of the reminder</param>
		/// <returns>JSON formatted list records</returns>
		String GetBillHistory(int days, UInt64 reminderQid);

		/// <summary>
		/// Gets a JSON formatted list of transactions for the specified reminder.  These are the transactions that 
		/// are actually yet to be made, not the ones that will be made in the future
		/// </summary>
		/// <param name="reminderQid">The qid of the reminder</param>
		/// <returns>JSON formatted list records</returns>
		String GetBillReminderHistory(UInt64 reminderQid);

		/// <summary>
		/// Gets a JSON formatted list of skipped transactions for the specified reminder
		/// </summary>
		/// <param name="reminderQid">The qid of the reminder</param>
		/// <returns>JSON formatted list records</returns>
		String GetSkippedTransactions(UInt64 reminderQid);

		/// <summary>
		/// Gets the Payee Name from Reminder Q Id
		/// </summary>
		/// <param name="reminderQid">Reminder Q Id</param>
		/// <returns>Payee Name associated with the Reminder</returns>
		string GetPayeeNameFromReminderQID(UInt64 reminderQid);

		/// <summary>
		/// Setups up Stage 2 of bill pay
		/// </summary>
		/// <param name="reminderQid">Reminder Q Id to pull data about transaction</param>
		/// <returns></returns>
		bool InjectTrasaction(UInt32 reminderQid);

		/// <summary>
		/// Returns the number of items in the tray icon's context menu
		/// </summary>
		/// <returns></returns>
		int GetNumberOfTrayIcon();

		/// <summary>
		/// Launch the BillSuggestion dialog window from bill pay dashboard.
		/// </summary>
		/// <returns>false if dialog is not launched.</returns>
		bool LaunchBillSuggestionDailog();

		/// <summary>
		/// Returns the Account Group by Index at stage 1.
		/// </summary>
		/// <returns></returns>
		int GetBillsDashboardAccountGroupbyIndex();

		/// <summary>
		/// Sets the Account Group by Index at stage 1.
		/// </summary>
		/// <param name="groupbyIndex">The Account Group by Index at Stage 1.</param>
		void SetBillsDashboardAccountGroupbyIndex(int groupbyIndex);

		/// <summary>
		/// Returns the Bpay View by Index at stage 1.
		/// </summary>
		/// <returns></returns>
		int GetBillsDashboardSelectedStackIndex();

		/// <summary>
		/// Sets the Selected Stack Index at stage 1.
		/// </summary>
		/// <param name="iStackIndex">The Stack Index at Stage 1.</param>
		void SetBillsDashboardSelectedStackIndex(int iStackIndex);

		/// <summary>
		/// Returns the Account Group by Index at stage 3.
		/// </summary>
		/// <returns></returns>
		int GetBillsDashboardSubGroupbyIndex();

		/// <summary>
		/// Sets the Account Group by Index at stage 3.
		/// </summary>
		/// <param name="subGroupbyIndex">The Account Group by Index at Stage 3.</param>
		void SetBillsDashboardSubGroupbyIndex(int subGroupbyIndex);

		/// <summary>
		/// Returns the Bill Type Index at stage 2.
		/// </summary>
		/// <returns></returns>
		int GetBpsDashBoardBillTypeState();

		/// <summary>
		/// Sets the Bill Type Index at stage 2.
		/// </summary>
		/// <param name="iBillTypeState">The Bill Type Index at Stage 2.</param>
		void SetBpsDashBoardBillTypeState(int iBillTypeState);

		/// <summary>
		/// Returns the ViewAs Index at stage 2.
		/// </summary>
		/// <returns></returns>
		int GetBpsDashBoardViewAsState();

		/// <summary>
		/// Sets the ViewAs Index at stage 2.
		/// </summary>
		/// <param name="iViewAsState">The ViewAs Index at Stage 2.</param>
		void SetBpsDashBoardViewAsState(int iViewAsState);

		/// <summary>
		/// Returns the Bills Due Within Index at stage 2.
		/// </summary>
		/// <returns></returns>
		int GetBpsDashBoardDueWithinState();

		/// <summary>
		/// Sets the Bills Due Within Index at stage 2.
		/// </summary>
		/// <param name="iBillwithInState">The Bills Due Within Index at Stage 2.</param>
		void SetBpsDashBoardDueWithinState(int iBillwithInState);

		/// <summary>
		/// Returns the Stack Due Within Index at stage 2.
		/// </summary>
		/// <returns></returns>
		int GetBpsDashBoardStackDueWithinState();

		/// <summary>
		/// Sets the Stack Due Within Index at stage 2.
		/// </summary>
		/// <param name="iStackBillDuewithInState">The Stack Due Within Index at Stage 2.</param>
		void SetBpsDashBoardStackDueWithinState(int iStackBillDuewithInState);

		/// <summary>
		/// Returns the Account Index based on selected stack at stage 3.
		/// </summary>
		/// <returns></returns>
		int GetBpsDashboardStackSelectedAccountIndex();

		/// <summary>
		/// Sets the Account Index based on selected stack at stage 3..
		/// </summary>
		/// <param name="iStackSelectedAccountIndex">The Stack Selected Account Index at Stage 3.</param>
		void SetBpsDashboardStackSelectedAccountIndex(int iStackSelectedAccountIndex);

		/// <summary>
		/// Navigate to Register view corresponding to transaction
		/// </summary>
		/// <param name="txnQid"></param>
		void GoToRegisterTransaction(UInt32 txnQid);

		/// <summary>
		/// Takes an account handle and a transaction index, where GoToRegisterTransaction takes a
		/// single transaction qid.
		/// </summary>
		void GoToRegisterTxn(UInt32 hAccount, UInt32 TxIndex);

        /// <summary>
        /// Returns the Recent Payment Index at stage 2.
        /// </summary>
        /// <returns></returns>
		int GetBpsDashBoardRecentPaymentState();

		/// <summary>
		/// Sets the Recent Payment Index at stage 2.
		/// </summary>		
		void SetBpsDashBoardRecentPaymentState(int iRecentPaymentState);

        /// <summary>
        /// Returns the IsShow Included Paid CheckBoxEnabled Index at stage 2.
        /// </summary>
        /// <returns></returns>
		int GetShowIncludePaidCheckboxEnabledState();

		/// <summary>
		/// Sets the IsShow Included Paid CheckBoxEnabled Index at stage 2.
		/// </summary>		
		void SetShowIncludePaidCheckboxEnabledState(int iIncludePaidState);

        /// <summary>
        /// Returns the Combine BillsWith IncomeTransfer View State Index at stage 2.
        /// </summary>
        /// <returns></returns>
		int GetCombineBillsWithIncomeTransferViewState();

		/// <summary>
		/// Sets the Combine BillsWith IncomeTransfer View State Index at stage 2.
		/// </summary>		
		void SetCombineBillsWithIncomeTransferViewState(int iCombineBillsWithIncomeTransferViewState);

		/// <summary>
		/// The int is the memo display state read back by GetShowBillsMemoOnDashboard.
		/// </summary>
		void SetShowBillsMemoOnDashboard(int iCombineBillsWithIncomeTransferViewState);

		int GetShowBillsMemoOnDashboard();

		/// <summary>
		/// Read side of SetShowLatestOnlineBillsOnly.
		/// </summary>
		int GetShowLatestOnlineBillsOnly();

		void SetShowLatestOnlineBillsOnly(int iShowRecentOnlineBillsOnly);

		/// <summary>
		/// Launches the Add Bill Reminder Account Wizard
		/// </summary>
		/// <returns></returns>
		long LaunchAddBillWizard();

		void ToolbarSearchCommand(string searchText);

		bool IsFeatureEnabled(string featureName);

		void HandleMenuItem(int menuId);

		void PnmUserCreated();

		/// <summary>
		/// isReset and the provider user id are passed together; the uint result is returned to the
		/// caller.
		/// </summary>
		uint StoreBillerSyncInformation(bool isReset, string strProviderUserId);

		/// <summary>
		/// Launchs the Add Business Account wizard
		/// </summary>
		/// <returns>True if Add Business should successfully launched</returns>
		bool AddBusiness();

		void HideBizGetStartedWindow();

		bool OnEntitlementModified();

        /// <summary>
        /// Takes the same ulong dataset id used by DeleteDataset.
        /// </summary>
        void UpdateDatasetInfo(ulong datasetId, string profileName);
        /// <summary>
        /// Get all the datasets in CSV (Comma Separated Values) format string 
        /// </summary>
        /// <returns>returns a string with all the dataset info in a CSV format</returns>
        string GetDatasetsForManagement();
        void DeleteDataset(ulong datasetId);

		/// <summary>
		/// Defaults show an OK button with the Asterisk image. The int result carries the user's
		/// choice back to the caller.
		/// </summary>
		int MSGMessageBoxEx(IntPtr window, string szMessage, MessageBoxButton nButtonStyle = MessageBoxButton.OK,
			MessageBoxImage nImageStyle = MessageBoxImage.Asterisk);

		void StartAddAccountFlow(string strFlow);

		/// <summary>
		/// All three are ref, so callers must pass assigned strings, and their values may be
		/// replaced.
		/// </summary>
		void GetCloudSyncInfo(ref string cloudAccountId, ref string cloudAccountName, ref string syncTime);
		
		void SyncMobileAccount();
		
		void ShowMobileAndWebDashBoard();
		
		void ShowMobileFirstUseMsg();
		
		void GoForMobileSyncNow();
		
		/// <summary>
		/// Sync Now from a feature screen; every caller's button passes (false, true): not a background sync, started by the user.
		/// </summary>
		void GoForMobileSyncNow(bool bBackground, bool bUserInitiated);
		
		bool HandleForwardBackward(bool bForward);
		
		bool IsDataSetValid();
		
		bool IsAnyBusinessTransactionExist();
		
		void ShowBrowser(String url);
		
		bool IsIAMUserMigrated();
		
		void SetIAMUserMigrated(bool bMigrated);

		/// <summary>
		/// Returns a document count, while lTotalSize receives a size through ref.
		/// </summary>
		UInt32 GetNoOfDocuments(int filterType, int noOfMonth, ref UInt64 lTotalSize);

		bool MigratDocumentToCloud();

		String GetAccountSyncInfo();

		String GetSubscrUserName();

		void GetDatasetRenameDialog();

		void GetMobilePreferenceWindow();

		void GetMobileAlertSettings();

		void StartSyncTSAExit();

		void StartBackgroundSync();
		
		void StartDocMigrationCloudsync();

		void ShowNaitiveMessageBox(String msg);

		void SetMcpMessages(String strMessage, String strHook);

		void SetFeaturesFunctionality(String strMenuName, bool bGlobalSearch);

		void ShowSubscrExpiredMessage();

		void OpenHelp(int helpId);

		SubscriptionInfoArgs GetSubscriptionInfo();

		void CollectLogs();

		void SanitizeDatafile();

		/// <summary>
		/// The handle is the native owner window and selectedDate seeds the new transaction.
		/// </summary>
		void PopupNewExpenseTransaction(IntPtr handle, DateTime selectedDate);

		void PopupNewIncomeTransaction(IntPtr handle, DateTime selectedDate);

		void DeleteRegisterTransaction(Int64 RegTxnID);

		/// <summary>
		/// stoType defaults to -1 when the caller does not choose a type.
		/// </summary>
		void PopupNewReminderDialog(DateTime selectedDate, int stoType = -1);

		String GetNetBalanceAmount(DateTime selectedDate, Boolean IsCombinedView);

		void LaunchFullCalendar();

		String GetEmailConstuctionInfo();

		void StoreEmailConstuctionInfo(String contentToStore);

		/// <summary>
		/// bIsSilent is passed with the check, so a caller can ask that it run without user
		/// interaction.
		/// </summary>
		Boolean CheckForCanMakeQCSCalls(Boolean bIsSilent);

		void ShowBrowserDlg(String url);

		void ToggleToolbarTabs(Boolean bToogleToolbar, Boolean bToggleTabs);

		/// <summary>
		/// checkUserMismatch is passed along with the request; the UInt32 result goes back to the
		/// caller.
		/// </summary>
		UInt32 ShowMismatchDlg(bool checkUserMismatch);

		/// <summary>
		/// getLastMismatchStatus lets the caller ask for the last stored status.
		/// </summary>
		bool IsUserMismatch(bool getLastMismatchStatus);
		
		Boolean IsRegistrationInProgress();
		
		String UserMismatchQDFFileID();
		
		bool IsChangeOwnerInProgress();
		
		void ReloadToolbar(bool subscriptionAlertPresent);

		void SetRegistrationWindowHandle(IntPtr window);

		/// <summary>
		/// Single-call form of the query and save pair below.
		/// </summary>
		int DoBatchBillPresentmentUpdateIfConfigured(UInt32 ReminderQID);
		/// <summary>
		/// sResponse is ref and receives the query result, which the save call then takes as input.
		/// </summary>
		int DoBatchBillPresentmentUpdate_Query_IfConfigured(ref string sResponse);
		/// <summary>
		/// Takes the sResponse produced by the query call, plus the reminder it applies to.
		/// </summary>
		int DoBatchBillPresentmentUpdate_Save_IfConfigured(string sResponse, UInt32 ReminderQID);
		bool IsBillerDirectFeatureEnabled();
		bool IsRPSFeatureEnabled();
		/// <summary>
		/// The account handle is UInt16 here and comes before the reminder id.
		/// </summary>
		bool IsReminderRPSEnabled(UInt16 hAccount, UInt32 ReminderQID);
		bool IsRPSActiveInAnyAccount();
		int GetCountPendingRPSAccounts();
		/// <summary>
		/// The argument order is the reverse of IsReminderRPSEnabled: reminder id first, then
		/// account handle.
		/// </summary>
		bool MakeRPSPayment(UInt32 reminderQID, UInt16 hAccount);
		bool IsQuickenBillPayAcctExists();
		bool IsWebDirectAcctExists();
		void ManagePaymentMethods(IntPtr window);
		void MakeBillerDirectPayment(IntPtr window, UInt32 reminderQid);
		bool CancelBillerDirectPayment(UInt32 reminderQid);
		void ShowPayStatusFromReminderQID(UInt32 reminderQid, bool bRPS);
		/// <summary>
		/// Identifies the payment by account handle and transaction index instead of by reminder
		/// id.
		/// </summary>
		void ShowPayStatus(UInt32 hacctTx, Int32 txIndex);
		void UpdateReminderQID(UInt32 ExistingQid, UInt32 newQid);
		void SetLastPaymentStatus(UInt32 ReminderQid);
		/// <summary>
		/// IsRPS is passed because RPS and other payments are handled separately.
		/// </summary>
		Int32 GetLastPaymentStatus(UInt32 ReminderQid, bool IsRPS);
		bool IsWebDirectPaymentProcessing(UInt32 ReminderQID);
		void CleanupWebDirectPaymentsAfterOnlineBillDeletion(UInt32 ReminderQID);
		void SetBillPayDashboardMessageNotificationStatus(UInt32 Qid, bool showStatus);
		void SetLastPaymentMethod(UInt32 Qid, int lastPaymentMethod);
		/// <summary>
		/// date and amount come back as strings through ref, so callers must pass assigned strings.
		/// </summary>
		void GetLastPaymentDateAmount(UInt32 Qid, ref string date, ref string amount);
		bool AddEditRPSPayee(UInt32 reminderQID, bool IsEdit);
		bool DeleteRPSPayee(UInt32 reminderQID);
		bool IsNakedRPSPayee(UInt32 reminderQID);
		bool ConvertRPSPayeeToFromReminder(UInt32 reminderQID);
		/// <summary>
		/// Takes an Int32 despite the b prefix, matching GetBillPayAlertPreference.
		/// </summary>
		void SetBillPayAlertPreference(Int32 bShow);
		Int32 GetBillPayAlertPreference();
		void ValidateOnlineBills();
		void SignalExternalCommandLineArgs(string arguments);
		string GetUserProfileZipCode(bool bForceCheck);
		void SetBillPayData();
		bool ResetBillHistory();
		void GetMcpMessageData(string messages);
		void SetSideBarWidth(bool minimize);
		bool StartAddOnlineBillFlow();	
		bool StartCategorizingTxns();
		
		/// <summary>
		/// Opens categorization from a dashboard card: categoryQid "-1" means no single category; bCategoryFilter is
		/// set when a chart slice or legend entry picked the category; bIncome when the clicked transaction is income;
		/// accountFilterType and tileQid pass the card's account filter and the card itself.
		/// </summary>
		void StartCategorizingTxns(string categoryQid, int tileFilter, bool bCategoryFilter = false, bool bIncome = false, int accountFilterType = 0, ushort tileQid = 0);
		bool StartAddBudgetFlow();
		bool StartAddInvAccountFlow();
		bool StartTaxPlannerFlow();
		void HideLaunchPad(bool bHide);
		void SetFeatureSetupCompleted(int featureType, bool completed);
		String GetLaunchPadData();
		bool IsFirstDatasetByUser();
		void SetQcsForTransactionDownload(bool bUseQcs);        
        string AutoEnterToolTip(uint reminderQID);

		// The members below are the ones the feature screens call: payee list, merchant orders,
		// messages, online backup, add account, dashboard, reports and host flags.

		/// <summary>
		/// Runs a payee list action on one payee (its qid), or sets a column or auto-delete value.
		/// </summary>
		void PerformMemPayeeAction(MemPayeeAction action, uint value);

		/// <summary>
		/// Runs a payee list action on the payee groups given as JSON.
		/// </summary>
		void PerformMemPayeesAction(MemPayeeAction action, string payeeGroupsJson);

		int PerformMerchantOrderAction(MerchantOrderAction action, string json);
		string GetMerchantSettings();
		void SaveMerchantSettings(string settingsJson);
		bool IsROCEnabled();
		bool IsROCScrapeStale(int days);
		void SetROCExtensionConnected(bool isConnected);
		void UpdateROCLastSyncTime();
		void DismissROCNotification();

		/// <summary>
		/// Opens a host feature; false when the host could not open it.
		/// </summary>
		bool InvokeFeature(Features feature);

		/// <summary>
		/// Runs an attachment command on a transaction; fileName carries the file in, and the
		/// host's answer (such as the attachment list) out.
		/// </summary>
		int HandleCommand(int command, ref string fileName, ulong transactionQid, ushort accountHandle);

		void DisplayMessage(string hook, string ruleId);
		void DismissMessage(string hook, string type, string ruleId);
		void ClearHookFromOfflineMessages(string hook, string type, string ruleId);
		string GetMCPOfflineMessages();
		bool IsMCPOfflineMessagePresent(string hook, string type);
		void GetAlertAndMessagesWindow();
		void SetAppWideBanner(bool show);
		void ReloadAppWideBanner(bool show);
		void ReloadFIRegisterBanner(ulong accountHandle);

		void InitializeBackupService();
		void BackupSettings();
		void BackupNow();
		void CreateAnOnlineBackup();
		void EnableOnlineBackup();
		void CancelOnlineBackup();
		void DismissOnlineBackup();
		void TryAgainOnlineBackup();
		void LearnMoreOnlineBackup();
		void ViewRestoreBackups();
		void HideOnlineBackupStatusIcon();
		void EnableDisasterAuthService();

		void AddFI(int bid, string institutionName, bool invokeFromBackCommand, bool isAdvancedOptionVisible, bool isInvestingAccount, bool isBillPay, bool isLoanFlow, bool isFromAdvancedOptions = false);
		void AddFI(int bid, string cpInstitutionId, ulong institutionId, Aggregator aggregator, bool invokeFromBackCommand, string institutionName, bool isAdvancedOptionVisible, bool isBillPay, bool isInvestingInstitution, bool isReauthorize, bool isLoanFlow, bool isBidMigration, bool isActivation);
		void AddAccountFlow(int accountType, bool invokeFromBackCommand, bool isLoanFlow, int bid);
		bool IsNewLoanAccountScreentoShow(int bid);
		void ProcessDiscoveredAccounts(ulong institutionId, ulong institutionLoginId, int aggregator, string institutionName, string accountsJson, string errorMessage, bool isInReauthorizeFlow, bool isInBidMigrationFlow, bool isInActivationFlow);
		void UpdateCredentials(ulong institutionLoginId, string userName, string password);
		void StartReauthorize(uint accountHandle, uint newBid);
		void StartMigrateToFDP();
		void TurnOnNormalizeOnlineBalance(uint accountHandle, bool turnOn);
		void PerformFamilyEnterpriseAction(FamilyEnterpriseManagementUserAction action, string data);

		bool IsCustomAccountSelected(string tileQid, ushort accountHandle);
		void StoreTileOrder(string tileOrderJson);
		void SaveAccountOrder(string accountsJson);
		void ExecuteHomeTabOptions(int option);
		void OnDashboardTileTitleClick(uint tileQid, uint reportType);
		void OpenPayeeReport(uint tileQid, string payee, int tileFilter);
		void OpenRegister(uint transactionQid, ushort accountHandle);
		void OpenSecuirtiyDetails(int securityIndex);
		void UpdateQuotes();
		void LocationAndAllocationDriftAlerts(bool alertsOn);
		void LocationAnalysisCompleted();
		bool CanStartFromZero();
		void SetStartFromZero(bool startFromZero);
		int GetExapndLauchPadQBMFeaturePreference();

		string GetReportAndGraphData(bool savedReports);
		bool NewReportFolder(int folderIndex, bool rename);
		void UpdateColumnCustomizationsInReport(string reportJson);
		void ShowReportsInfoDialog();
		bool DeleteSavedReport(int folderIndex, int reportIndex);
		bool EditSavedReport(int folderIndex, int reportIndex);
		bool MoveSavedReport(int folderIndex, int reportIndex);
		bool DeleteReportFolder(int folderIndex);
		void ShowReportFromCenter(int reportId, int menuId, int folderIndex, int reportIndex, string dateTypeJson);
		void ShowGraphFromCenter(int reportId, int menuId, int folderIndex, int reportIndex, string dateTypeJson);
		void CustomizeReportFromCenter(int reportId, int menuId, int folderIndex, int reportIndex, string dateTypeJson);
		string GetReportCenterEntryData(int reportId, int menuId, int folderIndex, int reportIndex);
		void SaveReportCenterExpandedData(string expandedReportsJson);
		void UpdateReportVisualSettings(int fontSizeGroup, int rowSpacing, bool alternateRowColor, bool collapseGraph, bool showPreferences, bool hideCents);
		bool GetTXFIsOnlinePaymentEnabledAccount();

		void ResizeParentWindow(string title, int width, int height);
		void SetModalLoop(bool inModalLoop);
		int GetFlags(FlagId flag);
		void SetFlags(FlagId flag, int value);
		int ImportWebConnectFile(string filePath, string accountName);
		void InsertToSyncLog(string url, string cause, string request, string response);
		bool IgnoreModifiedDateForInvTxn();
		void HandleSignInUserChange(string userName);
		int LaunchSecuritySetupWithUserMismatch();
		bool IsQBPDiscontinued();
		void OpenMyAccountPage();
		void OpenReleaseNotes();
		void CloseWhatsNewWindow();

		// E-mail templates (NotificationManager): opens the host's template manager; true when the templates changed.
		bool ManageEmailTemplates(IntPtr window);
    }

    public static class QWAppManagerExtensions
    {
        /// <summary>
        /// The name callers of the other family use for DoQuickenHelp.
        /// </summary>
        public static void DoGarmevoHelp(this IQWAppManager appManager, IntPtr window, int helpId)
        {
            appManager.DoQuickenHelp(window, helpId);
        }

        /// <summary>
        /// The name callers of the other family use for DoQuickenMenu.
        /// </summary>
        public static void DoGarmevoMenu(this IQWAppManager appManager, IntPtr window, int menuId)
        {
            appManager.DoQuickenMenu(window, menuId);
        }
    }
}
