/*
 * Runs the final "You are done" registration page. The constructor prepares the shared
 * registration state: it hides the logo, allows closing, sets the title, decides whether HBR
 * features show, and fills in a missing user name. Both the Finish and Add Account commands
 * prepare the dataset, start the backup service, and complete registration through the main view
 * model. Add Account then also starts the add-account flow.
 */
using InsideQuicken;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace UseCases.Registration.ViewModels.RegistrationPages
{
    /// <summary>
    /// ViewModel to handle the logic required for the "You are done" Registration Wizard Page.
    /// </summary>
    public class RegistrationYouAreDonePageViewModel : RegistrationWizardBase
    {
        private readonly UseCases.Registration.Model.RegistrationData _data;

        #region CTOR

        /// <summary>
        /// Constructor that takes a parent ViewModel
        /// </summary>
        public RegistrationYouAreDonePageViewModel(RegistrationViewModel vm)
            : base(vm)
        {
            ConnLogAdd("Entering RegistrationYouAreDonePageViewModel constructor", 1);
            ViewModelMain.ShowGarmevoLogo = false;
            ViewModelMain.RestrictClosingGarmevo(false);
            _data = vm.RegistrationInformation;
            vm.DialogTitle = UseCases.Registration.Resources.Strings.RegistrationResources.YouAreDonePageLabel;

            var auth = IoC.Resolve<IAuth>("Quicken.Interface.Auth.IAuth");

            var skuAsString = auth.GetSkuName();

            // Only the three SKU names "US_QUICKEN_HABRPM", "hab" and "rpm" turn on HBR features,
            // and matching is exact and case-sensitive.
            ShowHBRFeatures = skuAsString == "US_QUICKEN_HABRPM" ||
                              skuAsString == "hab" ||
                              skuAsString == "rpm";

            // A user name already entered is kept; the signed-in account name is used only when it
            // is empty.
            if (string.IsNullOrEmpty(ViewModelMain.RegistrationInformation.UserName) && auth.IsUserSignedup())
            {
                ViewModelMain.RegistrationInformation.UserName = auth.GetAuthUserName();
            }

            CanFinishRegistration = true;

            ConnLogAdd("Leaving RegistrationYouAreDonePageViewModel constructor", 1);
        }

        /// <summary>
        /// Every message is tagged with the fixed source name "RegistrationSignInPageNewViewModel".
        /// </summary>
        private static void ConnLogAdd(string message, short severity)
        {
            var cQWAppManager = IoC.Resolve<IQWAppManager>("Quicken.Interface.App.ICQWAppManager");
            cQWAppManager.AddConnLogMsg(message, severity, "RegistrationSignInPageNewViewModel");
        }

        #endregion

        #region Properties

        /// <summary>
        /// The Model being modified by this Page's logic
        /// </summary>
        public UseCases.Registration.Model.RegistrationData RegistrationInformation
        {
            get { return _data; }
        }

        /// <summary>
        /// Resolved again from the container on each access.
        /// </summary>
        public IAuth AuthInterface
        {
            get { return IoC.Resolve<IAuth>("Quicken.Interface.Auth.IAuth"); }
        }

        public bool ShowHBRFeatures { get; set; }

        public bool CanFinishRegistration { get; set; }
        #endregion

        #region Property Validation

        protected sealed override void InitializePropertyValidators()
        {
        }

        #endregion

        #region Overrides

        protected override void InitializeWizardViewModel()
        {
            InitializeCommandsAndRequests();
        }

        public override void CloseCleanup()
        {
        }

        #endregion

        #region Command and Request Support

        /// <summary>
        /// initialize the Command and Request objects needed for this ViewModel
        /// </summary>
        private void InitializeCommandsAndRequests()
        {
            FinishRegistrationCommand = new DelegateCommand(
                OnFinishRegistrationCommandExecuted, CanFinishRegistrationCommandExecute);

            AddAccountCommand = new DelegateCommand(
                OnAddAccountCommandExecuted, CanAddAccountCommandExecute);
        }

        #endregion


        #region FinishRegistration Command
        public DelegateCommand FinishRegistrationCommand
        {
            get;
            private set;
        }

        public bool CanFinishRegistrationCommandExecute()
        {
            return CanFinishRegistration;
        }

        /// <summary>
        /// CanFinishRegistration is false while this runs, so CanFinishRegistrationCommandExecute
        /// reports false until it is reset at the end. IsBusy is true only around dataset
        /// preparation.
        /// </summary>
        private void OnFinishRegistrationCommandExecuted()
        {
            ConnLogAdd("Entering RegistrationYouAreDonePageViewModel->OnFinishRegistrationCommandExecuted", 1);
            CanFinishRegistration = false;
            ViewModelMain.IsBusy = true;
            CSyncInterface.Instance().PrepareDatasetForFenvario(RegistrationInformation.UserName, RegistrationInformation.Zip, ViewModelMain.EnteredMigrationFlow);
            ViewModelMain.IsBusy = false;
            IoC.Resolve<IQWAppManager>("Quicken.Interface.App.ICQWAppManager").InitializeBackupService();
            CompleteRegistration();
            CanFinishRegistration = true;
            ConnLogAdd("Leaving RegistrationYouAreDonePageViewModel->OnFinishRegistrationCommandExecuted", 1);
        }
        #endregion

        #region AddAccount Command
        public DelegateCommand AddAccountCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Disabled only while the main view model is busy.
        /// </summary>
        public bool CanAddAccountCommandExecute()
        {
            return !ViewModelMain.IsBusy;
        }

        /// <summary>
        /// Invoke the Oss AddAccount Flow
        /// </summary>
        private void OnAddAccountCommandExecuted()
        {
            ConnLogAdd("Entering RegistrationYouAreDonePageViewModel->OnAddAccountCommandExecuted", 1);

            ViewModelMain.IsBusy = true;
            CSyncInterface.Instance().PrepareDatasetForFenvario(RegistrationInformation.UserName, RegistrationInformation.Zip, ViewModelMain.EnteredMigrationFlow);
            ViewModelMain.IsBusy = false;
            ViewModelMain.IsBusy = false;
            IoC.Resolve<IQWAppManager>("Quicken.Interface.App.ICQWAppManager").InitializeBackupService();
            CompleteRegistration();
            AuthInterface.InvokeAddAccountFlow();
            ConnLogAdd("Leaving RegistrationYouAreDonePageViewModel->OnAddAccountCommandExecuted", 1);
        }
        #endregion

        /// <summary>
        /// Closing is unblocked before FinishRegistration is called on the main view model.
        /// </summary>
        private void CompleteRegistration()
        {
            ConnLogAdd("Entering RegistrationYouAreDonePageViewModel->CompleteRegistration", 1);
            ViewModelMain.RestrictClosingGarmevo(false);
            ViewModelMain.FinishRegistration();

            ConnLogAdd("Leaving RegistrationYouAreDonePageViewModel->CompleteRegistration", 1);
        }
    }
}
