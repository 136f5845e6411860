/*
 * Backs the first welcome page, which asks whether the user is new or existing. Both choices first
 * register the product and, when registration succeeded, record a sign-in tracking event. New
 * users are routed by version and entitlement to the done page, the product video page or the
 * mobile opt-in page. Existing users are marked as license-code registration and sent to the
 * upgrade option page.
 */
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using UserProfileManager.RestClient;
using QWClientUploader;

namespace UseCases.Registration.ViewModels.RegistrationPages
{
    public class RegistrationFUWelcomePageViewModel : RegistrationWizardBase
    {
        #region Constructor

        /// <summary>
        /// constructor
        /// </summary>
        public RegistrationFUWelcomePageViewModel(RegistrationViewModel vm) : base(vm)
        {
            ViewModelMain.ShowGarmevoLogo = true;
        }
        protected override void InitializeWizardViewModel()
        {
            InitializeCommandsAndRequests();
        }

        private void InitializeCommandsAndRequests()
        {
            NewUserCommand = new DelegateCommand(OnNewUserExecuted);
            ExistingUserCommand = new DelegateCommand(OnExistingUserExecuted);
        }
        #endregion // Constructor
        protected sealed override void InitializePropertyValidators()
        {

        }

        public override void CloseCleanup()
        {
        }

        #region CommandsAndRequests
        public DelegateCommand NewUserCommand { get; private set; }
        public DelegateCommand ExistingUserCommand { get; private set; }

        #endregion // CommandsAndRequests

        #region Event Handlers
        private void OnNewUserExecuted()
        {
            RegisterProduct();
            RegistrationWizardBase nextPage;

            // Skip Mobile Opt-in Page
            if (ViewModelMain.MenuInterface.DeluxeGoldMasterVersion())
            {
                // In this branch the REST product data is never consulted.
                nextPage = new RegistrationYouAreDonePageViewModel(ViewModelMain);
            }
            else
            {
                var restApiService = UPSRestClientService.Instance;
                // The product cache is reset just before IsSingleProduct is asked, so that check
                // runs against the reset cache.
                restApiService.ResetProductCache();

                //if it is User's very first entitled dataset, show upsell page
                if (restApiService.IsSingleProduct() && QuickenInteropNS.CQWAppManager.Instance().IsFirstDatasetByUser())
                {
                    // Only a single-product user on their first dataset reaches here: without a
                    // valid account they get the product video page, and with one they get the
                    // done page.
                    if (!ViewModelMain.HasValidAccount)
                    {
                        nextPage = new RegistrationProductVideoPageViewModel(ViewModelMain);
                    }
                    else
                    {
                        nextPage = new RegistrationYouAreDonePageViewModel(ViewModelMain);
                    }
                }
                else
                {
                    // Chosen when either the single-product check or the first-dataset check is
                    // false.
                    nextPage = new RegistrationMobileOptPageViewModel(ViewModelMain);
                }
            }
            ViewModelMain.NavigateForward(nextPage, this);
        }

        private void OnExistingUserExecuted()
        {
            RegisterProduct();
            // Set before the next page is constructed, so the license-code flow is already in
            // place when the upgrade option page is built.
            ViewModelMain.RegType = RegFlowSelection.RegistrationType.LicenseCodeRegistration;
            RegistrationWizardBase nextVM = new RegistrationUpgradeOptionPageViewModel(ViewModelMain);

            ViewModelMain.NavigateForward(nextVM, this);
        }

        private void RegisterProduct()
        {
            // The registration step runs first, and the tracking below happens only if it left the
            // product registered.
            ViewModelMain.RegistrationStepTwoPage();
            
            if (ViewModelMain.IsProductRegistered)
            {
                var authInterface = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
                var prevRegisteredGarmevoUser = authInterface.GetValueInGarmevoINI(
                    Resources.Strings.RegistrationResources.UPSIniFileSectionName,
                    Resources.Strings.RegistrationResources.UPSIniFileKey_prevGarmevoUser);
                // For example, data file id 12, installation id 34 and a stored INI value of 1
                // give "signIn;datafile_id:12;install_id:34;tenure:1".
                var trackString =
                    $"signIn;datafile_id:{GarmevoUserInfo.GarmevoDataFileId};install_id:{GarmevoUserInfo.InstallationId};tenure:{prevRegisteredGarmevoUser}";
                IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker").TrackMandatoryEvent(trackString);
            }
        }
        #endregion // Event handlers
    }
}
