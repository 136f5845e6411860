/*
 * Lets the user choose whether to sync to mobile and, if so, name the cloud account, then
 * registers the cloud user and routes onward. The constructor fills in a default account name from
 * the registration user name. It also builds a DatasetNameValidator tied to the current QCS
 * dataset ID, which serves both name validation and the video-page check. IsMobileOpted is toggled
 * by SyncButtonClick or through IsNonMobile, and each change re-evaluates NavigateForwardCommand.
 * On forward, the page registers the user, records the choice or syncs cloud data depending on the
 * data-file kind, and then picks the product video, completion or sign-in page.
 */
using System;
using System.Collections.Generic;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Garmevo.Interface.Validation;
using UseCases.Registration.Resources.Strings;
using UseCases.Registration.Model;
using Garmevo.Interface;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using QuickenInteropNS;
using Intuit.Dalvevik.Quicken.Capabilities.Datasets;
using InsideQuicken;
using UserProfileManager.RestClient;

namespace UseCases.Registration.ViewModels.RegistrationPages
{
    internal class RegistrationMobileOptPageViewModel : RegistrationWizardBase
    {
        #region Private fields
        /// <summary>
        /// This is the same object as the main view model's RegistrationInformation; its UserName
        /// and Zip are read again when the user moves forward.
        /// </summary>
        private readonly RegistrationData registrationInformation;
        private string cloudAccountName;
        private readonly DatasetNameValidator datasetNameValidator;
        private string preferredAggregatorSelected;
        #endregion

        #region Public properties

        public RegistrationMobileOptPageViewModel(RegistrationViewModel vm)
            : base(vm)
        {
            ViewModelMain.ShowGarmevoLogo = false;
            registrationInformation = vm.RegistrationInformation;
            vm.DialogTitle = RegistrationResources.MobileAppRegistrationLebel;
            IsMobileOpted = false;
            ViewModelMain.RestrictClosingGarmevo(true);
            // IsBusy is raised around the synchronous account-name lookup and validator creation,
            // and cleared again before the constructor returns.
            ViewModelMain.IsBusy = true;
            cloudAccountName = CSyncInterface.Instance().GetCloudAccountName(registrationInformation.UserName);
            var auth = IoC.Resolve<IAuth>("Quicken.Interface.Auth.IAuth");
            // The validator is bound to the QCS dataset ID read once here; later name checks and
            // the Windows dataset count all use this instance.
            datasetNameValidator = new DatasetNameValidator(auth.GetQCSDatasetID());
            ViewModelMain.IsBusy = false;
            // At Registration, users are not offered a preferred aggregator selection; the default is used.
            preferredAggregatorSelected = "DEFAULT";
        }
        public RegistrationData RegistrationInformation
        {
            get { return registrationInformation; }
        }

        /// <summary>
        /// The auto-property raises no notification itself; OnSyncButtonClicked and the IsNonMobile
        /// setter raise the change and refresh the forward command.
        /// </summary>
        public bool IsMobileOpted { get; set; }

        /// <summary>
        /// IsNonMobile is the inverse view of IsMobileOpted. Its setter raises a change for
        /// IsMobileOpted only.
        /// </summary>
        public bool IsNonMobile 
        { 
            get
            {
                return !(IsMobileOpted);
            }
            set
            {
                IsMobileOpted = !value;
                RaisePropertyChanged(() => IsMobileOpted);
                // This requires InitializeWizardViewModel to have run, because
                // NavigateForwardCommand is first assigned there; the same applies to the
                // CloudAccountName setter.
                NavigateForwardCommand.RaiseCanExecuteChanged();
            }
        }
        public string CloudAccountName
        {
            get { return cloudAccountName; }
            set
            {
                cloudAccountName = value;

                RaisePropertyChanged(() => CloudAccountName);

                // Forward availability is refreshed on every edit, because when the user has opted
                // in, the account name must pass validation.
                NavigateForwardCommand.RaiseCanExecuteChanged();

            }
        }
        #endregion

        protected sealed override void InitializePropertyValidators()
        {
            // Registers ValidateCloudAccountName as the only rule for the CloudAccountName
            // property; a null or empty result means the name is acceptable.
            PropertyValidators.Add(
                new PropertyValidator<RegistrationMobileOptPageViewModel>(
                    this,
                    "CloudAccountName",
                    new List<Func<RegistrationMobileOptPageViewModel, string>> { ValidateCloudAccountName },
                    "CloudAccountName"));
        }

        private string ValidateCloudAccountName(RegistrationMobileOptPageViewModel mobileOptInViewmodel)
        {
            // Returns the validator's error text for the current name; CanNavigateForwardExecute
            // treats only null or empty as valid.
            return datasetNameValidator.ValidateDatasetName(mobileOptInViewmodel.CloudAccountName);
        }

        /// <summary>
        /// Any initializations needed for the wizard itself. This gets called whenever the
        /// view model gets set as the active view model in the wizard.
        /// </summary>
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
            this.SyncButtonClick = new DelegateCommand(OnSyncButtonClicked);
        }

        /// <summary>
        /// Request to navigate forward from this view model
        /// </summary>
        public DelegateCommand NavigateForwardCommand { get; private set; }

        public DelegateCommand SyncButtonClick { get; private set; }

        private void OnSyncButtonClicked()
        {
            // Each click flips the choice; for example, false becomes true, and from then on the
            // account name must validate before moving forward.
            IsMobileOpted = !IsMobileOpted;
            RaisePropertyChanged(() => IsMobileOpted);
            NavigateForwardCommand.RaiseCanExecuteChanged();
        }

        public bool CanNavigateForwardExecute()
        {
            // Mobile upgraders can always move forward, skipping both the name check and the busy
            // check.
            if(ViewModelMain.IsMobileUpgrader)
            {
                return true;
            }

                // When opted in, an invalid name yields non-empty error text and disables forward.
                // When not opted in, forward depends only on IsBusy.
                return IsMobileOpted ? (string.IsNullOrEmpty(ValidateCloudAccountName(this)) && !ViewModelMain.IsBusy)
                                        : !ViewModelMain.IsBusy;
        }

        /// <summary>
        /// Checks whether the Product Video page should be shown: the user is signed up without a valid account,
        /// registration videos are enabled, there is a single product and a single Windows data set.
        /// </summary>
        /// <returns>True if the Product Video page should be shown</returns>
        public bool CanNavigateToVideoPage()
        {
            bool canNavigateToVideoPage = false;
            // The conditions below short-circuit, so the REST IsSingleProduct call and the INI
            // read happen only when the user is signed up and has no valid account.
            var auth = IoC.Resolve<IAuth>("Quicken.Interface.Auth.IAuth");

            // Only when the user is signed up and has no valid account yet
            if (auth != null && auth.IsUserSignedup() && (ViewModelMain.HasValidAccount == false) &&
                    auth.IsRegVideoEnabled_INI("ProductVideos.ini", "Registration", "Enable") &&
                    new UPSRestClientService().IsSingleProduct())
            {
                // IsBusy brackets the Windows dataset count, which is reached only after all the
                // earlier conditions hold.
                ViewModelMain.IsBusy = true;
                // The count must be exactly one; zero or several datasets keep the result false.
                if (datasetNameValidator != null && datasetNameValidator.GetWindowsDataSetCount() == 1)
                {
                    canNavigateToVideoPage = true;
                }
                ViewModelMain.IsBusy = false;
            }
            return canNavigateToVideoPage;
        }

        /// <summary>
        /// Registers the cloud user with the mobile choice and moves on to the next registration page.
        /// </summary>
        private void OnNavigateForwardExecuted()
        {
            ViewModelMain.IsBusy = true;

            var auth = IoC.Resolve<IAuth>("Quicken.Interface.Auth.IAuth");

            // Register CloudUser
            CSyncInterface.Instance().RegisterCloudUser(registrationInformation.UserName, registrationInformation.Zip, IsMobileOpted ? CloudAccountName : "", preferredAggregatorSelected);

            // Track Behavior for windows DT FTU
            if (ViewModelMain.IsNonMobileDataFile)
            {
                var tracker = IoC.Resolve<IBehaviorTracker>("Quicken.Interface.App.IBehaviorTracker");
                // The tracked event text records whether the user chose mobile sync, as Y or N.
                tracker.TrackFeatureEvent(IsMobileOpted ? "syncToMobile;useMobile:Y" : "syncToMobile;useMobile:N");
                // Stores the opt-in choice as the default cloud sync preference for non-mobile
                // data files.
                CSyncInterface.Instance().SetDefCloudSyncPref(IsMobileOpted);
            }
            // Sync cloud data for mobile upgraders
            else if (ViewModelMain.IsQW2013MobileUpgrader)
            {
                ViewModelMain.IsBusy = false;
                // A cloud sync is started only when none is already running, to avoid starting a
                // second sync.
                if (!auth.IsSyncInProgress())
                {
                    QuickenInteropNS.CQWAppManager.Instance().SyncCloudData();
                }
            }

            // Busy is cleared before CanNavigateToVideoPage, which sets and clears IsBusy itself.
            ViewModelMain.IsBusy = false;
            RegistrationWizardBase whereToGo;
            // Routing order is the video page if its checks pass, then the completion page for
            // signed-up users, and otherwise a return to sign-in.
            if (CanNavigateToVideoPage())
            {
                {
                    whereToGo = new RegistrationProductVideoPageViewModel(ViewModelMain);
                }
            }
            // Go to Registration Complete
            else if(auth.IsUserSignedup())
            {
                whereToGo = new RegistrationYouAreDonePageViewModel(ViewModelMain);
            }
            else
            {
                // When the user is not signed up, the account flags are cleared and
                // InitRegistrationInformation is called before the sign-in page is built.
                ViewModelMain.HasIntuitId = false;
                ViewModelMain.PreExistingAccount = false;
                ViewModelMain.InitRegistrationInformation();
                whereToGo = new RegistrationSignInPageNewViewModel(ViewModelMain, false, false);
            }
            // The current page is passed as the origin of the forward navigation.
            ViewModelMain.NavigateForward(whereToGo, this);
        }
    }
}
