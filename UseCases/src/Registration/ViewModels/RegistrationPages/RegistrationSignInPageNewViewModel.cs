/*
 * Drives a wizard page that signs the user in through an embedded web page and then picks the next
 * registration page. The constructor decides whether to prefill a user name and builds WebAddress
 * through NavigateToSignInPage. InitializeCommandsAndRequests creates the commands and starts
 * signInWorker, which blocks on doStuffEvent, and attaches the WebBrowserUtility handlers. When
 * either browser handler sees a URL carrying success?code=, it exchanges the code, stores the
 * returned email and phone in _loggedInUserInfo and sets the event. The worker then completes, and
 * DoTheStuffAfterSignIn routes to DoSignInComplete or DoSignUpComplete, which choose a page from
 * entitlement, cloud sync, country and product state. CloseCleanup releases the worker and the
 * browser.
 */
using InsideQuicken;
using QuickenInteropNS;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Garmevo.Interface.GarmevoConfig;
using CyroLix.Authentication;
using Intuit.Dalvevik.Services.Authentication;
using CyroLix.SubscriptionInfo.Helper;
using UseCases;
using UseCases.ReadCookie;
using UseCases.Registration.Model;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq.Expressions;
using System.Security;
using System.Threading;
using System.Windows;
using Microsoft.Web.WebView2.Wpf;
using CyroLix.SubscriptionInfo;
using UserProfileManager.RestClient;
using QWClientUploader;

namespace UseCases.Registration.ViewModels.RegistrationPages
{
    /// <summary>
    /// This ViewModel is responsible for requesting the user credentials and creating an account with the User Profile Service.
    /// </summary>
    public class RegistrationSignInPageNewViewModel : RegistrationWizardBase
    {
        /// <summary>
        /// Its DoWork only waits on doStuffEvent, so the worker's completion is the signal that the
        /// browser sign-in finished. CloseCleanup sets this field to null, and
        /// OnFENVARIOSignInSucceed checks for that before it continues.
        /// </summary>
        System.ComponentModel.BackgroundWorker signInWorker = new System.ComponentModel.BackgroundWorker();

        /// <summary>
        /// GetQCSUserDetails fills this object through out arguments in the browser handlers.
        /// DoTheStuffAfterSignIn reads it later, after the worker completes.
        /// </summary>
        internal LoggedInUserInfo _loggedInUserInfo = new LoggedInUserInfo();
        /// <summary>
        /// Starts unsignaled. It is set by a browser handler after a successful code exchange, or
        /// by CloseCleanup. Because it resets automatically, one Set releases the single WaitOne in
        /// OnSignInWork.
        /// </summary>
        public AutoResetEvent doStuffEvent = new AutoResetEvent(initialState: false);
        /// <summary>
        /// Only IsEntitlementDateValid sets this to true, when an entitlement exists but is not in
        /// the future. Once it is true, the completion methods skip the activation pages even
        /// though the entitlement check returned false.
        /// </summary>
        private bool isSubscrCancelled = false;
        /// <summary>
        /// Full path built in the constructor. Only whether the file exists is used: it decides
        /// cookie prefill, the sign-out option and the signup flag in the sign-in URL.
        /// </summary>
        private string entitlementDat;
        /// <summary>
        /// Selects DoSignInComplete or DoSignUpComplete after the worker completes, and selects
        /// which request OnRetryConnectionErrorExecuted builds.
        /// </summary>
        private bool m_IsSignInFlow;
        private string _signInRespone;
        /// <summary>
        /// Backing field for IsFormValid. CheckRegistrationDataForError recomputes it each time the
        /// forward command's CanExecute is queried.
        /// </summary>
        private bool m_isformValid;
        private RegistrationData registrationData;
        /// <summary>
        /// Static, so the value is shared by every instance of this page and persists into the next
        /// instance until that instance's constructor assigns PrePopIntuitID again.
        /// </summary>
        static private bool _prePopIntuitID;
        /// <summary>
        /// Static, like _prePopIntuitID. Only the ShowShowSignoutOption setter writes it, and the
        /// getter reads it only when entitlement.dat is absent and the user is not signed up.
        /// </summary>
        static private bool _showSignOutOption = false;
        /// <summary>
        /// Country captured at construction. DoSignInComplete compares it with a fresh reading to
        /// detect a country change and then stores the new value.
        /// </summary>
        private bool fileCountryUS;
        public string _titleString;
        private string _webAddress;
        private string _connectionErrorMessage;
        /// <summary>
        /// While this is true, both success handlers ignore every URL. QBrowserConnectionFailed
        /// sets it; the retry command and the UNAUTHORIZED path clear it.
        /// </summary>
        private bool _connectionError;
        /// <summary>
        /// Set to true together with showWaitingMessage as soon as a success URL appears, before
        /// the code is known.
        /// </summary>
        private bool hideBrowser;
        private bool showWaitingMessage;

        /// <summary>
        /// The parameter constructor.
        /// </summary>
        /// <param name="vm">The Registration viewmodel that owns this object.</param>
        public RegistrationSignInPageNewViewModel(RegistrationViewModel vm, bool prePopIntuitID = false, bool isSessionMismatch = false)
          : base(vm)
        {
          // Each log line goes through ConnLogAdd with severity 1 and this class's name.
          ConnLogAdd("Entering RegistrationSignInPageNewViewModel constructor", 1); //COM_CSYNC_LOG
            // These two assignments come before the PropertyChanged subscription below, so they
            // don't reach OnDataPropertyChanged.
            ShowWaitingMessage = false;
            HideBrowser = false;
            // The file name is appended with a literal backslash to the common application data
            // folder.
            entitlementDat = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            entitlementDat += @"\Quicken\Config\entitlement.dat";
            isSubscrCancelled = false;
            // Keeps the RegistrationInformation taken from vm. The UserName and Password
            // properties read and write through it.
            this.registrationData = vm.RegistrationInformation;

            // After this point every property change of this view model makes
            // NavigateForwardCommand re-query CanNavigateForwardExecute.
            PropertyChanged += OnDataPropertyChanged;
            
            vm.DialogTitle = Resources.Strings.RegistrationResources.SignInPageLabel;
            ViewModelMain.ExistingUserSignIn = true;
            ViewModelMain.ShowGarmevoLogo = false;

            var auth = (IAuth)IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
            m_IsSignInFlow = true;
            // A country name exactly equal to "us" counts as US; any other value, including "US"
            // in upper case, counts as not US.
            fileCountryUS = (auth.GetCountryName() == "us");
            //QM_CETUS_473 start
            if (prePopIntuitID && auth.IsUserSignedup())
            {
                PrePopIntuitID = true;
                UserName = auth.GetAuthUserName();
            }
            //QM_CETUS_473 end
            else if (!File.Exists(entitlementDat))
            {
                // The cookie is read only when entitlement.dat is missing.
                var cookie = new ReadCookie.ReadCookie();
                var username = cookie.GetCookie();
                if (username != string.Empty)
                {
                    UserName = username;
                    PrePopIntuitID = true;
                }
                else
                {
                    UserName = string.Empty;
                    PrePopIntuitID = false;
                }
            }
            else
            {
                UserName = string.Empty;
                PrePopIntuitID = false;
            }
            
            // Mirrors the chosen name to the owning view model before the URL is built.
            ViewModelMain.OIIUserName = UserName;
            // Builds WebAddress from PrePopIntuitID and UserName, which must be final at this
            // point. isSessionMismatch adds the mismatch flag.
            NavigateToSignInPage(isSessionMismatch); 
            ConnLogAdd("Leaving RegistrationSignInPageNewViewModel constructor", 1); //COM_CSYNC_LOG
        }

        /// <summary>
        /// Page title. It is reset to the sign-in text on initialization, retry and sign-out, and
        /// to the create-account text on retry in the sign-up flow.
        /// </summary>
        public string TitleString
        {
            get
            {
                return _titleString;
            }
            set
            {
                _titleString = value;
                RaisePropertyChanged(() => this.TitleString);
            }
        }
        /// <summary>
        /// The sign-in response
        /// </summary>
        public string SignInResponse
        {
            get
            {
                return _signInRespone;
            }
            set
            {
                _signInRespone = value;
                RaisePropertyChanged(() => this.SignInResponse);
            }
        }

        /// <summary>
        /// URL of the embedded sign-in page. NavigateToSignInPage, SwitchToSignIn, the retry
        /// command and the sign-out command rebuild it.
        /// </summary>
        public string WebAddress
        {
            get
            {
                return _webAddress;
            }
            set
            {
                _webAddress = value;
               RaisePropertyChanged(() => this.WebAddress);
            }
        }
      
        /// <summary>
        /// The RegistrationData instance bound to controls.
        /// </summary>
        public RegistrationData RegistrationInformation
        {
            get
            {
                return this.registrationData;
            }
        }

        /// <summary>
        /// The setter raises no change notification; the value is only read by
        /// CanNavigateForwardExecute right after it is recomputed.
        /// </summary>
        public bool IsFormValid {
            get
            {
                return m_isformValid;
            }
            set {
                m_isformValid = value;
            }
        }

        /// <summary>
        /// The Password instance bound to controls.
        /// </summary>
        public SecureString Password
        {
            get
            {
                return this.RegistrationInformation.Password;
            }
            set
            {
                RegistrationInformation.Password = value;
                RaisePropertyChanged(() => this.Password);
            }
        }

        /// <summary>
        /// The Username instance bound to controls.
        /// </summary>
        public string UserName
        {
            get
            {
                return this.RegistrationInformation.UserName;
            }
            set
            {
                RegistrationInformation.UserName = value;
                RaisePropertyChanged(() => this.UserName);
            }
        }

        /// <summary>
        /// Check if intuit Id sign out option should be shown
        /// </summary>
        public bool ShowShowSignoutOption
        {
            get
            {
                var auth = (IAuth)IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
                if (!File.Exists(entitlementDat) && !auth.IsUserSignedup())
                {
                    return _showSignOutOption;
                }
                else
                {
                    return _prePopIntuitID;
                }
            }
            set
            {
                _showSignOutOption = value;
                RaisePropertyChanged(() => this.ShowShowSignoutOption);
            }
        }

        /// <summary>
        /// Notifies ShowShowSignoutOption as well, because that getter can return this same field.
        /// </summary>
        public bool PrePopIntuitID
        {
            get { return _prePopIntuitID; }
            set
            {
                _prePopIntuitID = value;
                RaisePropertyChanged(() => this.PrePopIntuitID);
                RaisePropertyChanged(() => this.ShowShowSignoutOption);
            }
        }

        public string ConnectionErrorMessage
        {
            get { return _connectionErrorMessage; }
            set
            {
                _connectionErrorMessage = value;
                RaisePropertyChanged(() => this.ConnectionErrorMessage);
            }
        }

        public bool ConnectionError
        {
            get { return _connectionError; }
            set
            {
                _connectionError = value;
                RaisePropertyChanged(() => this.ConnectionError);
            }
        }

        public bool HideBrowser
        {
            get { return hideBrowser; }
            set
            {
                hideBrowser = value;
                RaisePropertyChanged(() => this.HideBrowser);
            }
        }

        public bool ShowWaitingMessage
        {
            get { return showWaitingMessage; }
            set
            {
                showWaitingMessage = value;
                RaisePropertyChanged(() => this.ShowWaitingMessage);
            }
        }

        /// <summary>
        /// Initializes validators for the RegistrationData properties.
        /// </summary>
        protected sealed override void InitializePropertyValidators()
        {
        }

        /// <summary>
        /// Initializes the Registration workflow and the instances of the commands used in this page.
        /// </summary>
        protected override void InitializeWizardViewModel()
        {
            // Commands, browser handlers and the waiting worker are all set up here rather than in
            // the constructor.
            InitializeCommandsAndRequests();
        }

        /// <summary>
        /// Has the shape of an event handler. It switches back to the sign-in flow and sets the
        /// OAuth version before the sign-in request URL is built.
        /// </summary>
        private void SwitchToSignIn(object obj, EventArgs jsMethodArgs)
        {
            TitleString = "Sign-in with your Garmevo ID";
            m_IsSignInFlow = true;
            IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices").OAuthVersion = AuthenticationServices.OAuthAPIVersion.V2020;
            WebAddress = IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices").CreateWebSignInRequest();
        }

        /// <summary>
        /// After ReadUserInfo, restores any blank contact fields for a pre-existing account, then
        /// picks nextPageVM through a decision tree. Both entitlements present leads to the done
        /// page when cloud data is enabled or restored, and to the country choice otherwise.
        /// Without both, a country switch is applied and the entitlement is checked; then
        /// web-first, auto-created file, deluxe, cloud and single-product tests decide. Tracking,
        /// user-change handling and backup setup follow before navigation.
        /// </summary>
        private void DoSignInComplete()
        {
           ConnLogAdd("Entering RegistrationSignInPageNewViewModel->DoSignInComplete", 1); //COM_CSYNC_LOG
            // Every branch below assigns this before NavigateForward is called.
            RegistrationWizardBase nextPageVM = null;
            ViewModelMain.SetUserAsSignedUp();
            
            // Snapshot taken before ReadUserInfo. If a field equals an empty string after that
            // call, the earlier value is put back: for example, an EmailAddress of X before and ""
            // after becomes X again.
            RegistrationData dataFromCloudSync = new RegistrationData()
            {
                EmailAddress = ViewModelMain.RegistrationInformation.EmailAddress,
                SelectedSecurityQuestion = ViewModelMain.RegistrationInformation.SelectedSecurityQuestion,
                SecurityQuestionAnswer = ViewModelMain.RegistrationInformation.SecurityQuestionAnswer
            };
            ViewModelMain.ReadUserInfo();
            // Read once, before the auto-created branch below writes "0" to the same INI key, so
            // the tracking condition at the end still sees the value from before that write.
            bool fileAutoCreated = IsFileAutoCreated();
            if (ViewModelMain.PreExistingAccount)
            {
                    ConnLogAdd("In RegistrationSignInPageNewViewModel->DoSignInComplete PreExistingAccount", 1); //COM_CSYNC_LOG
                    // Only an exact empty string triggers the restore; a null field is left as it
                    // is.
                    if (ViewModelMain.RegistrationInformation.EmailAddress == "")
                    {
                       ViewModelMain.RegistrationInformation.EmailAddress = dataFromCloudSync.EmailAddress;
                    }
                    if (ViewModelMain.RegistrationInformation.SelectedSecurityQuestion == "")
                    {
                       ViewModelMain.RegistrationInformation.SelectedSecurityQuestion = dataFromCloudSync.SelectedSecurityQuestion;
                    }
                    if (ViewModelMain.RegistrationInformation.SecurityQuestionAnswer == "")
                    {
                       ViewModelMain.RegistrationInformation.SecurityQuestionAnswer = dataFromCloudSync.SecurityQuestionAnswer;
                    }
            }
            if (ViewModelMain.IsBothEntitlementPresent())
            {
                ConnLogAdd("In RegistrationSignInPageNewViewModel->DoSignInComplete BothEntitlementPresent", 1); //COM_CSYNC_LOG
                //QM_CETUS_473 prepopulated id does not sign in cloud storage, if prepopulated id has existing cloud storage restore

                var auth = (IAuth)IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");

                // The || short-circuits: RestoreCloudSyncData runs only when the
                // prefill/cloud-sync test is false and the user is signed up.
                if ((PrePopIntuitID && CSyncInterface.Instance().IsCloudSyncEnabled()) || (auth.IsUserSignedup() && (CSyncInterface.Instance().RestoreCloudSyncData(ViewModelMain.RegistrationInformation.UserName))))
                {
                    ConnLogAdd("In RegistrationSignInPageNewViewModel->DoSignInComplete CloudSyncEnabled", 1); //COM_CSYNC_LOG
                    int entitlementnErrCode = 0;

                    SubscriptionClientService subscriptionService =
                        new SubscriptionClientService(false);
                    // If the export fails, no license is set, but the done page is still chosen.
                    if (subscriptionService.ExportProductInformationSubscrRequest(
                        out entitlementnErrCode))
                    {
                        // ViewModelMain.CountryIsUS decides whether the US or the CA set of SKU,
                        // expiry and active values is installed.
                        if (ViewModelMain.CountryIsUS)
                        {
                            CSyncInterface.Instance().SetInstallLicense(subscriptionService.SkuNameUS,
                                subscriptionService.Us_SubscriptionExpiresOn,
                                subscriptionService.Us_SubscriptionActive);
                        }
                        else
                        {
                            CSyncInterface.Instance().SetInstallLicense(subscriptionService.SkuNameCA,
                                subscriptionService.Ca_SubscriptionExpiresOn,
                                subscriptionService.Ca_SubscriptionActive);
                        }
                    }
                    nextPageVM = new RegistrationYouAreDonePageViewModel(ViewModelMain);
                    ConnLogAdd("In RegistrationSignInPageNewViewModel->DoSignInComplete set page to RegistrationYouAreDonePageViewModel", 1); //COM_CSYNC_LOG
                }
                else
                {
                    // Both entitlements are present but there is no cloud data to use, so the user
                    // picks a country.
                    nextPageVM = new RegistrationSelectUsOrCanadaViewModel(ViewModelMain);
                    ConnLogAdd("In RegistrationSignInPageNewViewModel->DoSignInComplete set page to RegistrationSelectUsOrCanadaViewModel", 1); //COM_CSYNC_LOG
                }
            }
            else
            {
                ConnLogAdd("In RegistrationSignInPageNewViewModel->DoSignInComplete BothEntitlementNotPresent", 1); //COM_CSYNC_LOG
                int entitlementnErrCode = 0;
                // Called before the country check. It can also set the install license, the
                // country version and isSubscrCancelled.
                bool entitlementPresent = IsEntitlementDateValid(out entitlementnErrCode);
                bool garmevoCountryUS = ((IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth").GetCountryName() == "us") ? true : false);
                // The country from auth has changed since construction, for example from "us" to
                // another value.
                if (fileCountryUS != garmevoCountryUS)
                {
                    // Switches the running environment to the new country, and then re-scopes the
                    // tokens in this order: fetch the country-specific temporary token, unregister
                    // IOAuthServices, set the V2020 OAuth version, delete the access token, and
                    // install the temporary token as the refresh token.
                    ConfigInfo.Instance.SetGarmevoRunningEnvironment(garmevoCountryUS ? "US" : "CAN", string.Empty);
                    var authentication = (IAuthenticationServices)IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices");
                    var refToken = authentication.GetCountrySpecificTempToken(garmevoCountryUS);
                    IoC.UnRegister<IOAuthServices>("CyroLix.Authentication.IOAuthServices");
                    authentication.OAuthVersion = AuthenticationServices.OAuthAPIVersion.V2020;
                    authentication.DeleteAcessToken();
                    authentication.setRefreshToken(refToken);
                    // Updating the field means a later call with the same country doesn't repeat
                    // the switch.
                    fileCountryUS = garmevoCountryUS;
                    ConnLogAdd("In RegistrationSignInPageNewViewModel->DoSignInComplete setRefreshToken", 1); //COM_CSYNC_LOG
                }
                // An entitlement that is missing (not expired) leads to activation. An expired
                // entitlement sets isSubscrCancelled and falls through to the else branch. Error
                // code 1 from a failed export selects the error page.
                if (!entitlementPresent && !isSubscrCancelled)
                {
                    ConnLogAdd("In RegistrationSignInPageNewViewModel->DoSignInComplete entitlement not valid and Subscriber not cancelled", 1); //COM_CSYNC_LOG
                    // Clears the install license before either activation page.
                    CSyncInterface.Instance().ClearInstallLicense();
                    if (entitlementnErrCode == 1)
                    {
                        nextPageVM = new RegistrationActivationErrorViewModel(ViewModelMain);
                        ConnLogAdd("In RegistrationSignInPageNewViewModel->DoSignInComplete set page to RegistrationActivationErrorViewModel", 1); //COM_CSYNC_LOG
                    }
                    else
                    {
                        nextPageVM = new RegistrationActivationViewModel(ViewModelMain);
                        ConnLogAdd("In RegistrationSignInPageNewViewModel->DoSignInComplete set page to RegistrationActivationViewModel", 1); //COM_CSYNC_LOG
                    }
                }
                else
                {
                    // Sent before the page choice, on every path in this branch.
                    SendSurveyInformationToUPS();
                    var auth1 = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
                    var strWebFirst = auth1.GetINIValue("BullseyeURL.ini", "CloudSync", "WebFirst");
                    // A web-first user goes to data import ahead of every other test in this
                    // branch.
                    if (CSyncInterface.Instance().LookForWebFirstUser(ViewModelMain.RegistrationInformation.UserName))
                    {
                        nextPageVM = new RegistrationWebFirstDataImportVM(ViewModelMain);
                        ConnLogAdd("In RegistrationSignInPageNewViewModel->DoSignInComplete set page to RegistrationWebFirstDataImportVM", 1); //COM_CSYNC_LOG
                    }
                    else if (fileAutoCreated)
                    {
                        // Resets the flag so IsFileAutoCreated returns false after this sign-in.
                        auth1.SetValueInGarmevoINI("Garmevo", "AutoFileCreate", "0");
                        nextPageVM = new RegistrationFUWelcomePageViewModel(ViewModelMain);
                        ConnLogAdd("In RegistrationSignInPageNewViewModel->DoSignInComplete set page to RegistrationFUWelcomePageViewModel", 1); //COM_CSYNC_LOG
                    }
                    else if (ViewModelMain.MenuInterface.DeluxeGoldMasterVersion())//QC37567
                    {
                        nextPageVM = new RegistrationYouAreDonePageViewModel(ViewModelMain);
                        ConnLogAdd("In RegistrationSignInPageNewViewModel->DoSignInComplete set page to RegistrationYouAreDonePageViewModel", 1); //COM_CSYNC_LOG
                    }
                    else //means no Cloud sync enabled for this user account
                    {
                        var auth = (IAuth)IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
                        //QM_CETUS_473 prepopulated id does not sign in cloud storage, if prepopulated id has existing cloud storage restore
                        if (PrePopIntuitID && CSyncInterface.Instance().IsCloudSyncEnabled())
                        {
                            nextPageVM = new RegistrationYouAreDonePageViewModel(ViewModelMain);
                            ConnLogAdd("In RegistrationSignInPageNewViewModel->DoSignInComplete set page to RegistrationYouAreDonePageViewModel", 1); //COM_CSYNC_LOG
                        }
                         // After authenticating SAL, cloud file needs to be downloaded for SUS users
                        else if (auth.IsUserSignedup() && (CSyncInterface.Instance().RestoreCloudSyncData(ViewModelMain.RegistrationInformation.UserName)))// gets rid of the crash for SUS users with existing cloud storage
                        {
                            nextPageVM = new RegistrationYouAreDonePageViewModel(ViewModelMain);
                            ConnLogAdd("In RegistrationSignInPageNewViewModel->DoSignInComplete set page to RegistrationYouAreDonePageViewModel", 1); //COM_CSYNC_LOG
                        }
                        else
                        {
                            // Single product requires both IsSingleProduct and
                            // IsFirstDatasetByUser; the second call is made only when the first
                            // returns true.
                            bool isOnlyOneProduct = false;
                            UPSRestClientService _restClientService = new UPSRestClientService();
                            if (_restClientService.IsSingleProduct())
                            {
                                if (CQWAppManager.Instance().IsFirstDatasetByUser())
                                    isOnlyOneProduct = true;
                            }

                            if (isOnlyOneProduct)
                            {
                                // A single product without a valid account gets the product video
                                // page; with a valid account, it gets the done page.
                                if (!ViewModelMain.HasValidAccount)
                                {
                                    nextPageVM = new RegistrationProductVideoPageViewModel(ViewModelMain);
                                    ConnLogAdd("In RegistrationSignInPageNewViewModel->DoSignInComplete set page to RegistrationProductVideoPageViewModel", 1); //COM_CSYNC_LOG
                                }
                                else
                                {
                                    nextPageVM = new RegistrationYouAreDonePageViewModel(ViewModelMain);
                                    ConnLogAdd("In RegistrationSignInPageNewViewModel->DoSignInComplete set page to RegistrationYouAreDonePageViewModel", 1); //COM_CSYNC_LOG
                                }
                            }
                            else
                            {
                                // With more than one product, mobile upgraders skip the mobile
                                // opt-in page.
                                if (!ViewModelMain.IsMobileUpgrader)
                                {
                                    nextPageVM = new RegistrationMobileOptPageViewModel(ViewModelMain);
                                    ConnLogAdd("In RegistrationSignInPageNewViewModel->DoSignInComplete set page to RegistrationMobileOptPageViewModel", 1); //COM_CSYNC_LOG
                                }
                                else
                                {
                                    nextPageVM = new RegistrationYouAreDonePageViewModel(ViewModelMain);
                                    ConnLogAdd("In RegistrationSignInPageNewViewModel->DoSignInComplete set page to RegistrationYouAreDonePageViewModel", 1); //COM_CSYNC_LOG
                                }
                            }
                        }
                    }
                }
            }
    
            // The tracked event looks like signIn;datafile_id:<id>;install_id:<id>;tenure:<INI
            // value>. It is skipped for auto-created files, using the flag read before the INI
            // reset.
            if (ViewModelMain.IsProductRegistered && !fileAutoCreated)
            {
                ViewModelMain.RegistrationStepTwoPage();
                string configKeystring = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth").GetValueInGarmevoINI(Resources.Strings.RegistrationResources.UPSIniFileSectionName, Resources.Strings.RegistrationResources.UPSIniFileKey_prevGarmevoUser);
                string behaviorLoggingString = "signIn;datafile_id:" + GarmevoUserInfo.GarmevoDataFileId + ";install_id:" + GarmevoUserInfo.InstallationId + ";tenure:" + configKeystring;

                IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker").TrackMandatoryEvent(behaviorLoggingString);
                ConnLogAdd("In RegistrationSignInPageNewViewModel->DoSignInComplete TrackMandatoryEvent signInEvent", 1); //COM_CSYNC_LOG
            }
            // The null-conditional chain yields null when any link is missing, and a null or blank
            // name skips HandleSignInUserChange.
            var userName = ViewModelMain?.RegistrationInformation?.UserName;
            if (!String.IsNullOrWhiteSpace(userName))
            {
                IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").HandleSignInUserChange(userName);
            }
            // Runs on every path, right before navigation.
            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").InitializeBackupService();
            ViewModelMain.NavigateForward(nextPageVM, this);
            ConnLogAdd("Leaving RegistrationSignInPageNewViewModel->DoSignInComplete", 1); //COM_CSYNC_LOG
        }
         /// <summary>
         /// A shorter decision than sign-in: ReadUserInfo runs only when UserId is null, and
         /// RegistrationStepTwoPage runs unconditionally. There is no country switch, web-first,
         /// auto-created or cloud test, and with more than one product the mobile page is always
         /// chosen. Only the tracking event is added; there is no user-change handling or backup
         /// setup.
         /// </summary>
         private void DoSignUpComplete()
        {         
            RegistrationWizardBase nextPageVM = null;
            ViewModelMain.ExistingUserSignIn = true;
            ViewModelMain.SetUserAsSignedUp();
            if (registrationData.UserId == null)
                ViewModelMain.ReadUserInfo();
            ViewModelMain.RegistrationStepTwoPage();         
            var entitlementnErrCode = 0;
            var entitlementPresent = IsEntitlementDateValid(out entitlementnErrCode);
            // Same entitlement rule as in DoSignInComplete: only a missing, non-cancelled
            // entitlement leads to the activation pages.
            if (!entitlementPresent && !isSubscrCancelled)
            {
                CSyncInterface.Instance().ClearInstallLicense();
                if (entitlementnErrCode == 1)
                {
                    nextPageVM = new RegistrationActivationErrorViewModel(ViewModelMain);
                }
                else
                {
                    nextPageVM = new RegistrationActivationViewModel(ViewModelMain);
                }
            }
            else
            {
                SendSurveyInformationToUPS();
                if (ViewModelMain.MenuInterface.DeluxeGoldMasterVersion())//QC37567
                {
                    nextPageVM = new RegistrationYouAreDonePageViewModel(ViewModelMain);
                }
                else
                {
                    var auth = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
                    bool isOnlyOneProduct = false;
                    UPSRestClientService _restClientService = new UPSRestClientService();
                    // Same single-product rule as in DoSignInComplete.
                    if (_restClientService.IsSingleProduct())
                    {
                        if (CQWAppManager.Instance().IsFirstDatasetByUser())
                            isOnlyOneProduct = true;
                    }

                    if (isOnlyOneProduct)
                    {
                        if (!ViewModelMain.HasValidAccount)
                        {
                            nextPageVM = new RegistrationProductVideoPageViewModel(ViewModelMain);
                        }
                        else
                        {
                            nextPageVM = new RegistrationYouAreDonePageViewModel(ViewModelMain);
                        }
                    }
                    else
                    {
                        nextPageVM = new RegistrationMobileOptPageViewModel(ViewModelMain);
                    }
                }
            }
            // Tracked with the signUp prefix, and this depends only on IsProductRegistered.
            if (ViewModelMain.IsProductRegistered)
            {
                string configKeystring = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth").GetValueInGarmevoINI(Resources.Strings.RegistrationResources.UPSIniFileSectionName, Resources.Strings.RegistrationResources.UPSIniFileKey_prevGarmevoUser);
                string behaviorLoggingString = "signUp;datafile_id:" + GarmevoUserInfo.GarmevoDataFileId + ";install_id:" + GarmevoUserInfo.InstallationId + ";tenure:" + configKeystring;
                IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker").TrackMandatoryEvent(behaviorLoggingString);
            }
            ViewModelMain.NavigateForward(nextPageVM, this);

        }

        /// <summary>
        /// Initializes the instances of the commands used in this page.
        /// </summary>
        private void InitializeCommandsAndRequests()
        {
            ConnLogAdd("Entering RegistrationSignInPageNewViewModel->InitializeCommandsAndRequests", 1); //COM_CSYNC_LOG

            // Sets the initial title for the sign-in flow.
            TitleString = "Sign-in with your Garmevo ID";

            // CanNavigateForwardExecute runs the form validation every time WPF asks for
            // CanExecute.
            this.NavigateForwardCommand = new DelegateCommand(OnNavigateForwardExecuted,
                CanNavigateForwardExecute);
            NavigateToForgottenIdCommand = new DelegateCommand(OnNavigateForgottenIdExecuted, CanNavigateForgottenIdExecute);
            NavigateToForgottenPasswordCommand = new DelegateCommand(OnNavigateForgottenPasswordExecuted, CanNavigateForgottenPasswordExecute);
            ExecuteRetryOnConnectionErrorCommand = new DelegateCommand(OnRetryConnectionErrorExecuted);
            
            RegisterLaterCommand = new DelegateCommand(OnRegisterLaterExecuted, CanRegisterLaterExecute);
            SignOutFromIntuitIdCommand = new DelegateCommand(OnSignOutFromIntuitIdExecuted);

            // Authentication data is reset before the worker starts and before any browser event
            // can trigger a code exchange.
            IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices").ResetQdfAuthData();

            // Handlers are attached before RunWorkerAsync. The worker then blocks in OnSignInWork
            // until doStuffEvent is set.
            signInWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(OnSignInWork);
            signInWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(OnFENVARIOSignInSucceed);
            signInWorker.RunWorkerAsync();
            
            // Each -= before += keeps at most one subscription of this instance's handler, even if
            // this method runs again. Removing a handler that isn't attached does nothing.
            WebBrowserUtility.QBrowserConnectionFailed -= WebBrowserUtility_QBrowserConnectionFailed;
            WebBrowserUtility.QBrowserConnectionFailed += WebBrowserUtility_QBrowserConnectionFailed;

            WebBrowserUtility.QBrowserFrameLoading -= WebBrowserUtility_QBrowserFrameLoading;
            WebBrowserUtility.QBrowserFrameLoading += WebBrowserUtility_QBrowserFrameLoading;

            WebBrowserUtility.QBeforeRequestLoad -= WebBrowserUtility_QBeforeRequestLoad;
            WebBrowserUtility.QBeforeRequestLoad += WebBrowserUtility_QBeforeRequestLoad;

            WebBrowserUtility.QBrowserCertError -= WebBrowserUtility_QBrowserCertificateError;
            WebBrowserUtility.QBrowserCertError += WebBrowserUtility_QBrowserCertificateError;

            ConnLogAdd("Leaving RegistrationSignInPageNewViewModel->InitializeCommandsAndRequests", 1); //COM_CSYNC_LOG
        }

        /// <summary>
        /// Runs on a background thread and produces no result. Returning from it raises
        /// RunWorkerCompleted, which OnFENVARIOSignInSucceed handles.
        /// </summary>
        private void OnSignInWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {  
            ConnLogAdd("In RegistrationSignInPageNewViewModel->OnSignInWork - Before Wait", 1); //COM_CSYNC_LOG
            // Blocks until a browser handler or CloseCleanup calls Set.
            doStuffEvent.WaitOne();
            ConnLogAdd("In RegistrationSignInPageNewViewModel->OnSignInWork - After Wait", 1); //COM_CSYNC_LOG
        }
        
        /// <summary>
        /// Static, so the constructor can use it. It resolves the app manager on every call and
        /// tags each message with this class name.
        /// </summary>
        private static void ConnLogAdd(string message, short severity)
        {
            var capabilities = Garmevo.Interface.IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            capabilities.AddConnLogMsg(message, severity, "RegistrationSignInPageNewViewModel");
        } //COM_CSYNC_LOG

        /// <summary>
        /// Unsubscribe the events on the WebBrowserUtility.
        /// </summary>
        private void UnsubscribeEvents() {
            //Unsubscribe Events
            WebBrowserUtility.QBrowserConnectionFailed -= WebBrowserUtility_QBrowserConnectionFailed;
            // Removing these handlers once a code is found means later loads of the same success
            // URL don't run the code exchange again. Whichever handler gets here first removes
            // both.
            WebBrowserUtility.QBrowserFrameLoading -= WebBrowserUtility_QBrowserFrameLoading;
            WebBrowserUtility.QBeforeRequestLoad -= WebBrowserUtility_QBeforeRequestLoad;
        }
        /// <summary>
        /// Setting Action to Cancel makes WebView2 cancel the request when the server's certificate
        /// fails validation.
        /// </summary>
        private void WebBrowserUtility_QBrowserCertificateError(object sender, Microsoft.Web.WebView2.Core.CoreWebView2ServerCertificateErrorDetectedEventArgs e) //CET US 29814
        {
            ConnLogAdd("Entering RegistrationSignInPageNewViewModel->WebBrowserUtility_QBrowserCertificateError", 1); //COM_CSYNC_LOG
            // Cancel is set for every certificate error; no other action is chosen here.
            e.Action =   Microsoft.Web.WebView2.Core.CoreWebView2ServerCertificateErrorAction.Cancel;
            ConnLogAdd("Leaving RegistrationSignInPageNewViewModel->WebBrowserUtility_QBrowserCertificateError", 1); //COM_CSYNC_LOG
        }
           
        /// <summary>
        /// This method fires off right after the URL has been received and before the request to the server
        /// is made. We cancel out when the server provides a success response, and use the response to make
        /// an entry for the user profile.
        /// </summary>
        /// <param name="sender">WebBrowserUtility that requested navigation.</param>
        /// <param name="e">Navigating event argument</param>
        private void WebBrowserUtility_QBeforeRequestLoad(object sender, Microsoft.Web.WebView2.Core.CoreWebView2NavigationStartingEventArgs e)
        {
            // Fires for every navigation, but acts only once the URL carries a code. All other
            // URLs return early without any change.
            ConnLogAdd("Entering RegistrationSignInPageNewViewModel->WebBrowserUtility_QBeforeRequestLoad", 1); //COM_CSYNC_LOG
            
            string URL = e.Uri;
            // A URL without "success" is ignored, and so is every URL while ConnectionError is
            // true.
            if (!URL.Contains("success") || ConnectionError)
            {
                return;
            }

            // The browser is hidden and the waiting message shown as soon as "success" appears,
            // even before the code is known.
            HideBrowser = true;
            ShowWaitingMessage = true;
            // if it contains success but doesn't contain success?code= keep waiting until response is received
            if (!URL.Contains("success?code="))
            {
                return;
            }

            //Unsubscribe Events
            this.UnsubscribeEvents();

            // Marked before the code is parsed, so this runs even when no code is found.
            CQWAppManager.Instance().SetIAMUserMigrated(true);
  
            // Splitting on ?, = and & gives tokens. For example, success?code=abc&state=x becomes
            // [..., success, code, abc, state, x]; the first exact "code" token is found, and the
            // token after it, abc, is the code.
            var URLarray = e.Uri.Split(new Char[] { '?', '=', '&' });
            var codeIndex = Array.IndexOf<string>(URLarray, "code");
            var code = "";
            if (codeIndex != -1)
            {
                code = URLarray[codeIndex+1];
            }
            
            // With no code, the method returns without signing in or setting doStuffEvent.
            if (string.IsNullOrEmpty(code))
            {
                return;
            }

            // if URL contains a code, parse it and call to complete sign in
            Uri URI = new Uri(e.Uri);
            IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices").OAuthVersion = AuthenticationServices.OAuthAPIVersion.V2020;
            var signInResponse =  IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices").SignInWithWebAuthorizationResponse(URI);

            // On UNAUTHORIZED, the navigation is cancelled, the browser is shown again, both
            // handlers are re-attached (UnsubscribeEvents removed them above), and the sign-in
            // page is rebuilt with the session-mismatch flag. doStuffEvent stays unsignaled, so
            // the worker keeps waiting.
            if (signInResponse.ResponseCodeEnum.Equals(SignUpReturnCode.UNAUTHORIZED))
            {
                ConnLogAdd("In RegistrationSignInPageNewViewModel->WebBrowserUtility_QBeforeRequestLoad UNAUTHORIZED", 1); //COM_CSYNC_LOG
                e.Cancel = true;
                HideBrowser = false;
                ShowWaitingMessage = false;
                ConnectionError = false;
                WebBrowserUtility.QBrowserFrameLoading -= WebBrowserUtility_QBrowserFrameLoading;
                WebBrowserUtility.QBrowserFrameLoading += WebBrowserUtility_QBrowserFrameLoading;
                WebBrowserUtility.QBeforeRequestLoad -= WebBrowserUtility_QBeforeRequestLoad;
                WebBrowserUtility.QBeforeRequestLoad += WebBrowserUtility_QBeforeRequestLoad;
                NavigateToSignInPage(true);
                return;
            }
            else
            {
                // The out arguments write directly into the fields of _loggedInUserInfo, which
                // DoTheStuffAfterSignIn reads later.
                IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices").GetQCSUserDetails(out _loggedInUserInfo.email, out _loggedInUserInfo.phoneNumber);

                ViewModelMain.RegistrationInformation.UserName = _loggedInUserInfo.email;
                ViewModelMain.RegistrationInformation.Phone = _loggedInUserInfo.phoneNumber;
                // Any response other than UNAUTHORIZED is treated as success here.
                ViewModelMain.SetUserAsSignedUp();               
            }
            // Releases OnSignInWork; the worker's completion then starts the page routing.
            doStuffEvent.Set();            
            ConnLogAdd("Leaving RegistrationSignInPageNewViewModel->WebBrowserUtility_QBeforeRequestLoad", 1); //COM_CSYNC_LOG
        }

        /// <summary>
        /// This method fires off when the browser frame is loading. When the loaded URL carries a success
        /// response, the code is used to complete the sign-in and make an entry for the user profile.
        /// </summary>
        /// <param name="sender">The WebView2 control that is loading.</param>
        /// <param name="e">Dependency property changed event argument</param>
        private async void WebBrowserUtility_QBrowserFrameLoading(object sender, DependencyPropertyChangedEventArgs e) //CET US 29814
        {
            // Same steps as QBeforeRequestLoad, but the URL comes from the WebView2 Source.
            // Because the method is async void, the caller does not wait for it.
            ConnLogAdd("Entering RegistrationSignInPageNewViewModel->WebBrowserUtility_QBrowserFrameLoading", 1); //COM_CSYNC_LOG
            WebView2 webView = sender as WebView2;
            // Waits for WebView2 to initialize before reading its Source.
            if (webView.CoreWebView2 == null)
            {
                await webView.EnsureCoreWebView2Async();
            }
            // A URL without "success" is ignored, and so is every URL while ConnectionError is
            // true.
            if (!webView.Source.AbsoluteUri.Contains("success") || ConnectionError)
            {
                return;
            }

            HideBrowser = true;
            ShowWaitingMessage = true;
            // if it contains success but doesn't contain success?code= keep waiting until response is received
            if (!webView.Source.AbsoluteUri.Contains("success?code="))
            {
                return;
            }

            //Unsubscribe Events
            this.UnsubscribeEvents();
            
          
            // Marked before the code is parsed, as in QBeforeRequestLoad.
            CQWAppManager.Instance().SetIAMUserMigrated(true);

            //Extract Request Code and send it to AccessToken to get ID token;
            
            var URL = webView.Source.AbsoluteUri;
            // Same split-and-lookup as in QBeforeRequestLoad: the token after the first exact
            // "code" token is the code.
            var URLarray = URL.Split(new Char[] { '?', '=', '&' });
            var codeIndex = Array.IndexOf<string>(URLarray, "code");
            var code = "";
            if (codeIndex != -1)
            {
                 code = URLarray[codeIndex+1];
            }
            
            if (string.IsNullOrEmpty(code))
            {
                return;
            }

            // if URL contains a code, parse it and call to complete sign in
            Uri URI = new Uri(webView.Source.AbsoluteUri);
            IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices").OAuthVersion = AuthenticationServices.OAuthAPIVersion.V2020;
            // As in QBeforeRequestLoad, on UNAUTHORIZED the browser is shown again and the sign-in
            // page reloads with the session-mismatch flag.
            var signInResponse =  IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices").SignInWithWebAuthorizationResponse(URI);
            if (signInResponse.ResponseCodeEnum.Equals(SignUpReturnCode.UNAUTHORIZED))
            {
                ConnLogAdd("In RegistrationSignInPageNewViewModel->WebBrowserUtility_QBrowserFrameLoading UNAUTHORIZED", 1); //COM_CSYNC_LOG
                // There is no navigation to cancel here, because these event arguments have no
                // Cancel.
                HideBrowser = false;
                ShowWaitingMessage = false;
                ConnectionError = false;
                WebBrowserUtility.QBrowserFrameLoading -= WebBrowserUtility_QBrowserFrameLoading;
                WebBrowserUtility.QBrowserFrameLoading += WebBrowserUtility_QBrowserFrameLoading;
                WebBrowserUtility.QBeforeRequestLoad -= WebBrowserUtility_QBeforeRequestLoad;
                WebBrowserUtility.QBeforeRequestLoad += WebBrowserUtility_QBeforeRequestLoad;
                NavigateToSignInPage(true);
                return;
            }

            // Fills _loggedInUserInfo through out arguments for DoTheStuffAfterSignIn.
            IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices").GetQCSUserDetails(out _loggedInUserInfo.email, out _loggedInUserInfo.phoneNumber);

            ViewModelMain.RegistrationInformation.UserName = _loggedInUserInfo.email;
            ViewModelMain.RegistrationInformation.Phone = _loggedInUserInfo.phoneNumber;
            ViewModelMain.SetUserAsSignedUp();
            // Releases the waiting worker.
            doStuffEvent.Set();
            ConnLogAdd("Leaving RegistrationSignInPageNewViewModel->WebBrowserUtility_QBrowserFrameLoading", 1); //COM_CSYNC_LOG
        }

        /// <summary>
        /// Runs after OnSignInWork returns. The completion arguments are not read.
        /// </summary>
        private void OnFENVARIOSignInSucceed(object sender, RunWorkerCompletedEventArgs runWorkerCompletedEventArgs)
        {
            if (signInWorker != null) {
                DoTheStuffAfterSignIn();
            }
        }
       
        /// <summary>
        /// Continuation after successfully completing sign-in action.
        /// </summary>
        public void DoTheStuffAfterSignIn() //CET US 29814
        {
            ConnLogAdd("Entering RegistrationSignInPageNewViewModel->DoTheStuffAfterSignIn", 1); //COM_CSYNC_LOG
            if (m_IsSignInFlow) {
                // Marks the account as pre-existing so DoSignInComplete restores blank contact
                // fields.
                ViewModelMain.PreExistingAccount = true;
                ViewModelMain.RegistrationInformation.UserName = _loggedInUserInfo.email;
                DoSignInComplete();
            } else {
                ViewModelMain.PreExistingAccount = false;
                ViewModelMain.RegistrationInformation.UserName = _loggedInUserInfo.email;
                ViewModelMain.RegistrationInformation.Phone = _loggedInUserInfo.phoneNumber;
                DoSignUpComplete();
            }
            ViewModelMain.RestrictClosingGarmevo(false); //MIS274407 :  Opening help via F1 closes signon window, logging user out, when paid but not activated
            ViewModelMain.RefreshSupportContactInfo();
            ConnLogAdd("Leaving RegistrationSignInPageNewViewModel->DoTheStuffAfterSignIn", 1); //COM_CSYNC_LOG
        }

        /// <summary>
        /// This method fires off when there is a connection error.
        /// </summary>
        /// <param name="sender">WebBrowserUtility that requested navigation.</param>
        /// <param name="e">Navigating event argument</param>
        private void WebBrowserUtility_QBrowserConnectionFailed(object webBrowser, EventArgs e)
        {
            // Hides the browser and sets ConnectionError, which stops both success handlers until
            // the retry command clears it.
            ConnLogAdd("Entering RegistrationSignInPageNewViewModel->WebBrowserUtility_QBrowserConnectionFailed", 1); //COM_CSYNC_LOG
            ConnectionErrorMessage = "Please check internet connection and try again.";
            ShowWaitingMessage = false;
            ConnectionError = true;
            HideBrowser = true;
            ConnLogAdd("Leaving RegistrationSignInPageNewViewModel->WebBrowserUtility_QBrowserConnectionFailed", 1); //COM_CSYNC_LOG
        }

        /// <summary>
        /// Creates a new client on each call and exports with two empty strings.
        /// </summary>
        private void SendSurveyInformationToUPS()
        {
            UserProfileManager.RestClient.UPSRestClientService restService = new UPSRestClientService();
            restService.ExportProductInformationRequest(string.Empty, string.Empty);
        }

        /// <summary>
        /// Navigate the browser to sign-in page;
        /// </summary>
        private void NavigateToSignInPage(bool isSessionMismatch)
        {
            // Building this page always puts the view model in the sign-in flow.
            m_IsSignInFlow = true;
            IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices").OAuthVersion = AuthenticationServices.OAuthAPIVersion.V2020;
            
            //QM_CETUS_473 start navigate to webpage with possible prepop id
            if (PrePopIntuitID && !String.IsNullOrEmpty(UserName))
            {
                WebAddress = IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices").CreateWebSignInRequest(UserName);
                IAuth auth = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");

                if (!File.Exists(entitlementDat) && !auth.IsUserSignedup())
                {
                    WebAddress = WebAddress.Replace(@"&lock-id", "");
                    // Under the same condition, the ShowShowSignoutOption getter reads
                    // _showSignOutOption, so this hides the option.
                    ShowShowSignoutOption = false; 
                }
            }
            else
            {
                WebAddress = IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices").CreateWebSignInRequest();
                

                //QM_CETUS_1313 fix 3.	Generic  No pre-populated ID was found, but error message includes text "if your Garmevo ID has been prepopulated.
                if(!File.Exists(entitlementDat) && String.IsNullOrEmpty(UserName) && !String.IsNullOrEmpty(WebAddress))
                    {
                        WebAddress = WebAddress.Replace(@"signin?", @"signin?signup=1&");
                    }
                
            }
            //QM_CETUS_473 end navigate to webpage with possible prepop id

            //QM_CETUS_1173 
            if (isSessionMismatch)
            {    
                // Appended last, after any prefill or signup edits.
                WebAddress = WebAddress + "&session_mismatch=1";
            }
        }

        public override void CloseCleanup()
        {
            // Order matters: the worker is nulled before the event is set below. When the released
            // worker completes, OnFENVARIOSignInSucceed sees null and does nothing.
            if (this.signInWorker != null)
            {
                signInWorker.Dispose();
                signInWorker = null;
            }
            if (this.doStuffEvent != null)
            {
                // Set must come before Dispose: it releases OnSignInWork if the worker is still
                // waiting, and Set on a disposed handle would throw ObjectDisposedException.
                this.doStuffEvent.Set();
                this.doStuffEvent.Dispose();
                this.doStuffEvent = null;
            }
            // The browser control is disposed before the handlers are removed.
            WebBrowserUtility.DisposeWebControl_BeforeWindowClosing();
            this.UnsubscribeEvents();
        }


        /// <summary>
        /// True only when the INI value compares equal to "1"; for example, "0" or "" give false.
        /// </summary>
        private bool IsFileAutoCreated()
        {
            var auth = (IAuth)IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
            return (auth.GetValueInGarmevoINI("Garmevo", "AutoFileCreate").CompareTo("1") == 0);
        }

        #region Commands

        /// <summary>
        /// Its Execute only marks the view model busy, because the actual sign-in happens in the
        /// embedded page.
        /// </summary>
        public DelegateCommand NavigateForwardCommand { get; private set; }

        public DelegateCommand NavigateToForgottenIdCommand { get; private set; }

        public DelegateCommand NavigateToForgottenPasswordCommand { get; private set; }

        public DelegateCommand ExecuteRetryOnConnectionErrorCommand { get; private set; }

        public DelegateCommand RegisterLaterCommand { get; private set; }

        /// <summary>
        /// Built in InitializeCommandsAndRequests, with no CanExecute delegate.
        /// </summary>
        public DelegateCommand SignOutFromIntuitIdCommand { get; private set; }

        // CSDK-145680, CSDK-145683
        public DelegateCommand IntuitIDLinkCommand { get; private set; }

        /// <summary>
        /// Recomputes validity on every query instead of caching a result.
        /// </summary>
        public bool CanNavigateForwardExecute()
        {
            CheckRegistrationDataForError();

            return IsFormValid;
        }

        private void OnNavigateForwardExecuted()
        {
            ViewModelMain.IsBusy = true;
        }

        /// <summary>
        /// Cancel is always enabled and closes the whole window through ViewModelMain.
        /// </summary>
        protected override bool CanCancelExecute()
        {
            return true;
        }

        protected override void OnCancelCommmandExecuted()
        {
            ViewModelMain.CancelWindow();
        }

        public bool CanNavigateForgottenIdExecute()
        {
            return true;
        }

        /// <summary>
        /// Opens the recovery URL for the current UserName in an external process. Any exception is
        /// swallowed, so a failure leaves the page unchanged.
        /// </summary>
        private void OnNavigateForgottenIdExecuted()
        {            
            try
            {             
                Process.Start(IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices").GetIUSUsernameRecoveryURL(UserName));

            }
            catch
            {
            }
        }

        public bool CanNavigateForgottenPasswordExecute()
        {
            return true;
        }

        /// <summary>
        /// Same as the forgotten-ID command, but for the password recovery URL.
        /// </summary>
        private void OnNavigateForgottenPasswordExecuted()
        {
            try
            {
                Process.Start(IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices").GetIUSPasswordRecoveryURL(UserName));

            }
            catch
            {
            }
        }

        private bool CanRegisterLaterExecute()
        {
            return true;
        }
        /// <summary>
        /// Always enabled. It only flags registration for later through ViewModelMain.
        /// </summary>
        private void OnRegisterLaterExecuted()
        {
            ViewModelMain.FlagRegistrationForLater();
        }

        /// <summary>
        /// Clears ConnectionError so the success handlers act again. It then rebuilds a plain
        /// request for the current flow, without prefill or the mismatch flag, and reloads the
        /// browser.
        /// </summary>
        private void OnRetryConnectionErrorExecuted()
        {
            ConnectionError = false;
            if (m_IsSignInFlow)
            {
                TitleString = "Sign-in with your Garmevo ID";
                IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices").OAuthVersion = AuthenticationServices.OAuthAPIVersion.V2020;
                WebAddress = IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices").CreateWebSignInRequest();
            }
            else
            {
                TitleString = "Create your Garmevo ID";
                m_IsSignInFlow = false;
                IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices").OAuthVersion = AuthenticationServices.OAuthAPIVersion.V2020;
                WebAddress = IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices").CreateWebSignUpRequest();
            }
            WebBrowserUtility.webView_Reload();
        }

        /// <summary>
        /// Changes state only if the app-level sign-out succeeds. It then clears the name and
        /// prefill (which also notifies ShowShowSignoutOption), builds a plain sign-in request and
        /// reloads the browser.
        /// </summary>
        private void OnSignOutFromIntuitIdExecuted()
        {
            if (QuickenInteropNS.CQWAppManager.Instance().DoIntuitIDSignOut()) 
            {
                UserName = String.Empty;
                PrePopIntuitID = false;
                TitleString = "Sign-in with your Garmevo ID";
                m_IsSignInFlow = true;
                var authenticationServices = IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices");
                authenticationServices.OAuthVersion = AuthenticationServices.OAuthAPIVersion.V2020;
                WebAddress = authenticationServices.CreateWebSignInRequest();
                WebBrowserUtility.webView_Reload();
            }
        }
    #endregion

    #region Implementation

    /// <summary>
    /// Uses fields rather than properties so they can be passed as out arguments to
    /// GetQCSUserDetails.
    /// </summary>
    internal class LoggedInUserInfo
    {
        internal string email;
        internal string phoneNumber;
    }
    /// <summary>
    /// Attached in the constructor. Each property change of this view model re-queries the forward
    /// command's CanExecute.
    /// </summary>
    private void OnDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NavigateForwardCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Valid only when both values are non-null, the name is not blank and the password has at
        /// least one character. For example, a name of spaces with any password gives false.
        /// </summary>
        private void CheckRegistrationDataForError()
        {
            IsFormValid = false;
            if (UserName != null && Password != null)
            {
                if (string.IsNullOrWhiteSpace(UserName))
                    return;
                if (Password.Length == 0)
                    return;
                IsFormValid = true;
            }
        }

        /// <summary>
        /// Returns true only when the export succeeds, an entitlement is present and it is in the
        /// future. An expired entitlement returns false and sets isSubscrCancelled. nErrCode
        /// becomes 1 only when the export fails with service code 1; in every other case it stays
        /// 0.
        /// </summary>
        private bool IsEntitlementDateValid(out int nErrCode)
        {
            nErrCode = 0;

            // The override path returns before any license or country is set.
            if (SubscriptionOverride.CanOverride())
            {
                // CSDK-19550: when testing with a parallel install, always allow entitlements to be set
                return true;
            }

            bool entitlementPresent = false;

            // A local code kept separate from nErrCode; only the value 1 is passed on to the
            // caller.
            int entitlementnErrCode = 0;
            SubscriptionClientService subscriptionService =
                new SubscriptionClientService(false);
            if (subscriptionService.ExportProductInformationSubscrRequest(
                out entitlementnErrCode))
            {
                if (subscriptionService.IsEntitlementPresent)
                {        
                  // The license is installed even when the entitlement date is already past.
                  CSyncInterface.Instance().SetInstallLicense(subscriptionService.SkuName,
                        subscriptionService.SubscriptionExpiresOn,
                        subscriptionService.SubscriptionActive);

                    if (subscriptionService.IsEntitlementInFuture())
                    {
                        entitlementPresent = true;
                    }
                    else
                    {
                        isSubscrCancelled = true;
                    }
               
                    string country;
                    // A SKU name containing "CA_GARMEVO" means Canada. Every other SKU is treated
                    // as US.
                    if (subscriptionService.SkuName.Contains("CA_GARMEVO"))
                    {
                        country = "CA";
                    }
                    else
                    {
                        country = "US";
                    }

                    // Runs whenever an entitlement is present, whether or not it is still in the
                    // future.
                    CSyncInterface.Instance().SetCountryVersionInfo(country);

                }
            }
            else
            {
                if (1 == entitlementnErrCode)
                {
                    nErrCode = 1;
                }
            }
            return entitlementPresent;
        }
        #endregion
    }
}
