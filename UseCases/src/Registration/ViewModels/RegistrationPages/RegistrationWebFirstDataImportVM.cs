/*
 * Backs the page shown while the first data import runs. Creating the page starts a background
 * sync through the app manager on a worker thread. When the worker completes, the close
 * restriction is lifted and the forward command moves to the setup-complete page without user
 * input. The user name is filled from the auth layer when blank, then used to build the file label
 * shown on the page.
 */
using System.ComponentModel;
using System.Threading;
using Garmevo.Capabilities.App;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using QuickenInteropNS;

namespace UseCases.Registration.ViewModels.RegistrationPages
{
    public class RegistrationWebFirstDataImportVM : RegistrationWizardBase
    {
        /// <summary>
        /// Field initializers run before the base constructor, so this worker already exists when
        /// the base calls InitializeWizardViewModel, which starts it.
        /// </summary>
        BackgroundWorker syncWorker = new BackgroundWorker();
        public AutoResetEvent doStuffEvent = new AutoResetEvent(false);
       
        /// <summary>
        /// constructor
        /// </summary>
        public RegistrationWebFirstDataImportVM(RegistrationViewModel vm) : base(vm)
        {
            ViewModelMain.ShowGarmevoLogo = true;
            ViewModelMain.RestrictClosingGarmevo(false);
            var vmMain = ViewModelMain;
            var authInterface = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
            if (string.IsNullOrEmpty(vmMain.RegistrationInformation.UserName) && authInterface.IsUserSignedup())
            {
                vmMain.RegistrationInformation.UserName = authInterface.GetAuthUserName();
            }
            // For a user name of jdoe, this gives "jdoe's Personal Finance".
            FileInformation = vmMain.RegistrationInformation.UserName + "'s Personal Finance";
        }

        protected override void InitializeWizardViewModel()
        {
            InitializeCommandsAndRequests();
        }

        protected sealed override void InitializePropertyValidators()
        {
        }

        public override void CloseCleanup()
        {
        }

        /// <summary>
        /// Initializes all command and commands requests
        /// </summary>
        private void InitializeCommandsAndRequests()
        {
            NavigateForwardCommand = new DelegateCommand(OnForwardCommand);
            //set up background sync
            syncWorker.DoWork += OnSyncWork;
            syncWorker.RunWorkerCompleted += OnSyncWorkSucceed;
            // The sync starts from within the base constructor, before this class's own
            // constructor body has run.
            syncWorker.RunWorkerAsync();
        }

        public string FileInformation { get; set; }

        /// <summary>
        /// It's time to move on to the final setup window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSyncWorkSucceed(object sender, RunWorkerCompletedEventArgs e)
        {
            // Reached after DoWork returns, on the context that called RunWorkerAsync. Executing
            // the command here advances the wizard automatically.
            ViewModelMain.RestrictClosingGarmevo(false);
            NavigateForwardCommand.Execute(null);
        }



        private void OnSyncWork(object sender, DoWorkEventArgs e)
        {
            ViewModelMain.RestrictClosingGarmevo(true);
            CQWAppManager.Instance().StartBackgroundSync();
        }

        #region PropertyChanged Event Handlers

        public void OnCurrentWizardPartPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        #endregion // PropertyChanged Event Handlers

        private void OnForwardCommand()
        {
            var nextVM = new RegistrationWebFirstSetupCompleteVM(ViewModelMain);

            ViewModelMain.NavigateForward(nextVM, this);
        }

        #region CommandsAndRequests



        public DelegateCommand NavigateForwardCommand { get; private set; }
        #endregion // CommandsAndRequests

    }
}
