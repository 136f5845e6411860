// Stands in for the native host program: its application manager (CQWAppManager), through which
// the WPF shell and the registration pages ask the host to act and the host raises its requests.
using System;
using Garmevo.Interface.App;
using NativeHost;
using TaxOptimizerSSOEventArgs = Intuit.Dalvevik.Quicken.Interface.App.TaxOptimizerSSOEventArgs;
using TitleEventArgs = Intuit.Dalvevik.Quicken.Interface.App.TitleEventArgs;

namespace QuickenInteropNS
{
    /// <summary>
    /// One instance per process (Instance()). There is no native program behind it: a request to
    /// act goes to the trace output (NativeHostState.Record) and is answered with a plain default
    /// (false, 0, empty); what a caller sets is read back by the matching query. Events are raised
    /// only through the Raise methods (or handleRegistrationIntro, which callers use for
    /// RegIntroEvent).
    /// </summary>
    public partial class CQWAppManager : NativeHostObject
    {
        private static readonly CQWAppManager instance = new CQWAppManager();

        /// <summary>
        /// The kind of data file HandleFileOpen is asked to open.
        /// </summary>
        public enum RegTypeSelected
        {
            New = 0,
            Existing,
            Disaster,
            SYNC_FILE,
            NEW_FILE = New
        }

        public static CQWAppManager Instance()
        {
            return instance;
        }

        #region Events the host raises

        public event EventHandler<InstrumentationEventArgs> InstrumentationChange;
        public event EventHandler InstrumentationUpload;
        public event EventHandler<FileEventArgs> FileUpdate;
        public event EventHandler<TitleEventArgs> ApplicationTitleChange;
        public event EventHandler<SubscrStatusEventArgs> ApplicationSubscrStatusChange;
        public event EventHandler ClearSubscriptionAlert;
        public event EventHandler<SymbolLookupResultArgs> SymbolLookUpRequest;
        public event EventHandler<SymbolLookupResultArgs> SymbolLookUpSelection;
        public event EventHandler<SubscriptionInfoArgs> SubscriptionInfo;
        public event EventHandler<SubscriptionInfoArgs> SubscriptionOfflineInfo;
        public event EventHandler<SubscriptionAlertInfoArgs> SubscrAlerts;
        public event EventHandler<RfmPlusInfoArgs> RfmPlus;
        public event EventHandler UserRegistrationEvent;
        public event EventHandler<RequestAuthHeadersEventArgs> RequestAuthHeadersEvent;
        public event EventHandler<GetUserInfoEventArgs> GetUserInfoEvent;
        public event EventHandler<FISInfoArgs> FISRequest;
        public event EventHandler ResetUserAuthToken;
        public event EventHandler<RegistrationIntroEventArgs> RegIntroEvent;
        public event EventHandler CloseManagedWindowsEvent;
        public event EventHandler ShowAlertUpdate;
        public event EventHandler InitAlertsViewModel;
        public event EventHandler CloseAlertsWindow;
        public event EventHandler EndUpdateSessionEvent;
        public event EventHandler<ValidateFieldEventArgs> ValidateFieldEvent;
        public event EventHandler SignOutEvent;
        public event EventHandler<UpdateUserInfoEventArgs> SignInEvent;
        public event EventHandler<UpdateUserInfoEventArgs> SignInCommonEvent;
        public event EventHandler<AutoPatchFileDownloaderArgs> AutoPatchFileDownloaderRequest;
        public event EventHandler<ContactsMessageArgs> ContactMessageRequest;
        public event EventHandler<TT_InitializeEventArgs> TurboTaxImportInitializeRequest;
        public event EventHandler<TT_GetTaxPayerNamesEventArgs> TurboTaxGetTaxPayerNamesRequest;
        public event EventHandler<TaxOptimizerSSOEventArgs> SingleSignOnForTaxOptimizerRequest;
        public event EventHandler<IQCSingleSignOnEventArgs> SignOnForIQCRequest;
        public event EventHandler QuickenAccounts;

        public void RaiseInstrumentationChange(InstrumentationEventArgs e) { InstrumentationChange?.Invoke(this, e); }
        public void RaiseInstrumentationUpload() { InstrumentationUpload?.Invoke(this, EventArgs.Empty); }
        public void RaiseFileUpdate(FileEventArgs e) { FileUpdate?.Invoke(this, e); }
        public void RaiseApplicationTitleChange(TitleEventArgs e) { ApplicationTitleChange?.Invoke(this, e); }
        public void RaiseApplicationSubscrStatusChange(SubscrStatusEventArgs e) { ApplicationSubscrStatusChange?.Invoke(this, e); }
        public void RaiseClearSubscriptionAlert() { ClearSubscriptionAlert?.Invoke(this, EventArgs.Empty); }
        public void RaiseSymbolLookUpRequest(SymbolLookupResultArgs e) { SymbolLookUpRequest?.Invoke(this, e); }
        public void RaiseSymbolLookUpSelection(SymbolLookupResultArgs e) { SymbolLookUpSelection?.Invoke(this, e); }
        public void RaiseSubscriptionInfo(SubscriptionInfoArgs e) { SubscriptionInfo?.Invoke(this, e); }
        public void RaiseSubscriptionOfflineInfo(SubscriptionInfoArgs e) { SubscriptionOfflineInfo?.Invoke(this, e); }
        public void RaiseSubscrAlerts(SubscriptionAlertInfoArgs e) { SubscrAlerts?.Invoke(this, e); }
        public void RaiseRfmPlus(RfmPlusInfoArgs e) { RfmPlus?.Invoke(this, e); }
        public void RaiseUserRegistrationEvent() { UserRegistrationEvent?.Invoke(this, EventArgs.Empty); }
        public void RaiseRequestAuthHeadersEvent(RequestAuthHeadersEventArgs e) { RequestAuthHeadersEvent?.Invoke(this, e); }
        public void RaiseGetUserInfoEvent(GetUserInfoEventArgs e) { GetUserInfoEvent?.Invoke(this, e); }
        public void RaiseFISRequest(FISInfoArgs e) { FISRequest?.Invoke(this, e); }
        public void RaiseResetUserAuthToken() { ResetUserAuthToken?.Invoke(this, EventArgs.Empty); }
        public void RaiseCloseManagedWindowsEvent() { CloseManagedWindowsEvent?.Invoke(this, EventArgs.Empty); }
        public void RaiseShowAlertUpdate() { ShowAlertUpdate?.Invoke(this, EventArgs.Empty); }
        public void RaiseInitAlertsViewModel() { InitAlertsViewModel?.Invoke(this, EventArgs.Empty); }
        public void RaiseCloseAlertsWindow() { CloseAlertsWindow?.Invoke(this, EventArgs.Empty); }
        public void RaiseEndUpdateSessionEvent() { EndUpdateSessionEvent?.Invoke(this, EventArgs.Empty); }
        public void RaiseValidateFieldEvent(ValidateFieldEventArgs e) { ValidateFieldEvent?.Invoke(this, e); }
        public void RaiseSignOutEvent() { SignOutEvent?.Invoke(this, EventArgs.Empty); }
        public void RaiseSignInEvent(UpdateUserInfoEventArgs e) { SignInEvent?.Invoke(this, e); }
        public void RaiseSignInCommonEvent(UpdateUserInfoEventArgs e) { SignInCommonEvent?.Invoke(this, e); }
        public void RaiseAutoPatchFileDownloaderRequest(AutoPatchFileDownloaderArgs e) { AutoPatchFileDownloaderRequest?.Invoke(this, e); }
        public void RaiseContactMessageRequest(ContactsMessageArgs e) { ContactMessageRequest?.Invoke(this, e); }
        public void RaiseTurboTaxImportInitializeRequest(TT_InitializeEventArgs e) { TurboTaxImportInitializeRequest?.Invoke(this, e); }
        public void RaiseTurboTaxGetTaxPayerNamesRequest(TT_GetTaxPayerNamesEventArgs e) { TurboTaxGetTaxPayerNamesRequest?.Invoke(this, e); }
        public void RaiseSingleSignOnForTaxOptimizerRequest(TaxOptimizerSSOEventArgs e) { SingleSignOnForTaxOptimizerRequest?.Invoke(this, e); }
        public void RaiseSignOnForIQCRequest(IQCSingleSignOnEventArgs e) { SignOnForIQCRequest?.Invoke(this, e); }
        public void RaiseQuickenAccounts() { QuickenAccounts?.Invoke(this, EventArgs.Empty); }

        /// <summary>
        /// Callers hand the host a registration intro request; it goes out as RegIntroEvent.
        /// </summary>
        public void handleRegistrationIntro(object sender, RegistrationIntroEventArgs e)
        {
            Record(nameof(handleRegistrationIntro), e == null ? null : (object)e.RegFlowEnum);
            RegIntroEvent?.Invoke(sender, e);
        }

        #endregion

        #region State the shell sets and reads back

        public void SetInDisasterRestore(bool inRestore) { Set(nameof(GetInDisasterRestore), inRestore); }
        public bool GetInDisasterRestore() { return Query(nameof(GetInDisasterRestore)); }

        // The user's "skip" and mobile app update choices on the alerts window are kept and read back.
        public void SkipMobileSync() { Set(nameof(IsMobileSyncSkipped), true); }
        public void SkipAlerts() { Set(nameof(IsAlertsSkipped), true); }
        public void SkipDocMigration() { Set(nameof(IsDocMigrationSkipped), true); }
        public void SkipCreditScore() { Set(nameof(IsCreditScoreSkipped), true); }
        public void SkipIQC() { Set(nameof(IsIQCSkipped), true); }
        public void SkipLYTO() { Set(nameof(IsLYTOSkipped), true); }
        public void SkipXray() { Set(nameof(IsXraySkipped), true); }
        public void UpdateMobileApp() { Set(nameof(IsMobileAppUpdated), true); }

        public bool IsMobileSyncSkipped() { return Query(nameof(IsMobileSyncSkipped)); }
        public bool IsAlertsSkipped() { return Query(nameof(IsAlertsSkipped)); }
        public bool IsDocMigrationSkipped() { return Query(nameof(IsDocMigrationSkipped)); }
        public bool IsCreditScoreSkipped() { return Query(nameof(IsCreditScoreSkipped)); }
        public bool IsIQCSkipped() { return Query(nameof(IsIQCSkipped)); }
        public bool IsLYTOSkipped() { return Query(nameof(IsLYTOSkipped)); }
        public bool IsXraySkipped() { return Query(nameof(IsXraySkipped)); }

        #endregion

        #region Queries on the host's data file and services (false unless set)

        public bool IsAlertsMigrated() { return Query(nameof(IsAlertsMigrated)); }
        public bool IsDocMigrationNeeded() { return Query(nameof(IsDocMigrationNeeded)); }
        public bool IsCreditScoreMigrated() { return Query(nameof(IsCreditScoreMigrated)); }
        public bool IsCreditScorePresent() { return Query(nameof(IsCreditScorePresent)); }
        public bool IsMobileAppUpdated() { return Query(nameof(IsMobileAppUpdated)); }
        public bool IsMigrateToNewBillPayNeeded() { return Query(nameof(IsMigrateToNewBillPayNeeded)); }
        public bool IsMigrateToNewBillPayActivated() { return Query(nameof(IsMigrateToNewBillPayActivated)); }
        public bool IsNewDataFile() { return Query(nameof(IsNewDataFile)); }
        public bool IsAnyQuickenFileOpen() { return Query(nameof(IsAnyQuickenFileOpen)); }
        public bool IsFirstDatasetByUser() { return Query(nameof(IsFirstDatasetByUser)); }
        public bool IsFTUFlowNeeded() { return Query(nameof(IsFTUFlowNeeded)); }
        public bool IsMSMoneyInstalled() { return Query(nameof(IsMSMoneyInstalled)); }
        public bool CanShowMobileTour() { return Query(nameof(CanShowMobileTour)); }

        public string GetLastOnlineBackup() { return Text(nameof(GetLastOnlineBackup)); }
        public string GetSplashScreenPath() { return Text(nameof(GetSplashScreenPath)); }

        /// <summary>
        /// The data file's product details; every string is empty until set under
        /// "CQWAppManager.GetInfoForInstrumentation".
        /// </summary>
        public CGarmevoInfo GetInfoForInstrumentation()
        {
            return Value<CGarmevoInfo>(nameof(GetInfoForInstrumentation))
                ?? new CGarmevoInfo { strProductVersion = string.Empty, strSKU = string.Empty, strUCID = string.Empty, strBillPay = string.Empty, strInvesting = string.Empty };
        }

        #endregion

        #region Requests to act (recorded; no native program carries them out)

        /// <summary>
        /// No file is opened here, so the answer is false.
        /// </summary>
        public bool HandleFileOpen(RegTypeSelected type)
        {
            Record(nameof(HandleFileOpen), type);
            return false;
        }

        public bool RestoreLastOnlineBackup()
        {
            Record(nameof(RestoreLastOnlineBackup));
            return false;
        }

        public bool DoIntuitIDSignOut()
        {
            Record(nameof(DoIntuitIDSignOut));
            return false;
        }

        /// <summary>
        /// Nothing native is running to refuse the shutdown, so the shell may close.
        /// </summary>
        public bool DoShutdownQuicken(bool force)
        {
            Record(nameof(DoShutdownQuicken), force);
            return true;
        }

        public void SetFTUInProgress(bool inProgress) { Record(nameof(SetFTUInProgress), inProgress); }
        public void SetIAMUserMigrated(bool migrated) { Record(nameof(SetIAMUserMigrated), migrated); }
        public void SetRegistrationInProgress(bool inProgress) { Record(nameof(SetRegistrationInProgress), inProgress); }
        public void SetModalLoop(bool inModalLoop) { Record(nameof(SetModalLoop), inModalLoop); }
        public void SetManagedChildWindow(IntPtr window) { Record(nameof(SetManagedChildWindow), window); }
        public void SetLastActivePopup(IntPtr window) { Record(nameof(SetLastActivePopup), window); }
        public void DimWindow(IntPtr window, bool enable) { Record(nameof(DimWindow), window, enable); }
        public void CloseQuickenMainWindow() { Record(nameof(CloseQuickenMainWindow)); }
        public void CEFShutdown() { Record(nameof(CEFShutdown)); }
        public void DisplayNavigator() { Record(nameof(DisplayNavigator)); }
        public void InitiateQCards() { Record(nameof(InitiateQCards)); }
        public void ReloadFile() { Record(nameof(ReloadFile)); }
        public void StartBackgroundSync() { Record(nameof(StartBackgroundSync)); }
        public void StartSyncTSAExit() { Record(nameof(StartSyncTSAExit)); }
        public void SyncCloudData() { Record(nameof(SyncCloudData)); }
        public void SetAlerts() { Record(nameof(SetAlerts)); }
        public void DocMigration() { Record(nameof(DocMigration)); }
        public void RegisterCreditScore() { Record(nameof(RegisterCreditScore)); }
        public void RegisterIQC() { Record(nameof(RegisterIQC)); }
        public void RegisterXRay() { Record(nameof(RegisterXRay)); }
        public void ResetSSOItems() { Record(nameof(ResetSSOItems)); }
        public void SetQuickenBillPay() { Record(nameof(SetQuickenBillPay)); }
        /// <summary>
        /// There is no native view history to move through here, so nothing moves: false.
        /// </summary>
        public bool HandleForwardBackward(bool forward)
        {
            Record(nameof(HandleForwardBackward), forward);
            return false;
        }

        public void HandleMenuEvent(int menuEvent) { Record(nameof(HandleMenuEvent), menuEvent); }
        public void DoGarmevoHelp(IntPtr window, int helpId) { Record(nameof(DoGarmevoHelp), window, helpId); }

        #endregion
    }
}
