using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace UseCases.Registration.ViewModels.RegistrationPages
{
    public class RegistrationMigrationWelcomePageViewModel : RegistrationWizardBase
    {
        /// <summary>
        /// stores whether or not the user is a migrated IAM user
        /// </summary>
        private bool _IAMMigratedUser = false;
        private bool _OIIUsedAsVaultPassword;

        private Garmevo.Interface.App.RegFlowSelection.RegistrationType _regType;

        public RegistrationMigrationWelcomePageViewModel(RegistrationViewModel vm)
            : base(vm)
        {
            // The flags and registration type are copied from the parent view model once, at
            // construction; later changes on the parent are not picked up here.
            _IAMMigratedUser = vm.IAMMigratedUser;
            OIIUsedAsVaultPassword = vm.OIIUsedAsVaultPassword;
            _regType = vm.RegType;
            // Showing the logo is a change to the shared parent view model, so it stays in effect
            // for the pages that follow.
            ViewModelMain.ShowGarmevoLogo = true;
        }

        /// <summary>
        /// gets IAM migrated user flag
        /// </summary>
        public bool IAMMigratedUser
        {
            get
            {
                return _IAMMigratedUser;
            }
        }

        public bool OIIUsedAsVaultPassword
        {
            get { return _OIIUsedAsVaultPassword; }
            set
            {
                _OIIUsedAsVaultPassword = value;
                RaisePropertyChanged(() => OIIUsedAsVaultPassword);
            }
        }
        /// <summary>
        /// Command to move to the Next page
        /// </summary>
        public DelegateCommand NavigateForwardCommand
        {
            get;
            private set;
        }

        public override void CloseCleanup()
        {
        }

        /// <summary>
        /// Initialize property validator events
        /// </summary>
        protected sealed override void InitializePropertyValidators()
        {
            // do nothing currently
        }

        /// <summary>
        /// Initializes all commands and requests for the migration welcome page view model
        /// </summary>
        protected override void InitializeWizardViewModel()
        {
            // Commands are created from the base class's initialisation hook, not in the
            // constructor, so NavigateForwardCommand is null until the base class runs it.
            InitializeCommandsAndRequests();
        }

        /// <summary>
        /// Cancel is always allowed on this page.
        /// </summary>
        protected override bool CanCancelExecute()
        {
            return true;
        }

        protected override void OnCancelCommmandExecuted()
        {
            // destroy window
            ViewModelMain.CancelWindow();
        }
        
        /// <summary>
        /// This function initializes all commands and control view model interactions.
        /// </summary>
        private void InitializeCommandsAndRequests()
        {
            NavigateForwardCommand = new DelegateCommand(OnNavigateForwardExecuted);
        }

        /// <summary>
        /// Function called on Continue Button of this page.
        /// </summary>
        private void OnNavigateForwardExecuted()
        {
             RegistrationWizardBase childVM = null;
            // easySetup opens the sign-in page with true; easyTryNoOnlineService and unspecified
            // open it with false.
            if(_regType == Garmevo.Interface.App.RegFlowSelection.RegistrationType.easySetup)
            {
                childVM = new RegistrationSignInPageNewViewModel(ViewModelMain, true);
            }
            else if(_regType == Garmevo.Interface.App.RegFlowSelection.RegistrationType.easyTryNoOnlineService || _regType == Garmevo.Interface.App.RegFlowSelection.RegistrationType.unspecified)
            {
                childVM = new RegistrationSignInPageNewViewModel(ViewModelMain, false);
            }
            // For any other registration type childVM is still null when it reaches
            // NavigateForward.
            ViewModelMain.NavigateForward(childVM, this);
        }
    }
}
