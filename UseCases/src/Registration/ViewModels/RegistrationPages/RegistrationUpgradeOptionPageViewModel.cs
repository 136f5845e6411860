/*
 * Runs the registration page where the user picks how to get a data file: upgrade an existing
 * file, restore from an online backup, or create a new file. The constructor checks for a usable
 * online backup and, if none, preselects the upgrade flow. Option commands only record the chosen
 * flow in _enumRegFlow, and UpgradeOptionSelectedExecuted later acts on it. The two online-backup
 * commands open a file directly. Every path that opens a file ends in PostFileOpenedSuccessfully,
 * which reads _enumRegFlow to decide whether to continue first-time setup or close the dialog.
 */
using System;
using System.ComponentModel;
using InsideQuicken;
using Newtonsoft.Json;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Capabilities.Helper;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using CyroLix.Authentication;
using Intuit.Dalvevik.Services.Authentication;
using CyroLix.SubscriptionInfo;
using QuickenInteropNS;
using UseCases.SignIn.SingInCommon;
using UseCases.Registration.Model;
using logType = Intuit.Dalvevik.Quicken.Interface.ErrorReport.logType;

namespace UseCases.Registration.ViewModels.RegistrationPages
{
    class RegistrationUpgradeOptionPageViewModel : RegistrationWizardBase
    {
        /// <summary>
        /// Starts true; unlike the other properties, changing it raises PropertyChanged so bound
        /// views update.
        /// </summary>
        private bool openFileVisible = true;

        public bool OpenFileVisible
        {
            get { return openFileVisible; }
            set
            {
                openFileVisible = value;
                NotifyPropertyChanged("OpenFileVisible");
            }
        }

        public bool IsNewFeature { get; set; }
        public bool IsOnlineBackupFound { get; set; }

        public string DataFileName { get; set; }
        public string DataFileDetails { get; set; }
        /// <summary>
        /// Filled only by IsOnlineBackupAvailable, from the last online backup record, together
        /// with VersionID.
        /// </summary>
        string BackupID = string.Empty;
        string VersionID = string.Empty;

        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #region CTOR

        /// <summary>
        /// Order matters: InitializeCommandsAndRequests resets the flow to RegNone, and only then
        /// is it set to RegUpgrade when no online backup is found. With a backup present, the flow
        /// stays RegNone until the user picks an option.
        /// </summary>
        public RegistrationUpgradeOptionPageViewModel(RegistrationViewModel vm)
            : base(vm)
        {
            ViewModelMain.ShowGarmevoLogo = true;
            InitializeCommandsAndRequests();
            IsNewFeature = true;
            IsOnlineBackupFound = IsOnlineBackupAvailable();
            if (!IsOnlineBackupFound)
            {
                _enumRegFlow = enumRegFlow.RegUpgrade;
            }

            CQWAppManager.Instance().SetFTUInProgress(true);
        }


        #endregion

        #region Events
        public DelegateCommand UpgradeCommand { get; private set; }
        public DelegateCommand RestoreDataFileCommand { get; private set; }
        public DelegateCommand CreateNewFileCommand { get; private set; }
        public DelegateCommand UpgradeOptionSelected { get; set; }
        public DelegateCommand MoveQuickenDataFileCommand { get; set; }
        public DelegateCommand RestoreLastUploadedDataFileCommand {get; set;}
        public DelegateCommand OpenOnlineBackupCommand {get; set;}
        #endregion

        #region Overrides
        /// <summary>
        /// Calling this rebuilds every command and also resets any chosen flow back to RegNone.
        /// </summary>
        protected override void InitializeWizardViewModel()
        {
            InitializeCommandsAndRequests();
        }

        public override void CloseCleanup()
        {
        }
        #endregion

        #region METHODS

        /// <summary>
        /// These three handlers only record the choice; no file is opened until
        /// UpgradeOptionSelected runs.
        /// </summary>
        public void CreateNewFileCommandExecuted()
        {
            _enumRegFlow = enumRegFlow.RegNew;
        }

        public void UpgradeCommandExecuted()
        {
            _enumRegFlow = enumRegFlow.RegUpgrade;
        }

        public void RestoreDataFileCommandExecuted()
        {
            _enumRegFlow = enumRegFlow.RegRestore;
        }

        #region  Not Implemented for this page
        protected sealed override void InitializePropertyValidators()
        {
        }
        #endregion

        /// <summary>
        /// A failure to record the tracking event is only logged and does not stop the restore. The
        /// disaster-restore flag is on only while RestoreLastOnlineBackup runs and is cleared
        /// whether or not it opened a file.
        /// </summary>
        void RestoreLastUploadedDataFileCommandExecuted()
        {
            try
            {
                string stateTracker = "onlinebackup:newinstall:restoreLastSaved";
                var behavior = IoC.Resolve<IBehaviorTracker>("Quicken.Interface.App.IBehaviorTracker");
                behavior.TrackAlwaysEvent(stateTracker);
            }
            catch (Exception ex)
            {
                var _logger = IoC.Resolve<IErrorReport>("Quicken.Interface.ErrorReport.IErrorReport");
                _logger.LogData(ex.Message, logType.ConnectivityLog);
            }

            _enumRegFlow = enumRegFlow.RegRestore;
            CQWAppManager.Instance().SetInDisasterRestore(true);
            // RegRestore is set before this call so that, on success, PostFileOpenedSuccessfully
            // takes the upgrade/restore branch.
            bool bFileOpened = CQWAppManager.Instance().RestoreLastOnlineBackup();
            CQWAppManager.Instance().SetInDisasterRestore(false);

            if (bFileOpened)
            {
                PostFileOpenedSuccessfully();
            }
        }

        void OpenOnlineBackupCommandExecuted()
        {
            if (RestoreFromBackedupFile())
            {
                PostFileOpenedSuccessfully();
            }
        }

        private void InitializeCommandsAndRequests()
        {

            CreateNewFileCommand = new DelegateCommand(CreateNewFileCommandExecuted);
            UpgradeCommand = new DelegateCommand(UpgradeCommandExecuted);
            RestoreDataFileCommand = new DelegateCommand(RestoreDataFileCommandExecuted);
            UpgradeOptionSelected = new DelegateCommand(UpgradeOptionSelectedExecuted);
            MoveQuickenDataFileCommand = new DelegateCommand(MoveQuickenDataFileCommandExecuted);
            RestoreLastUploadedDataFileCommand = new DelegateCommand(RestoreLastUploadedDataFileCommandExecuted);
            OpenOnlineBackupCommand = new DelegateCommand(OpenOnlineBackupCommandExecuted);
            _enumRegFlow = enumRegFlow.RegNone;

        }

        /// <summary>
        /// Returns false when there is no OAuth service or its auth header is null or has no keys.
        /// It also returns false when offline subscription info was exported but shows an inactive
        /// subscription or no online backup entitlement. If that export fails, the check is
        /// skipped.
        /// </summary>
        private bool IsOnlineBackupAvailable()
        {

            var oauthSrv = IoC.Resolve<IOAuthServices>("CyroLix.Authentication.IOAuthServices");
            if (oauthSrv != null)
            {
                var authHeader = oauthSrv.GetAuthHeaderToken();
                if ( authHeader == null|| authHeader.HasKeys() == false)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            SubscriptionClientService sc = new SubscriptionClientService(true);
            if (sc.ExportProductInformationOLBSubscrInfoOffline())
            {
                if (!sc.SubscriptionActive || !sc.IsOLBEntitlementPresent)
                {
                    return false;
                }

            }
         
            // A null result means no record of a previous online backup, so the restore option is
            // not offered.
            string lastOnlineBackupInfo = CQWAppManager.Instance().GetLastOnlineBackup();
            if (lastOnlineBackupInfo == null)
            {
                return false;
            }

            LastOnlineBackupData lastOnlineBackupData = null;
            lastOnlineBackupData = JsonConvert.DeserializeObject<LastOnlineBackupData>(lastOnlineBackupInfo);
            DataFileName = lastOnlineBackupData.BackupFileName;
            // A backup time T and size S give the display text "T - S".
            DataFileDetails = lastOnlineBackupData.LastBackupTime + " - " + lastOnlineBackupData.Size;
            BackupID = lastOnlineBackupData.BackupID;
            VersionID = lastOnlineBackupData.VersionID;
            return true;

        }

        /// <summary>
        /// Raises the feature-in-progress and FTU flags before branching. With RegNone, nothing is
        /// opened and those flags stay set.
        /// </summary>
        public void UpgradeOptionSelectedExecuted()
        {
            bool bFileOpenSucceeded = false;
            ViewModelMain.FeatureInProgress = true;
            CQWAppManager.Instance().SetFTUInProgress(true);
            if (_enumRegFlow == enumRegFlow.RegUpgrade)
            {
                ViewModelMain.RegType = RegFlowSelection.RegistrationType.Existing;
                // The disaster-restore flag brackets only the open call and is cleared afterwards
                // even if the open fails.
                CQWAppManager.Instance().SetInDisasterRestore(true);


                // Upgrade counts as successful only if HandleFileOpen succeeds and a Quicken file
                // is actually open afterwards. The new-file branch needs only HandleFileOpen.
                if (CQWAppManager.Instance().HandleFileOpen(CQWAppManager.RegTypeSelected.Existing))
                {
                    if(CQWAppManager.Instance().IsAnyQuickenFileOpen())
                    {
                        bFileOpenSucceeded = true;
                    }

                }
                CQWAppManager.Instance().SetInDisasterRestore(false);
            }
            else if (_enumRegFlow == enumRegFlow.RegRestore)
            {
                bFileOpenSucceeded = RestoreFromBackedupFile();

            }
            else if (_enumRegFlow == enumRegFlow.RegNew)
            {

                if (CQWAppManager.Instance().HandleFileOpen(CQWAppManager.RegTypeSelected.New))
                {
                    bFileOpenSucceeded = true;
                }
            }
            if (bFileOpenSucceeded)
            {
                PostFileOpenedSuccessfully();
            }
        }
        /// <summary>
        /// Opens the configured MoveQuickenDataFile setting with Process.Start. Any exception, such
        /// as a missing setting or a failed launch, is swallowed silently.
        /// </summary>
        public void MoveQuickenDataFileCommandExecuted()
        {
            try
            {
                var launchUrl = (string)RegistrationSettings.Default["MoveQuickenDataFile"];
                System.Diagnostics.Process.Start(launchUrl);
            }
            catch { }
        }
        /// <summary>
        /// Forces the flow to RegRestore, records a tracking event, and checks the offline
        /// subscription. Here bFileOpenSucceeded holds only whether the online backup entitlement
        /// and an active subscription were confirmed, not whether a file opened.
        /// </summary>
        bool RestoreFromBackedupFile()
        {
            bool bFileOpenSucceeded = false;
            bool bDisasterFileOpened = false;
            bool ForceOAuthv11 = false;

            _enumRegFlow = enumRegFlow.RegRestore;
            IOAuthServices disasterOAuthService = null;

            try
            {
                string stateTracker = "onlinebackup:newinstall:restore";
                var behavior = IoC.Resolve<IBehaviorTracker>("Quicken.Interface.App.IBehaviorTracker");
                behavior.TrackAlwaysEvent(stateTracker);
            }
            catch (Exception ex)
            {
                var _logger = IoC.Resolve<IErrorReport>("Quicken.Interface.ErrorReport.IErrorReport");
                _logger.LogData(ex.Message, logType.ConnectivityLog);
            }

            try
            {
                SubscriptionClientService sc = new SubscriptionClientService(true);
                if (sc.ExportProductInformationOLBSubscrInfoOffline())
                {
                    bFileOpenSucceeded = sc.IsOLBEntitlementPresent && sc.SubscriptionActive;
                }
            }
            catch (Exception ex)
            {
                var _logger = IoC.Resolve<IErrorReport>("Quicken.Interface.ErrorReport.IErrorReport");
                _logger.LogData(ex.Message, logType.ConnectivityLog);
                bFileOpenSucceeded = false;

            }

            // Sign-in is forced when no OAuth service resolves, in which case OAuth v1.1 is
            // selected and the service is resolved again, or when the existing service has an
            // empty auth header.
            disasterOAuthService = IoC.Resolve<IOAuthServices>("CyroLix.Authentication.IOAuthServices");
            try
            {
                if (disasterOAuthService == null)
                {
                    var authService = IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices");
                    authService.OAuthVersion = AuthenticationServices.OAuthAPIVersion.V1_1;
                    disasterOAuthService = IoC.Resolve<IOAuthServices>("CyroLix.Authentication.IOAuthServices");
                    ForceOAuthv11 = true;
                }
                else
                {
                    var authSrvHeader = disasterOAuthService.GetAuthHeaderToken();
                    if (authSrvHeader == null || authSrvHeader.HasKeys() == false)
                    {
                        ForceOAuthv11 = true;
                    }
                }
            }
            catch (Exception ex)
            {
                var _logger = IoC.Resolve<IErrorReport>("Quicken.Interface.ErrorReport.IErrorReport");
                _logger.LogData(ex.Message, logType.ConnectivityLog);
            }


            // The sign-in dialog appears only when sign-in is needed and the entitlement was
            // confirmed. Its success plus a non-null token enables the disaster auth service, and
            // the method returns the result of that open.
            if (ForceOAuthv11 && bFileOpenSucceeded)
            {
                try
                {
                    var signInCommonWindow = new SignInCommonWindow("", false){WindowTitle = "Quicken"};  //set dialog title
                    ModalDialogHelper.SetParent(signInCommonWindow, true);
                    signInCommonWindow.InitWebView();
                    var appmanager = IoC.Resolve<IQWAppManager>("Quicken.Interface.App.ICQWAppManager");
                    // The main window is undimmed and the menu disabled while the modal dialog is
                    // up, and both are restored once it closes.
                    appmanager.DimWindow(false);
                    EnableDisableMenu(false);
                    signInCommonWindow.ShowDialog();
                    EnableDisableMenu(true);
                    appmanager.DimWindow(true);
                    if (signInCommonWindow.IsSignInSuccess &&
                            IoC.Resolve<IOAuthServices>("CyroLix.Authentication.IOAuthServices").GetAuthHeaderToken() != null)
                    {
                        IoC.Resolve<IQWAppManager>("Quicken.Interface.App.ICQWAppManager").EnableDisasterAuthService();
                        if (CQWAppManager.Instance().HandleFileOpen(CQWAppManager.RegTypeSelected.Disaster))
                        {
                            return true;
                        }
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    var _logger = IoC.Resolve<IErrorReport>("Quicken.Interface.ErrorReport.IErrorReport");
                    _logger.LogData(ex.Message, logType.ConnectivityLog);
                }
            }
            // Reached when no sign-in was needed, the entitlement was not confirmed, sign-in
            // failed, or the dialog threw. A disaster open is then tried with the disaster-restore
            // flag set around it.
            if (!bDisasterFileOpened)
            {
                CQWAppManager.Instance().SetInDisasterRestore(true);
                if (CQWAppManager.Instance().HandleFileOpen(CQWAppManager.RegTypeSelected.Disaster))
                {
                    bDisasterFileOpened = true;
                }
                CQWAppManager.Instance().SetInDisasterRestore(false);
            }
            return bDisasterFileOpened;

        }
        /// <summary>
        /// Used after every successful open. When FTU setup is needed and the SKU is not the
        /// checkbook SKU: RegNew only blocks closing, while upgrade/restore starts the registration
        /// intro as ExistingUser or NewUser depending on sign-up status. Otherwise it clears both
        /// in-progress flags and closes the dialog.
        /// </summary>
        void PostFileOpenedSuccessfully()
        {
            if (CQWAppManager.Instance().IsFTUFlowNeeded() &&
                !ViewModelMain.IsCheckBookSKU

            )
            {
                if (_enumRegFlow == enumRegFlow.RegNew)
                {
                    ViewModelMain.RestrictClosingGarmevo(true);
                }
                else if (_enumRegFlow == enumRegFlow.RegUpgrade ||
                         _enumRegFlow == enumRegFlow.RegRestore
                        )
                {
                    var eventArgs = new RegistrationIntroEventArgs();
                    var auth = IoC.Resolve<IAuth>("Quicken.Interface.Auth.IAuth");
                    eventArgs.RegFlowEnum = auth.IsUserSignedup()
                        ? RegFlowSelection.RegistrationType.ExistingUser
                        : RegFlowSelection.RegistrationType.NewUser;
                    CQWAppManager.Instance().handleRegistrationIntro(null, eventArgs);
                }
            }
            else
            {
                ViewModelMain.FeatureInProgress = false;
                CQWAppManager.Instance().SetFTUInProgress(false);
                ViewModelMain.CloseDialog();
            }
        }
        #endregion

        #region Inner Classes
        public enum enumRegFlow
        {
            RegUpgrade,
            RegRestore,
            RegNew,
            RegNone
        };
        /// <summary>
        /// The flow chosen on this page. InitializeCommandsAndRequests sets it, the option handlers
        /// and restore paths overwrite it, and PostFileOpenedSuccessfully reads it.
        /// </summary>
        enumRegFlow _enumRegFlow;
        #endregion

    }
}
