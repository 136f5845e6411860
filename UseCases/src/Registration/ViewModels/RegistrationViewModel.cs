/*
 * Runs a multi-page registration dialog. It holds the page being shown, the page before it, and
 * one shared RegistrationData object that every page reads and fills. The constructors call
 * InitializeRegistration, which creates fresh data and a transition page, reads vault and country
 * state, and starts a background download of a support message. InitializePages then uses RegType
 * to choose the first real page. The pages call back into this class to sign up or sign in, to
 * read or update the user profile, and to register. Each service result is turned into flags and
 * messages that the pages bind to. The closing methods set DialogResult, ask for the dialog to
 * close and then run the optional completion callback, which UnRegister can remove.
 */
using InsideQuicken;
using EvmeFen.AddAccount.Utility;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Map.ViewModels;
using CyroLix;
using CyroLix.Authentication;
using Intuit.Dalvevik.Services.Authentication;
using static Intuit.Dalvevik.Services.Authentication.AuthenticationServices;
using CyroLix.SubscriptionInfo;
using ObviLio.Helpers;
using System.ComponentModel;
using System.Linq;
using UseCases.AutoPatchFileDownloader;
using UseCases.Registration.Model;
using UseCases.Registration.Resources.Strings;
using UseCases.Registration.ViewModels.RegistrationPages;
using UserProfileManager.RestClient;
using UserProfileManager.RestClient.RequestObjects;
using CQWAppManager = QuickenInteropNS.CQWAppManager;

namespace UseCases.Registration.ViewModels
{
    public class RegistrationViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Code from the most recent profile update. It starts at Success and changes only when
        /// CheckUPSResponse writes it through GetUPSErrorDetails.
        /// </summary>
        private UPSResponseCode _upsCallResponseCode = UPSResponseCode.Success;
        /// <summary>
        /// Message from the most recent failed profile call. It stays empty on success, and also on
        /// a NoResponse failure, because GetUPSErrorDetails leaves the message blank for that code.
        /// </summary>
        private string _upsErrorMessage = string.Empty;
        private string _OIIUserName = string.Empty;

        /// <summary>
        /// Set from SignupEventArgs in the second constructor. InitializePages checks it together
        /// with UserSignedUp to decide whether an already signed-up user can skip the sign-in page.
        /// </summary>
        public string UserName;
        public bool UserSignedUp;
        public bool EnteredMigrationFlow { get; set; }

        /// <summary>
        /// The getter fills placeholder {0} of the downloaded template with a support location and
        /// {1} with a phone number picked by Utility.IsCfeSKU(). The string[] is passed as the
        /// params object[] array, so its two items become those two placeholders. A template that
        /// is null, empty or only whitespace gives an empty string. Because the template is read on
        /// every get, raising the change event makes bindings format it again.
        /// </summary>
        public string ContactMessageToShow
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(contactMessageToShow))
                {
                    return string.Format(contactMessageToShow, new string[] { "vendor.example/support", (Utility.IsCfeSKU() ? "555 010 0100" : "555 010 0200") });
                }

                return string.Empty;
            }
            set
            {
                contactMessageToShow = value;
                RaisePropertyChanged(() => ContactMessageToShow);
            }
        }

        /// <summary>
        /// Set to true by AfterContactInfoFileDownload when a non-empty message was downloaded.
        /// Bindings use it to show or hide the contact block.
        /// </summary>
        public bool ShowContactInfo
        {
            get { return showContactInfo; }
            set
            {
                showContactInfo = value;
                RaisePropertyChanged(() => ShowContactInfo);
            }
        }

        /// <summary>
        /// True for every RegType except INVALID. OnIsBusySet disables the window and blocks
        /// closing only in this mode.
        /// </summary>
        public override bool FullScreenMode
        {
            get { return RegType == RegFlowSelection.RegistrationType.E_REGISTRATION_TYPE_INVALID ? false : true; }
        }

        /// <summary>
        /// The second constructor sets this to INVALID and then overwrites it from SignupEventArgs.
        /// The first constructor never assigns it, so it keeps the enum's default value there.
        /// </summary>
        public RegFlowSelection.RegistrationType RegType { get; set; }

        /// <summary>
        /// Categories that GetErrorDetails maps sign-up return codes into. INVALID_IUS_PASSWORD is
        /// 0, so the later members run from 1 (INVALID_IUS_EMAIL) to 6 (IUS_SUCCESSFUL).
        /// </summary>
        public enum IUSERROR
        {
            INVALID_IUS_PASSWORD = 0,
            INVALID_IUS_EMAIL,
            IUS_NO_INTERNET,
            IUS_PROXY_ISSUE,
            IUS_DUPLICATE_USER,
            IUS_FAILED,
            IUS_SUCCESSFUL
        };

        public bool IsCheckBookSKU
        {
            get { return Vault.IsCheckBookSKU(); }
        }

        public bool IsProductRegistered
        {
            get { return Vault.IsProductRegistered(); }
        }

        /// <summary>
        /// This property and the two after it split users on _data.IsSynchUser and the vault's
        /// IAM-conversion state. Not synch gives NonMobile; synch and not converted gives
        /// QW2013MobileUpgrader; synch and converted gives MobileUpgrader. For any one state,
        /// exactly one of the three is true, and the vault is queried again on each read.
        /// </summary>
        public bool IsNonMobileDataFile
        {
            get { return !_data.IsSynchUser; }
        }

        public bool IsQW2013MobileUpgrader
        {
            get { return _data.IsSynchUser && !Vault.IsConvertedToIAM(); }
        }

        public bool IsMobileUpgrader
        {
            get { return _data.IsSynchUser && Vault.IsConvertedToIAM(); }
        }

        /// <summary>
        /// Starts as true when the sync interface reports at least one valid account.
        /// InitializeRegistration sets it from that count being non-zero.
        /// </summary>
        public bool HasValidAccount
        {
            get { return _hasValidAccount; }
            set { _hasValidAccount = value; }
        }

        public System.Uri SuccessScreenUri
        {
            // Appends a fixed relative path to the common application data folder and builds an
            // absolute Uri. If that folder is C:\ProgramData, the Uri points under
            // C:\ProgramData\…\SuccessScreenNew.gif.
            get { return new System.Uri(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\Quicken\Inet\Common\Localweb\Setup\SuccessScreenNew.gif", System.UriKind.Absolute); }
        }

        public string RegistrationSuccessText
        {
            get { return CountryIsUS ? RegistrationResources.RegistrationSuccess_AddAccounts_Label1 : RegistrationResources.RegistrationSuccess_AddAccounts_Label2; }
        }

        public bool NoEmail
        {
            // True for an email that is null, empty or only whitespace. NoZipCode below applies
            // the same test to Zip.
            get { return string.IsNullOrWhiteSpace(RegistrationInformation.EmailAddress); }
        }

        public bool NoZipCode
        {
            get { return string.IsNullOrWhiteSpace(RegistrationInformation.Zip); }
        }

        /// <summary>
        /// InitializeRegistration sets _secLevel to HIGH and nothing in this class assigns it
        /// again, so this is true once construction has finished.
        /// </summary>
        public bool IsHighSecLevel
        {
            get { return _secLevel == SignUpRequest.eSecurityLevel.HIGH_SECURITYLEVEL; }
        }

        public string ServiceResponseString
        {
            get { return _serviceResponsError; }
            set
            {
                _serviceResponsError = value;
                RaisePropertyChanged(() => ServiceResponseString);
            }
        }

        /// <summary>
        /// The event args given to the second constructor. They are stored after
        /// InitializeRegistration has run, because that method resets _clientArgs to null.
        /// </summary>
        public System.EventArgs ClientArgs
        {
            get { return _clientArgs; }
            set { _clientArgs = value; }
        }

        /// <summary>
        /// Set to OK by FinishRegistration and to Cancel by FlagRegistrationForLater and
        /// CancelWindow. CloseDialog leaves whatever value is already here.
        /// </summary>
        public System.Windows.Forms.DialogResult DialogResult { get; protected set; }

        public RegistrationWizardBase CurrentViewModel
        {
            get { return _registrationPageVm; }
            set
            {
                _registrationPageVm = value;
                // Raised by name rather than by expression. Renaming this property means changing
                // that string as well.
                RaisePropertyChanged("CurrentViewModel");
            }
        }

        /// <summary>
        /// Set by NavigateForward and read by NavigatgeBackward to choose the page to return to.
        /// </summary>
        public RegistrationWizardBase PreviousPageViewModel { get; set; }

        /// <summary>
        /// The same object as _data, so pages and this class share one instance. Replacing it here
        /// also replaces what _data refers to.
        /// </summary>
        public Model.RegistrationData RegistrationInformation
        {
            get { return _data; }
            protected set { _data = value; }
        }

        public bool HasIntuitId
        {
            get { return _hasintuitid; }
            set
            {
                _hasintuitid = value;
                RaisePropertyChanged(() => HasIntuitId);
            }
        }

        public bool PreExistingAccount
        {
            get { return _preexistinguser; }
            set
            {
                _preexistinguser = value;
                RaisePropertyChanged(() => PreExistingAccount);
            }
        }

        public bool VaultSkipped
        {
            get { return _vaultskipped; }
            set
            {
                _vaultskipped = value;
                RaisePropertyChanged(() => VaultSkipped);
            }
        }

        public bool VaultExists
        {
            get { return _vaultExists; }
            set
            {
                _vaultExists = value;
                RaisePropertyChanged(() => VaultExists);
            }
        }

        public bool VaultIsOpen
        {
            get { return _vaultOpen; }
            set
            {
                _vaultOpen = value;
                RaisePropertyChanged(() => VaultIsOpen);
            }
        }

        /// <summary>
        /// The setter forces CountryIsCanada to the opposite value and raises no change event.
        /// InitializeRegistration writes both fields straight from two separate QMenu queries, so
        /// they are certain to be opposites only after this setter has run.
        /// </summary>
        public bool CountryIsUS
        {
            get { return _countryIsUS; }
            set
            {
                _countryIsUS = value;
                _countryIsCanada = !_countryIsUS;
            }
        }
        public bool CountryIsCanada
        {
            get { return _countryIsCanada; }
        }

        public bool SignUpFailed
        {
            get { return _signupfail; }
            set
            {
                _signupfail = value;
                RaisePropertyChanged(() => SignUpFailed);
            }
        }

        public bool UPSCallFailed
        {
            get { return _upsCallFailed; }
            set
            {
                _upsCallFailed = value;
                RaisePropertyChanged(() => UPSCallFailed);
            }
        }

        /// <summary>
        /// Filled by CheckUPSResponse after a profile update. This and the two sign-up error
        /// getters below raise no change events, so pages must read them after the call they depend
        /// on.
        /// </summary>
        public string UPSErrorMessage
        {
            get { return _upsErrorMessage; }
        }

        public IUSERROR SignUpError
        {
            get { return _signUpError; }
        }

        public string SignUpErrorMessage
        {
            get { return _signUpErrorMessage; }
        }

        public bool SignInFailed { get; set; }

        public bool VaultPasswordInvalid
        {
            get { return _vaultPasswordInvalid; }
            set
            {
                _vaultPasswordInvalid = value;
                RaisePropertyChanged(() => VaultPasswordInvalid);
            }
        }

        public IAuth Vault
        {
            // Resolved from the IoC container under a string key on every access, with no caching.
            get { return IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth"); }
        }

        public InsideQuicken.QMenu MenuInterface
        {
            // The QMenu created in InitializeRegistration. UpdateUserInfo asks it for the country
            // when building an address.
            get { return _qMenu; }
        }

        public string DialogTitle
        {
            get { return _dialogTitle; }
            set
            {
                _dialogTitle = value;
                RaisePropertyChanged(() => DialogTitle);
            }
        }

        public bool ExistingUserSignIn { get; set; }

        public bool ShowGarmevoLogo
        {
            get { return showGarmevoLogo; }
            set
            {
                showGarmevoLogo = value;
                RaisePropertyChanged(() => ShowGarmevoLogo);
            }
        }

        public bool IAMMigratedUser
        {
            get { return _IAMMigratedUser; }
        }

        public bool OIIUsedAsVaultPassword
        {
            get { return _OIIUsedAsVaultPassword; }
        }

        public string OIIUserName
        {
            get { return _OIIUserName; }
            set { _OIIUserName = value; }
        }

        /// <summary>
        /// Stores the callback and initializes. RegType is not assigned and ClientArgs stays null
        /// with this constructor.
        /// </summary>
        public RegistrationViewModel(bool isSynchUser, System.Action<RegistrationViewModel> registrationCompletedAction = null)
        {
            this.registrationCompletedAction = registrationCompletedAction;
            this.InitializeRegistration(isSynchUser);
        }

        public RegistrationViewModel(bool isSynchUser, System.EventArgs e, System.Action<RegistrationViewModel> registrationCompletedAction = null)
        {
            ConnLogAdd("Entering RegistrationViewModel constructor", 1);
            this.registrationCompletedAction = registrationCompletedAction;
            RegType = RegFlowSelection.RegistrationType.E_REGISTRATION_TYPE_INVALID;
            // Only SignupEventArgs carry a registration type and user state. Any other args, or
            // null, leave RegType at INVALID and leave UserName and UserSignedUp unset.
            var signUpArgs = e as Garmevo.Interface.App.SignupEventArgs;
            if (signUpArgs != null)
            {
                RegType = signUpArgs.RegType;
                UserName = signUpArgs.UserName;
                UserSignedUp = signUpArgs.UserSignedUp;
            }
            this.InitializeRegistration(isSynchUser);
            _clientArgs = e;
            ConnLogAdd("Leaving RegistrationViewModel constructor", 1);
        }

        /// <summary>
        /// Resolves the app manager on every call and tags each entry with this class's name. Every
        /// call in this class uses severity 1.
        /// </summary>
        private void ConnLogAdd(string message, short severity)
        {
            var manager = IoC.Resolve<Intuit.Dalvevik.Quicken.Capabilities.App.IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            manager.AddConnLogMsg(message, severity, "RegistrationViewModel");
        }

        /// <summary>
        /// Runs the current page's cleanup first. It then drops the completion callback unless a
        /// disaster restore is in progress. Every closing method checks the callback for null, so
        /// after this they close without calling back.
        /// </summary>
        public void UnRegister()
        {
            var currentVm = CurrentViewModel;
            if (currentVm != null)
                currentVm.CloseCleanup();

            if (!CQWAppManager.Instance().GetInDisasterRestore())
            {
                registrationCompletedAction = null;
            }
        }

        /// <summary>
        /// InitializeViewModel must run before _data.IsSynchUser is set, because it is what creates
        /// _data. The contact download is started last and runs asynchronously, so
        /// ContactMessageToShow may still be empty when the first page binds.
        /// </summary>
        private void InitializeRegistration(bool isSyncUser)
        {
            ConnLogAdd("Entering RegistrationViewModel InitializeRegistration", 1);
            DialogTitle = RegistrationResources.GarmevoConnectedLabel;
            InitializeViewModel();
            _data.IsSynchUser = isSyncUser;
            VaultIsOpen = Vault.IsPasswordVaultOpen();
            VaultExists = Vault.IsPasswordVaultExist();
            PreExistingAccount = false;
            ExistingUserSignIn = false;
            _clientArgs = null;
            _qMenu = new InsideQuicken.QMenu();
            // The fields are written directly, so the setter's rule that keeps the two flags
            // opposite is not applied here.
            _countryIsUS = _qMenu.Country_US();
            _countryIsCanada = _qMenu.Country_CA();
            _secLevel = SignUpRequest.eSecurityLevel.HIGH_SECURITYLEVEL;
            // For example, a count of 0 gives false and any other count gives true.
            _hasValidAccount = CSyncInterface.Instance().GetValidAccountsCount() != 0;
            InitializeContactsInfo();

            ConnLogAdd("Leaving RegistrationViewModel InitializeRegistration", 1);
        }

        /// <summary>
        /// Gives a new dialog fresh data and a neutral transition page to show until
        /// InitializePages picks the real first page.
        /// </summary>
        private void InitializeViewModel()
        {
            ConnLogAdd("Entering RegistrationViewModel->InitializeViewModel", 1);
            RegistrationInformation = new Model.RegistrationData();
            CurrentViewModel = new RegistrationTransitionPageViewModel(this);
            ConnLogAdd("Leaving RegistrationViewModel->InitializeViewModel", 1);
        }

        /// <summary>
        /// NEW_USER opens the intro page, PRODUCT_ACTIVATION opens activation, and UPGRADE opens
        /// upgrade options. UPGRADE_WITH_CARD, QCS_SERVICES and INVALID either move a signed-up
        /// user straight on, or go to sign-in or an error page. Any other RegType leaves the
        /// transition page in place.
        /// </summary>
        public void InitializePages()
        {
            ConnLogAdd("Entering RegistrationViewModel->InitializePages", 1);
            if (RegType == RegFlowSelection.RegistrationType.E_REGISTRATION_TYPE_NEW_USER)
            {
                CurrentViewModel = new RegistrationIntroPageViewModel(this);
            }
            else if (RegType == RegFlowSelection.RegistrationType.E_REGISTRATION_TYPE_PRODUCT_ACTIVATION)
            {
                CurrentViewModel = new RegistrationActivationViewModel(this);
            }
            else if (RegType == RegFlowSelection.RegistrationType.E_REGISTRATION_TYPE_UPGRADE)
            {
                CurrentViewModel = new RegistrationUpgradeOptionPageViewModel(this);
            }
            else if ((RegType == RegFlowSelection.RegistrationType.E_REGISTRATION_TYPE_UPGRADE_WITH_CARD) || (RegType == RegFlowSelection.RegistrationType.E_REGISTRATION_TYPE_QCS_SERVICES) || (RegType == RegFlowSelection.RegistrationType.E_REGISTRATION_TYPE_INVALID))
            {
                // Only a caller that passed both a non-blank user name and a signed-up state
                // reaches this path. The country and user name must be pushed before the lookup
                // and the profile read that follow.
                if (!string.IsNullOrWhiteSpace(UserName) && UserSignedUp)
                {
                    // Sends "CA" when the Canada flag is set and "US" otherwise, including when
                    // neither flag was set.
                    CSyncInterface.Instance().SetCountryVersionInfo(_countryIsCanada ? "CA" : "US");
                    Vault.SetAuthUserNameAndSignedUpState(UserName, true);
                    CSyncInterface.Instance().LookForWebFirstUser(UserName);
                    // Only a result of 1 (profile read with an email) takes the early path.
                    // Results of 0 and -1 fall through to the QCS check and the sign-in page.
                    if (GetSignedInUserInfo() == 1)
                    {
                        if (IsBothEntitlementPresent())
                        {
                            // Ask for the country selection.
                            CurrentViewModel = new RegistrationSelectUsOrCanadaViewModel(this);
                        }
                        else
                        {
                            // Ask the signed in user whether to create a cloud only or connected account.
                            CurrentViewModel = new RegistrationMobileOptPageViewModel(this);
                        }
                        // Returning here also skips the "Leaving" log entry.
                        return;
                    }
                }

                // If the app cannot make QCS calls, the user sees the activation error page
                // instead of a sign-in page they could not complete.
                if (!IoC.Resolve<Intuit.Dalvevik.Quicken.Capabilities.App.IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").CheckForCanMakeQCSCalls(true))
                {
                    ConnLogAdd("In RegistrationViewModel->InitializePages CheckForCanMakeQCSCalls failed", 1);
                    this.CurrentViewModel = new RegistrationActivationErrorViewModel(this);
                }
                else
                {
                    ConnLogAdd("In RegistrationViewModel->InitializePages CheckForCanMakeQCSCalls successful", 1);
                    // The second argument is true only for UPGRADE_WITH_CARD. The third is always
                    // false from this path.
                    this.CurrentViewModel = new RegistrationSignInPageNewViewModel(this, (RegType == RegFlowSelection.RegistrationType.E_REGISTRATION_TYPE_UPGRADE_WITH_CARD ? true : false), false);
                }
            }

            ConnLogAdd("Leaving RegistrationViewModel->InitializePages", 1);
        }

        /// <summary>
        /// Marks the IAM user as migrated before any check, so that call happens whatever the
        /// result. It returns 0 in the no-subscription state, -1 when the user is not signed in,
        /// and 1 after the profile is read with a non-null email and the user is marked signed up.
        /// Otherwise it returns 0.
        /// </summary>
        private int GetSignedInUserInfo()
        {
            CQWAppManager.Instance().SetIAMUserMigrated(true);
            if (IoC.Resolve<Intuit.Dalvevik.Quicken.Interface.App.IAuth>("Garmevo.Interface.Auth.IAuth").IsNoSubscrState())
            {
                return 0;
            }

            if (!IsUserSignedup())
            {
                return -1;
            }

            if (this.ReadUserInfo())
            {
                // Only null counts as missing here. An empty email string still leads to a result
                // of 1.
                if (RegistrationInformation.EmailAddress == null)
                {
                    return 0;
                }

                this.SetUserAsSignedUp();
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// An existing account or an existing-user sign-in only needs registration. A new user is
        /// signed up first, and RegisterProduct runs whatever the sign-up result was, with that
        /// result left in SignUpFailed and SignUpError.
        /// </summary>
        public void RegistrationStepTwoPage()
        {
            if (this.PreExistingAccount || ExistingUserSignIn)
            {
                this.RegisterProduct();
            }
            else
            {
                this.SignUpUser();
                this.RegisterProduct();
            }
        }

        /// <summary>
        /// Replaces the shared data with a new object. Unlike InitializeRegistration, this does not
        /// set IsSynchUser again, so the synch-based properties then see the new object's value.
        /// </summary>
        public void InitRegistrationInformation()
        {
            RegistrationInformation = new Model.RegistrationData();
        }

        /// <summary>
        /// DoWork runs on a pool thread. RunWorkerCompleted is raised through the synchronization
        /// context of the thread that called RunWorkerAsync, so on a UI thread the completion
        /// handler can update bound properties safely.
        /// </summary>
        private void InitializeContactsInfo()
        {
            contactInfoFileDownloader = new BackgroundWorker();
            contactInfoFileDownloader.DoWork += DownloadContactInfoFile;
            contactInfoFileDownloader.RunWorkerCompleted += AfterContactInfoFileDownload;
            contactInfoFileDownloader.RunWorkerAsync();
        }

        /// <summary>
        /// Runs after the download has finished. Because the worker wrote the field rather than the
        /// property, this is where the binding first learns of the new message.
        /// </summary>
        private void AfterContactInfoFileDownload(object sender, RunWorkerCompletedEventArgs e)
        {
            this.ShowContactInfo = !string.IsNullOrEmpty(contactMessageToShow);
            RaisePropertyChanged(() => ContactMessageToShow);
        }

        /// <summary>
        /// This method is required for qko because the sdk dll does not get loaded in the qko flow
        /// </summary>
        public void RefreshSupportContactInfo()
        {
            RaisePropertyChanged(() => ContactMessageToShow);
        }

        /// <summary>
        /// Runs on the worker thread and writes the backing field directly, so no change event is
        /// raised from that thread. If the call throws, BackgroundWorker passes the exception to
        /// the completion handler instead. The field then keeps its earlier value, null at first,
        /// and ShowContactInfo becomes false.
        /// </summary>
        private void DownloadContactInfoFile(object sender, DoWorkEventArgs e)
        {
            var contactinfoFileDownloader = AutoPatchFileDownloader.RuntimeConfigHelper.GetRuntimeConfigData();
            this.contactMessageToShow = contactinfoFileDownloader.CustomSupportMessage;
        }

        public bool AttemptVaultLogin()
        {
            // Marshals the password held in the shared data and tries to open the vault.
            // VaultPasswordInvalid is set either way, so a bound error message clears once a retry
            // succeeds.
            if (!Vault.OpenPasswordVault(Garmevo.Interface.Helpers.PasswordHelper.MarshallPasswordString(_data.VaultPassword)))
            {
                VaultPasswordInvalid = true;
                return false;
            }
            else
            {
                VaultPasswordInvalid = false;
                return true;
            }
        }

        public void ClearSignUpInfo()
        {
            Vault.ClearSignUpInfo();
        }

        /// <summary>
        /// Makes a new subscription request on every call. It returns false when the request fails,
        /// and the failure reason is discarded, or when the service does not report both
        /// entitlements.
        /// </summary>
        public bool IsBothEntitlementPresent()
        {
            bool isBothEntitlementPresent = false;
            var subClientService = new SubscriptionClientService(false);
            int pFailureReason = 0;
            if (subClientService.ExportProductInformationSubscrRequest(out pFailureReason))
            {
                if (subClientService.IsBothEntitlementPresent == true)
                {
                    isBothEntitlementPresent = true;
                }
            }
            return isBothEntitlementPresent;
        }

        /// <summary>
        /// Needs a successful request, an entitlement that is present and an entitlement date in
        /// the future. Any one of these missing gives false.
        /// </summary>
        public bool IsEntitlementDateValid()
        {
            bool isEntitlementValid = false;
            var subClientService = new SubscriptionClientService(false);
            int pFailureReason = 0;
            if (subClientService.ExportProductInformationSubscrRequest(out pFailureReason))
            {
                if (subClientService.IsEntitlementPresent == true && subClientService.IsEntitlementInFuture())
                {
                    isEntitlementValid = true;
                }
            }
            return isEntitlementValid;
        }

        private void OnCurrentWizardPartPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Cancels the window close when the current page does not allow it. CurrentViewModel must
        /// not be null here.
        /// </summary>
        public override void OnDialogWindowClosing(object sender, CancelEventArgs e)
        {
            e.Cancel = !CurrentViewModel.CanCancelWindow;
        }

        /// <summary>
        /// The handler is taken off the old page before it is replaced and added to the new one, so
        /// only the page being shown stays subscribed. The page passed as previous is what the next
        /// backward step returns to.
        /// </summary>
        public void NavigateForward(RegistrationWizardBase current, RegistrationWizardBase previous)
        {
            CurrentViewModel.PropertyChanged -= OnCurrentWizardPartPropertyChanged;
            CurrentViewModel = current;
            PreviousPageViewModel = previous;
            CurrentViewModel.PropertyChanged += OnCurrentWizardPartPropertyChanged;
        }

        public void NavigatgeBackward(RegistrationWizardBase ifnull)
        {
            CurrentViewModel.PropertyChanged -= OnCurrentWizardPartPropertyChanged;
            // Goes back to PreviousPageViewModel only when it exists and has a different type from
            // the current page; otherwise ifnull is used. For example, from a sign-in page with an
            // intro page as previous it returns to the intro. If the previous page is also a
            // sign-in page, or is null, it goes to ifnull. PreviousPageViewModel is not changed,
            // so repeated backward steps reach the same page.
            CurrentViewModel = this.PreviousPageViewModel != null && this.CurrentViewModel.GetType() != this.PreviousPageViewModel.GetType() ? (this.PreviousPageViewModel ?? ifnull) : ifnull;
            CurrentViewModel.PropertyChanged += OnCurrentWizardPartPropertyChanged;
        }

        /// <summary>
        /// Passes the flag on as the app manager's registration-in-progress state. OnIsBusySet
        /// sends the busy state here, so closing is blocked while work is running.
        /// </summary>
        public void RestrictClosingGarmevo(bool restrictClosingGarmevo)
        {
            CQWAppManager.Instance().SetRegistrationInProgress(restrictClosingGarmevo);
        }

        public void FlagRegistrationForLater()
        {
            // Only the new-user flow shows the navigator before the dialog closes.
            if (RegType == RegFlowSelection.RegistrationType.E_REGISTRATION_TYPE_NEW_USER)
            {
                CQWAppManager.Instance().DisplayNavigator();
            }

            SetRegistrationFlagForLater();
            // DialogResult is set before the close request and before the callback, so the
            // callback sees Cancel.
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.OnDialogWindowClosing(this, new CancelEventArgs
            {
                Cancel = true
            });
            this.RaiseRequestDialogClose();
            if (this.registrationCompletedAction != null)
            {
                this.registrationCompletedAction(this);
            }
        }

        /// <summary>
        /// Marks the user as registered and the first-use flow as complete before the dialog
        /// closes. Loading QCards and reloading the file happen only when a callback is still
        /// attached, so after UnRegister they are skipped. The navigator is shown in every case.
        /// </summary>
        public void FinishRegistration()
        {
            Vault.SetUserAsRegistered(true);
            Vault.FTUFlowComplete();
            CQWAppManager.Instance().SetFTUInProgress(false);
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.RaiseRequestDialogClose();
            if (this.registrationCompletedAction != null)
            {
                this.registrationCompletedAction(this);
                CQWAppManager.Instance().InitiateQCards();
                CQWAppManager.Instance().ReloadFile();
            }
            CQWAppManager.Instance().DisplayNavigator();

        }

        /// <summary>
        /// Closes without touching DialogResult, so the callback sees whatever value an earlier
        /// step left there.
        /// </summary>
        public void CloseDialog()
        {
            this.RaiseRequestDialogClose();
            if (this.registrationCompletedAction != null)
            {
                this.registrationCompletedAction(this);
            }
        }

        public void CancelWindow()
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.RaiseRequestDialogClose();
            if (this.registrationCompletedAction != null)
            {
                this.registrationCompletedAction(this);
            }
        }

        /// <summary>
        /// Uses _data.UserName. SignUpUser copies the email address into it before calling this,
        /// and ApplyUserProfileInformation fills it after a profile read.
        /// </summary>
        public void SetUserAsSignedUp()
        {
            Vault.SetAuthUserNameAndSignedUpState(_data.UserName, true);
        }

        private void SetCanadaRegID(string regID)
        {
            Vault.SetRegId(regID);
        }

        private void SetRegistrationFlagForLater()
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        /// <summary>
        /// A duplicate user name means an account already exists, so PreExistingAccount is set and
        /// the method returns true. HTTP_ERROR returns false without changing any error state. Any
        /// other code is wrapped in a SignUpResponse so that CheckIUSResponse can map it. For
        /// example, HTTP_ERROR_INVALID_EMAIL gives SignUpFailed true, error INVALID_IUS_EMAIL and a
        /// return of false.
        /// </summary>
        public bool CheckUser()
        {
            IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices").OAuthVersion = OAuthAPIVersion.V2;
            SignUpReturnCode checkResponse = IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices").CheckUsernameAvailability(_data.EmailAddress);
            if (checkResponse == SignUpReturnCode.SUCCESS_USER_DUPLICATE)
            {
                //This login user exists and in normal situation the user can't signup a duplicate user(same name) 
                PreExistingAccount = true;
                return true;
            }
            if (checkResponse == SignUpReturnCode.HTTP_ERROR)
            {
                return false;
            }
            else
            {
                // The wrapper carries no ResponseMessage, so any failure message comes from
                // resource text rather than from the server.
                SignUpResponse dummy = new SignUpResponse
                {
                    ResponseCodeEnum = checkResponse
                };
                return this.CheckIUSResponse(dummy);
            }
        }

        public bool SignUpUser()
        {
            // The email address is also the user name. SetUserAsSignedUp and later sign-ins read
            // _data.UserName.
            _data.UserName = _data.EmailAddress;

            SignUpResponse responseitem;

            IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices").OAuthVersion = OAuthAPIVersion.V2;
            // The request depends on the country, so _countryIsUS must be correct before the call.
            SignUpRequest requestinfo = _data.GetSignUpRequest(_countryIsUS);
            responseitem = IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices").SignUpUser(requestinfo);

            bool success = this.CheckIUSResponse(responseitem);
            if (success)
            {
                this.SetUserAsSignedUp();

                // A successful sign-up fills UserId only by reading the profile afterwards, and
                // only if no UserId is known yet.
                if (_data.UserId == null)
                {
                    //This is a work around for signup, it needs the data.userid which can not get from signup
                    this.ReadUserInfo();
                }
            }

            return success;
        }

        /// <summary>
        /// Like SignUpUser, but it builds the request from basic information only and always reads
        /// the profile after a success.
        /// </summary>
        public bool SignUpUserWithBasicInformation()
        {
            _data.UserName = _data.EmailAddress;

            SignUpResponse responseitem;

            IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices").OAuthVersion = OAuthAPIVersion.V2;
            SignUpRequest requestinfo = _data.GetSignUpRequestWithBasicInformation();
            responseitem = IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices").SignUpUser(requestinfo);

            bool success = this.CheckIUSResponse(responseitem);
            if (success)
            {
                this.SetUserAsSignedUp();
                this.ReadUserInfo();
            }

            return success;
        }

        /// <summary>
        /// Maps a sign-up return code to a failed flag, an IUSERROR and a message, and returns true
        /// only for SUCCESS and RECONFLICT_SUCCESS. It is static, so it writes no instance state.
        /// Password and sign-in failures share one message. A duplicate user counts as a failure
        /// here, and responseitem must not be null.
        /// </summary>
        public static bool GetErrorDetails(SignUpResponse responseitem, out bool bSignUpFailed, out IUSERROR errorCode, out string ErrorMessage)
        {
            if (responseitem.ResponseCodeEnum == SignUpReturnCode.HTTP_ERROR_PASSWORD || responseitem.ResponseCodeEnum == SignUpReturnCode.SIGN_IN_FAILED)
            {
                bSignUpFailed = true;
                errorCode = IUSERROR.INVALID_IUS_PASSWORD;
                ErrorMessage = RegistrationResources.SignUp_Failed_SubTitle2_password;
                return false;
            }
            else if (responseitem.ResponseCodeEnum == SignUpReturnCode.HTTP_ERROR_INVALID_EMAIL)
            {
                bSignUpFailed = true;
                errorCode = IUSERROR.INVALID_IUS_EMAIL;
                ErrorMessage = RegistrationResources.SignUp_Failed_SubTitle2_email;
                return false;
            }
            else if (responseitem.ResponseCodeEnum == SignUpReturnCode.HTTP_ERROR_TRANSPORT_NOTAVAILABLE)
            {
                bSignUpFailed = true;
                errorCode = IUSERROR.IUS_NO_INTERNET;
                ErrorMessage = RegistrationResources.SignUp_Failed_SubTitle2;
                return false;
            }
            else if (responseitem.ResponseCodeEnum == SignUpReturnCode.HTTP_ERROR_TRANSPORT_UNKNOWN)
            {
                bSignUpFailed = true;
                errorCode = IUSERROR.IUS_PROXY_ISSUE;
                ErrorMessage = RegistrationResources.SignUp_Failed_SubTitle2_proxy;
                return false;
            }
            else if (responseitem.ResponseCodeEnum == SignUpReturnCode.SUCCESS_USER_DUPLICATE)
            {
                bSignUpFailed = true;
                errorCode = IUSERROR.IUS_DUPLICATE_USER;
                ErrorMessage = "Username is already used";
                return false;
            }
            else if (responseitem.ResponseCodeEnum == SignUpReturnCode.SUCCESS || responseitem.ResponseCodeEnum == SignUpReturnCode.RECONFLICT_SUCCESS)
            {
                bSignUpFailed = false;
                errorCode = IUSERROR.IUS_SUCCESSFUL;
                ErrorMessage = "";
                return true;
            }
            else
            {
                bSignUpFailed = true;
                errorCode = IUSERROR.IUS_FAILED;
                // With no server message, USER_CANCEL gets the cancel text and every other code
                // gets the generic failure text. With a message, the code string and the message
                // are joined by a colon: code "E1" with message "bad" gives "E1:bad".
                if (responseitem.ResponseMessage == null)
                {
                    if (responseitem.ResponseCodeEnum == SignUpReturnCode.USER_CANCEL)
                    {
                        ErrorMessage = RegistrationResources.SignIn_Cancel;
                    }
                    else
                    {
                        ErrorMessage = RegistrationResources.SignUp_Failed_SubTitle2;
                    }
                }
                else
                {
                    ErrorMessage = responseitem.ResponseCodeString + ":" + responseitem.ResponseMessage;
                }

                return false;
            }
        }

        /// <summary>
        /// Starts out assuming failure and always copies the response code. BadRequest, NotFound
        /// and UnAuthourized get resource messages, and NoResponse fails with an empty message.
        /// Every other code, Success included, clears the failure flag. responseitem must not be
        /// null.
        /// </summary>
        public static void GetUPSErrorDetails(UPSResponse responseitem, out bool UPSCallFailed, out UPSResponseCode responseCode, out string errorMessage)
        {
            errorMessage = string.Empty;
            UPSCallFailed = true;
            responseCode = responseitem.eUPSResponse;

            if (responseitem.eUPSResponse == UPSResponseCode.BadRequest)
            {
                errorMessage = RegistrationResources.UPS_BadRequest;
            }
            else if (responseitem.eUPSResponse == UPSResponseCode.NotFound)
            {
                errorMessage = RegistrationResources.UPS_NotFound;
            }
            else if (responseitem.eUPSResponse == UPSResponseCode.UnAuthourized)
            {
                errorMessage = RegistrationResources.UPS_Unauthorized;
            }
            else if (responseitem.eUPSResponse == UPSResponseCode.NoResponse)
            {
                errorMessage = string.Empty;
            }
            else
            {
                UPSCallFailed = false;
            }
        }

        /// <summary>
        /// SignUpFailed is set through its property so bound pages update. The error code and
        /// message go into fields and raise no event.
        /// </summary>
        private bool CheckIUSResponse(SignUpResponse responseitem)
        {
            bool bSignUpFailed;
            IUSERROR errorCode;
            string ErrorMessage;
            bool bReturn = GetErrorDetails(responseitem, out bSignUpFailed, out errorCode, out ErrorMessage);
            SignUpFailed = bSignUpFailed;
            this._signUpError = errorCode;
            this._signUpErrorMessage = ErrorMessage;
            return bReturn;
        }

        /// <summary>
        /// The out arguments write the backing fields directly, so UPSCallFailed raises no
        /// PropertyChanged here.
        /// </summary>
        private void CheckUPSResponse(UPSResponse responseitem)
        {
            GetUPSErrorDetails(responseitem, out _upsCallFailed, out _upsCallResponseCode, out _upsErrorMessage);
        }

        public bool ReadSurveyInfo()
        {
            return true;
        }

        /// <summary>
        /// The request's success flag is ignored and this always returns true. Whatever the request
        /// left in _profileInformation, null included, is applied, and ApplyUserProfileInformation
        /// skips null.
        /// </summary>
        public bool ReadUserInfo()
        {
            UPSRestClientService upsService = new UPSRestClientService();
            upsService.GetUserProfileInformationRequest(out _profileInformation);
            this.ApplyUserProfileInformation();
            return true;
        }

        /// <summary>
        /// Copies the profile into the shared data and stores the user id in the vault. The email,
        /// phone and address sections are copied only when present, so data from a missing section
        /// keeps its earlier values.
        /// </summary>
        private void ApplyUserProfileInformation()
        {
            if (_profileInformation != null)
            {
                _data.UserName = _profileInformation.Username;
                _data.UserId = _profileInformation.UserID;
                Vault.SetUserId(_profileInformation.UserID);

                _data.ProfileId = _profileInformation.ID;
                if (_profileInformation.EmailInfo != null)
                {
                    _data.EmailAddress = _profileInformation.EmailInfo.Address;
                    _data.EmailIsPrimary = _profileInformation.EmailInfo.Primary;
                    _data.EmailAddressId = _profileInformation.EmailInfo.ID;
                }

                _data.FirstName = _profileInformation.FirstName;
                _data.LastName = _profileInformation.LastName;
                if (_profileInformation.PhoneInfo != null)
                {
                    _data.Phone = _profileInformation.PhoneInfo.Number;
                    _data.PhoneId = _profileInformation.PhoneInfo.ID;
                    _data.PhoneIsPrimary = _profileInformation.PhoneInfo.Primary;
                }
                if (_profileInformation.AddressInfo != null)
                {
                    _data.AddressIsPrimary = _profileInformation.AddressInfo.Primary;
                    _data.Address = _profileInformation.AddressInfo.Line1;
                    _data.AddressId = _profileInformation.AddressInfo.ID;
                    _data.City = _profileInformation.AddressInfo.City;
                    _data.State = _profileInformation.AddressInfo.State;
                    _data.Zip = _profileInformation.AddressInfo.ZipCode;
                    _data.AddressRecipientName = _profileInformation.AddressInfo.FullName;
                    // bool.ToString writes "True" or "False". UpdateUserInfo reads these back with
                    // bool.TryParse.
                    _data.AddressDefaultBilling = _profileInformation.AddressInfo.DefaultForBilling.ToString();
                    _data.AddressDefaultShipping = _profileInformation.AddressInfo.DefaultForShipping.ToString();
                }
                _data.UserType = _profileInformation.UserType;
            }
        }


        /// <summary>
        /// A failed read returns false, as if the profile were complete, and leaves
        /// _profileInformation as it was. Otherwise the profile is applied, and the result is true
        /// unless the data is valid and the address is not a placeholder. Valid data with a
        /// placeholder address therefore returns true.
        /// </summary>
        public bool IsUserProfileIncomplete()
        {
            UserProfileInformation userProfileInformation;
            UPSRestClientService upsService = new UPSRestClientService();
            bool bRet = upsService.GetUserProfileInformationRequest(out userProfileInformation);
            if (!bRet)
            {
                ConnLogAdd("In RegistrationViewModel->IsUserProfileIncomplete user profile read failed", 1);
                return false;
            }
            _profileInformation = userProfileInformation;
            this.ApplyUserProfileInformation();
            return !(_data.IsValid() && !RegistrationCompleteProfilePageViewModel.IsAddressPlaceholder(this._data.Address));
        }

        public bool IsUserSignedup()
        {
            return CSyncInterface.Instance().IsUserSignedIn();
        }

        /// <summary>
        /// Builds the registration request from the shared data and the loaded profile. The profile
        /// is updated only if one has been loaded. The update's result goes to UPSCallFailed and
        /// UPSErrorMessage, and the method itself always returns true.
        /// </summary>
        public bool RegisterProduct()
        {
            ConnLogAdd("Entering RegistrationViewModel->RegisterProduct", 1);
            var auth = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
            _data.GetRegistrationRequest(_countryIsUS, _profileInformation);

            var upsService = new UPSRestClientService();
            if (_profileInformation != null)
            {
                //Update users user type if currently missing or unknown
                if (string.IsNullOrWhiteSpace(_data.UserType) || string.CompareOrdinal(_data.UserType, "UNKNOWN") == 0)
                {
                    var userType = auth.GetUserType(false);
                    _profileInformation.UserType = userType;
                }

                var responseitem = upsService.UpdateUserProfileInformationRequest(_profileInformation);
                this.CheckUPSResponse(responseitem);
            }
            ConnLogAdd("Leaving RegistrationViewModel->RegisterProduct", 1);

            return true;
        }

        /// <summary>
        /// With isRegistrationInfo true, a new profile is built only from regData, so anything left
        /// empty in regData is not sent. This includes a whole email, phone or address section.
        /// </summary>
        public bool UpdateUserInfo(Model.RegistrationData regData, bool isRegistrationInfo = true)
        {
            var upsService = new UPSRestClientService();

            //discard current profile info
            if (!isRegistrationInfo)
            {
                // With isRegistrationInfo false, the stored profile is fetched fresh, and only the
                // zip code from regData is applied, and only when the profile already has an
                // address. A failed read, or one that leaves _profileInformation null, sends no
                // update and returns false.
                if (!upsService.GetUserProfileInformationRequest(out _profileInformation) || _profileInformation == null)
                {
                    ConnLogAdd("In RegistrationViewModel->UpdateUserInfo user profile read failed", 1);
                    return false;
                }

                if (_profileInformation.AddressInfo != null && !string.IsNullOrEmpty(regData.Zip))
                {
                    _profileInformation.AddressInfo.ZipCode = regData.Zip;
                }
            }
            else
            {
                _profileInformation = new UserProfileInformation();

                _profileInformation.Username = regData.UserName;
                _profileInformation.UserID = regData.UserId;
                _profileInformation.ID = regData.ProfileId;
                if (!string.IsNullOrEmpty(regData.EmailAddress))
                {
                    if (_profileInformation.EmailInfo == null)
                        _profileInformation.EmailInfo = new EmailInformation();
                    _profileInformation.EmailInfo.Address = regData.EmailAddress;
                    _profileInformation.EmailInfo.Primary = true;
                    _profileInformation.EmailInfo.ID = regData.EmailAddressId;
                }

                // PhoneInformation is newly created here, so Type is "MOBILE" unless the new
                // object already carries a type.
                if (!string.IsNullOrEmpty(regData.Phone))
                {
                    _profileInformation.PhoneInfo = new PhoneInformation();
                    _profileInformation.PhoneInfo.Primary = true;
                    _profileInformation.PhoneInfo.Number = regData.Phone;
                    _profileInformation.PhoneInfo.ID = regData.PhoneId;
                    if (string.IsNullOrEmpty(_profileInformation.PhoneInfo.Type))
                    {
                        _profileInformation.PhoneInfo.Type = "MOBILE";
                    }
                }
                _profileInformation.FirstName = regData.FirstName;
                _profileInformation.LastName = regData.LastName;

                bool addressFilled, cityFilled, stateFilled, zipFilled;
                addressFilled = !string.IsNullOrEmpty(regData.Address);
                cityFilled = !string.IsNullOrEmpty(regData.City);
                stateFilled = !string.IsNullOrEmpty(regData.State);
                zipFilled = !string.IsNullOrEmpty(regData.Zip);

                // The address section is created only when at least one of street, city, state or
                // zip has a value.
                if (addressFilled || cityFilled || stateFilled || zipFilled)
                {
                    _profileInformation.AddressInfo = new AddressInformation();
                    _profileInformation.AddressInfo.ID = regData.AddressId;
                    if (addressFilled)
                    {
                        _profileInformation.AddressInfo.Line1 = regData.Address;
                    }
                    if (cityFilled)
                    {
                        _profileInformation.AddressInfo.City = regData.City;
                    }
                    if (stateFilled)
                    {
                        _profileInformation.AddressInfo.State = regData.State;
                    }
                    // Country and Primary are set only when a street, city or state is present.
                    // Zip "12345" on its own gives an address with just its ID and zip code.
                    if (addressFilled || cityFilled || stateFilled)
                    {
                        if (MenuInterface.Country_US())
                        {
                            _profileInformation.AddressInfo.Country = RegistrationResources.Country_US;
                        }
                        else
                        {
                            _profileInformation.AddressInfo.Country = RegistrationResources.Country_CAN;
                        }
                        _profileInformation.AddressInfo.Primary = true;
                    }
                    if (zipFilled)
                    {
                        _profileInformation.AddressInfo.ZipCode = regData.Zip;
                    }

                    try
                    {
                        // bool.TryParse sets its out value to false when parsing fails, so the
                        // starting true never survives. "True" or "true" gives true; null, empty
                        // or any other text gives false.
                        bool b = true;
                        bool.TryParse(regData.AddressDefaultBilling, out b);
                        _profileInformation.AddressInfo.DefaultForBilling = b;
                        bool.TryParse(regData.AddressDefaultShipping, out b);
                        _profileInformation.AddressInfo.DefaultForShipping = b;
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }

            // Update failures are not reported through the return value, which is true once the
            // update is sent. Callers must check UPSCallFailed and UPSErrorMessage instead.
            var responseitem = upsService.UpdateUserProfileInformationRequest(_profileInformation);
            this.CheckUPSResponse(responseitem);

            return true;
        }

        /// <summary>
        /// Returns the raw service response without changing any state here. The caller has to pass
        /// it to GetErrorDetails to get flags and messages.
        /// </summary>
        public SignUpResponse SignInUser()
        {
            SignUpResponse responseitem;
            IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices").OAuthVersion = OAuthAPIVersion.V2;
            responseitem = IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices").SignInUser(_data.UserName, _data.Password);

            return responseitem;
        }

        /// <summary>
        /// Uses the data's user name, or the vault's signed-up user name when that is empty, and
        /// sends it with an empty password and the dataset id. With no user name and no signed-up
        /// user it returns true at once. Otherwise it returns the response's migrated flag, or
        /// false when the response is null.
        /// </summary>
        private bool CheckFENVARIOMigratedUser()
        {
            bool isMigratedUser = false;
            string password = string.Empty;
            string login = string.Empty;
            var authKit = IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices");
            authKit.OAuthVersion = OAuthAPIVersion.V2;
            var vault = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
            ulong qcsDatasetId = vault.GetQCSDatasetID();

            login = RegistrationInformation.UserName;
            if (string.IsNullOrEmpty(login))
            {
                if (vault.IsUserSignedup())
                {
                    login = vault.GetAuthUserName();
                }
                else
                {
                    //New user - for completeness
                    return true;
                }
            }

            QcsUserId newUserInfo = authKit.CreateWebMigrationRequest(login, password, qcsDatasetId.ToString());

            if (newUserInfo != null)
            {
                isMigratedUser = newUserInfo.UserMigrated;
            }
            return isMigratedUser;
        }

        /// <summary>
        /// Sends an empty login and password with the dataset id. It returns true only when a
        /// response comes back and its user-SID field is null.
        /// </summary>
        private bool CheckIfNewFENVARIOUser()
        {
            bool isNewUser = false;
            string password = string.Empty;
            string login = string.Empty;
            var authKit = IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices");
            authKit.OAuthVersion = OAuthAPIVersion.V2; ;
            var vault = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
            ulong qcsDatasetId = vault.GetQCSDatasetID();
            QcsUserId newUserInfo = authKit.CreateWebMigrationRequest(login, password, qcsDatasetId.ToString());

            if (newUserInfo != null && newUserInfo.intuitUserSid == null)
            {
                isNewUser = true;
            }
            return isNewUser;
        }

        /// <summary>
        /// The window position and size properties below only store the value and raise a change
        /// event.
        /// </summary>
        public int WindowLeft
        {
            get { return _left; }
            set
            {
                _left = value;
                RaisePropertyChanged(() => WindowLeft);
            }
        }

        public int WindowTop
        {
            get { return _top; }
            set
            {
                _top = value;
                RaisePropertyChanged(() => WindowTop);
            }
        }

        public int WindowHeight
        {
            get { return _height; }
            set
            {
                _height = value;
                RaisePropertyChanged(() => WindowHeight);
            }
        }

        public int WindowWidth
        {
            get { return _width; }
            set
            {
                _width = value;
                RaisePropertyChanged(() => WindowWidth);
            }
        }

        public bool FenvarioMigratedUser { get; set; }

        /// <summary>
        /// In full-screen mode only, the managed window is disabled and closing is blocked while
        /// busy, and both are undone when busy clears.
        /// </summary>
        protected override void OnIsBusySet()
        {
            base.OnIsBusySet();
            if (FullScreenMode)
            {
                NativeMethodsHelper.EnableWindow(RegistrationWizardBase.ManagedWindowHandle, !this.isBusy);
                RestrictClosingGarmevo(this.isBusy);
            }
        }

        private System.EventArgs _clientArgs;
        private string _signUpErrorMessage;
        private RegistrationWizardBase _registrationPageVm;
        private Model.RegistrationData _data;
        private string _serviceResponsError;
        private bool _hasintuitid;
        private bool _preexistinguser;
        private bool _signupfail;
        private bool _vaultskipped;
        private bool _vaultOpen;
        private bool _countryIsUS;
        private bool _countryIsCanada;
        private bool _vaultExists;
        private bool _vaultPasswordInvalid;
        private bool _hasValidAccount;
        private bool showContactInfo;
        /// <summary>
        /// Written from the download worker thread and read by the ContactMessageToShow getter on
        /// the UI thread.
        /// </summary>
        private string contactMessageToShow;
        private IUSERROR _signUpError;
        private InsideQuicken.QMenu _qMenu;
        private Garmevo.Interface.App.SignUpRequest.eSecurityLevel _secLevel;
        private string _dialogTitle;
        /// <summary>
        /// Called by every closing method when it is not null. UnRegister sets it to null to stop
        /// those calls.
        /// </summary>
        private System.Action<RegistrationViewModel> registrationCompletedAction;
        /// <summary>
        /// The one profile that ReadUserInfo, IsUserProfileIncomplete and UpdateUserInfo write, and
        /// that RegisterProduct and UpdateUserInfo send. Whichever of them ran last decides what
        /// the next update contains.
        /// </summary>
        private UserProfileInformation _profileInformation;
        private bool _upsCallFailed;
        private bool _IAMMigratedUser;
        private bool _OIIUsedAsVaultPassword;
        private BackgroundWorker contactInfoFileDownloader;
        private int _left;
        private int _top;
        private int _height;
        private int _width;
        private bool showGarmevoLogo;

    }
}
