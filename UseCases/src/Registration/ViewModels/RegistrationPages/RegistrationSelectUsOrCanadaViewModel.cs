/*
 * Lets the user pick the US or Canada, applies a matching license when the subscription service
 * holds both entitlements, and routes onward. The constructor preselects the country from the auth
 * service and keeps it in IsFileCountryUS so a later change can be detected. USSelected and
 * CASelected are kept as complements by their setters. On forward, gold master builds route only
 * by the AutoFileCreate INI flag. Other builds first handle a changed country by resetting the
 * running environment, deleting the access token and showing a modal sign-in. They then pick the
 * welcome, mobile-opt or completion page.
 */
using InsideQuicken;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Garmevo.Interface.GarmevoConfig;
using CyroLix.Authentication;
using Intuit.Dalvevik.Services.Authentication;
using CyroLix.SubscriptionInfo;
using System.Windows;
using UseCases.Registration.Resources.Strings;
using UseCases.SignIn.SingInCommon;

namespace UseCases.Registration.ViewModels.RegistrationPages
{
    /// <summary>
    /// Select US/Canada view model
    /// </summary>
    class RegistrationSelectUsOrCanadaViewModel : RegistrationWizardBase
    {
        /// <summary>
        /// The two backing fields are kept as complements by both property setters.
        /// </summary>
        bool uSSelected;
        bool cASelected;
        /// <summary>
        /// Created in the constructor; its entitlement flags and per-country SKU and expiry values
        /// are read again by SetCountrySpecificLicense.
        /// </summary>
        public SubscriptionClientService subsrRequest;

        public RegistrationSelectUsOrCanadaViewModel(RegistrationViewModel vm)
            : base(vm)
        {
            ViewModelMain.RestrictClosingGarmevo(true);
            ViewModelMain.ShowGarmevoLogo = false;
            subsrRequest = new SubscriptionClientService(false);
            var auth = IoC.Resolve<IAuth>("Quicken.Interface.Auth.IAuth");

            string country = auth.GetCountryName();
            // The match is exact and case-sensitive: only "us" selects the US, and any other
            // value, including null, selects Canada.
            USSelected = IsFileCountryUS = country == "us";
            // Assigning CASelected re-applies the complement already set by USSelected and raises
            // change notifications for both.
            CASelected = !USSelected;
            var resStatus = 0;
            // SKU names are filled only when the export succeeds and both US and Canada
            // entitlements exist; otherwise SkuNameUS and SkuNameCA stay null.
            if (subsrRequest.ExportProductInformationSubscrRequest(out resStatus))
            {
                if (subsrRequest.IsBothEntitlementPresent)
                {
                    // Update SkuName (In case Master changes)
                    SkuNameUS = CSyncInterface.Instance().GetQWSKUName(subsrRequest.SkuNameUS);
                    SkuNameCA = CSyncInterface.Instance().GetQWSKUName(subsrRequest.SkuNameCA);
                }
            }
        }

        /// <summary>
        /// Keeps the country detected at construction, so OnNavigateForwardExecuted can compare it
        /// with the user's final choice.
        /// </summary>
        public bool IsFileCountryUS { get; set; }

        public bool USSelected
        {
            get { return uSSelected; }

            set
            {
                uSSelected = value;
                // For example, setting USSelected to false makes CASelected true, so exactly one
                // country is always selected.
                cASelected = !uSSelected;

                RaisePropertyChanged(() => USSelected);
                RaisePropertyChanged(() => CASelected);
            }

                    
        }

        public bool CASelected
        {
            get { return cASelected; }
            set
            {
                cASelected = value;
                // This is the mirror of the USSelected setter; both raise notifications for both
                // properties.
                uSSelected = !cASelected;

                RaisePropertyChanged(() => CASelected);
                RaisePropertyChanged(() => USSelected);
            }

        }

        public string SkuNameUS { get; set; }

        public string SkuNameCA { get; set; }

        protected sealed override void InitializePropertyValidators()
        {
        }

        protected override void InitializeWizardViewModel()
        {
          InitializeCommandsAndRequests();
        }

        public override void CloseCleanup()
        {
        }

        private void InitializeCommandsAndRequests()
        {
            this.NavigateForwardCommand = new DelegateCommand(OnNavigateForwardExecuted, CanNavigateForwardExecute);
        }
        
        /// <summary>
        /// Request to navigate forward from this view model
        /// </summary>
        public DelegateCommand NavigateForwardCommand { get; private set; }

        /// <summary>
        /// When this method returns true, the NavigateForwardExecute method can be executed.
        /// </summary>
        /// <returns>True</returns>
        public bool CanNavigateForwardExecute()
        {
            // Forward is always enabled on this page because one country is always selected.
            return true;
        }

        /// <summary>
        /// Applies the selected country and moves on to the next registration page
        /// </summary>
        private void OnNavigateForwardExecuted()
        {
            ViewModelMain.IsBusy = true;
            // The license is applied before routing, so the country-specific license is set even
            // on the gold master path.
            SetCountrySpecificLicense();

            RegistrationWizardBase whereToGo;
            var _iAuth = IoC.Resolve<IAuth>("Quicken.Interface.Auth.IAuth");

            var autoFileCreate = _iAuth.GetValueInQuickenINI("Quicken", "AutoFileCreate");
            // Only the exact text "1" enables automatic file creation; any other value, such as
            // "0" or empty, gives false.
            bool isAutoFileCreate = autoFileCreate.CompareTo("1") == 0 ? true : false;

            var deluxeGoldMaster = ViewModelMain.MenuInterface.DeluxeGoldMasterVersion();
            // Gold master builds skip the country-change sign-in entirely.
            if (deluxeGoldMaster)
            {
                if(isAutoFileCreate && USSelected)
                {
                    // Resetting the INI value to "0" means a later pass through this page no
                    // longer routes to the welcome page.
                    _iAuth.SetValueInQuickenINI("Quicken", "AutoFileCreate", "0");
                    whereToGo = new RegistrationFUWelcomePageViewModel(ViewModelMain);
                }
                else
                {
                    whereToGo = new RegistrationYouAreDonePageViewModel(ViewModelMain);
                }
            }
            else
            {
                // Example: the detected country was US and the user picked Canada, so true differs
                // from false and the re-sign-in block runs.
                if (IsFileCountryUS != USSelected)
                {
                    //Update the country of the running Quicken environment
                    ConfigInfo.Instance.SetQuickenRunningEnvironment(USSelected ? "US" : "CAN", "");

                    var authenticationServices = IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices");

                    //Delete any previous OAuth token as part of toggling country & always default to force Sign-In
                    authenticationServices.DeleteAcessToken();

                    //After detecting a country change shows the sign-in dialog prompting to sign-in
                    IoC.UnRegister<IOAuthServices>("CyroLix.Authentication.IOAuthServices");
                    // The sign-in window prefills the registration user name, falling back to the
                    // name stored by the auth service when that is null or empty.
                    var _userName = ViewModelMain.RegistrationInformation.UserName;
                    if (string.IsNullOrEmpty(_userName))
                    {
                        _userName = _iAuth.GetAuthUserName();
                    }

                    // The OAuth version is set to the legacy web flow before the sign-in window is
                    // created.
                    authenticationServices.OAuthVersion = AuthenticationServices.OAuthAPIVersion.LegacyWebFlow;

                    // Any nonzero QCS dataset ID is reset to 0 before the inline sign-in.
                    if (QCSDataSetID.GetQCSDataSetID() != 0)
                    {
                        //Before inline sign-in reset the Intuit ID
                        QCSDataSetID.SetQCSDataSetID(0);
                    }

                    // Sign-in with username using Web view flow
                    SignInCommonWindow signInMain = new SignInCommonWindow(_userName, false);

                    // Set window as modal
                    Garmevo.Capabilities.Helper.ModalDialogHelper.SetParent(signInMain, true);

                    // Init Webview
                    signInMain.InitWebView();

                    // Dim the wizard 
                    var appManager = IoC.Resolve<Intuit.Dalvevik.Quicken.Capabilities.App.IQWAppManager>("Quicken.Interface.App.ICQWAppManager");
                    // The window is dimmed and the menu disabled just before the modal dialog, and
                    // both are restored in reverse order after it closes.
                    appManager.DimWindow(false);
                    EnableDisableMenu(false);

                    // ShowDialog blocks until sign-in closes; its result is not examined, and
                    // routing continues regardless.
                    signInMain.ShowDialog();

                    EnableDisableMenu(true);
                    appManager.DimWindow(true);
                }

                // This is the same auto-create rule as on the gold master path; it is evaluated
                // after any country-change sign-in.
                if (isAutoFileCreate && USSelected)
                {
                    _iAuth.SetValueInQuickenINI("Quicken", "AutoFileCreate", "0");
                    whereToGo = new RegistrationFUWelcomePageViewModel(ViewModelMain);
                }
                // Go to MobileOpt
                else if (!ViewModelMain.IsMobileUpgrader)
                {
                    // Users who are not mobile upgraders go on to choose mobile sync.
                    whereToGo = new RegistrationMobileOptPageViewModel(ViewModelMain);
                }
                // Go to Registration Complete
                else
                {
                    whereToGo = new RegistrationYouAreDonePageViewModel(ViewModelMain);
                }
            }
            // Busy is cleared only here, after any modal sign-in has returned.
            ViewModelMain.IsBusy = false;
            ViewModelMain.NavigateForward(whereToGo, this);          
        }

        // Sets license values suitable for the chosen country
        private void SetCountrySpecificLicense()
        {
            // Without both entitlements, nothing changes here: no license is set and CountryIsUS
            // is left as it was.
            if (subsrRequest.IsBothEntitlementPresent)
            {
                string country;
                if (USSelected)
                {
                    CSyncInterface.Instance().SetInstallLicense(subsrRequest.SkuNameUS, subsrRequest.Us_SubscriptionExpiresOn, subsrRequest.Us_SubscriptionActive);
                    country = "US";
                    ViewModelMain.CountryIsUS = true;
                }
                else
                {
                    CSyncInterface.Instance().SetInstallLicense(subsrRequest.SkuNameCA, subsrRequest.Ca_SubscriptionExpiresOn, subsrRequest.Ca_SubscriptionActive);
                    country = "CA";
                    ViewModelMain.CountryIsUS = false;
                }
                // The country code passed here is "US" or "CA", matching the branch that set the
                // license.
                CSyncInterface.Instance().SetCountryVersionInfo(country);
            }
        }
    }
}
