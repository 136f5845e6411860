/*
 * Backs the page shown after activation fails: it shows the logo, lets the window close, and
 * offers a retry and a support link. The try-again command is enabled only while the main view
 * model is not busy. It asks the app manager whether service calls can be made and, if so, moves
 * forward to a fresh sign-in page; otherwise the page stays where it is.
 */
using System.Diagnostics;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace UseCases.Registration.ViewModels.RegistrationPages
{
    /// <summary>
    /// The page shown when the activation fails
    /// </summary>
    public class RegistrationActivationErrorViewModel : RegistrationWizardBase
    {
        /// <summary>
        /// The base constructor has already run InitializeWizardViewModel, so both commands exist
        /// before this body runs.
        /// </summary>
        public RegistrationActivationErrorViewModel(RegistrationViewModel vm) : base(vm)
        {
            ViewModelMain.ShowGarmevoLogo = true;
            ViewModelMain.RestrictClosingGarmevo(false);
        }

        public DelegateCommand TryAgainCommand { get; private set; }
        public DelegateCommand SupportArticle { get; private set; }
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

        #region Private Helpers
        /// <summary>
        /// Initializes all command and commands requests
        /// </summary>
        private void InitializeCommandsAndRequests()
        {
            //Commands
            TryAgainCommand = new DelegateCommand(OnTryAgainCommandExecuted, CanTryCommandExecute);
            SupportArticle = new DelegateCommand(OnSupportArticle);
        }
        #endregion // Private Helpers

        #region Public Helpers

        public bool CanTryCommandExecute()
        {
            return !ViewModelMain.IsBusy;
        }
        #endregion // Public Helpers

        #region Event Handlers

        private void OnTryAgainCommandExecuted()
        {
            var appMgr = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");

            // When this check fails, no navigation happens and the user remains on this page.
            if (appMgr.CheckForCanMakeQCSCalls(true))
            {
                RegistrationWizardBase nextVM = new RegistrationSignInPageNewViewModel(ViewModelMain, false, false);

                ViewModelMain.NavigateForward(nextVM, this);
            }
        }
        private void OnSupportArticle()
        {
            // Opens the fixed support article with the system's default handler for the URL.
            Process.Start("https://support.vendor.example/unable-to-sign-in-unknown-error");
        }
        
        #endregion // Event Handlers
    }
}
