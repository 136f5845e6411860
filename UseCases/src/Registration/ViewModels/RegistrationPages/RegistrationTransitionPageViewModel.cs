/*
 * Backs a short holding page shown while the wizard builds its pages. The constructor marks the
 * main view model busy and starts a background worker that only sleeps for 500 ms. When the worker
 * completes, the pages are initialized and busy is cleared, so this page stays up for at least
 * half a second.
 */
using System.ComponentModel;
using System.Threading;
using Garmevo.Interface;

namespace UseCases.Registration.ViewModels.RegistrationPages
{
    /// <summary>
    /// Transition page shown while the wizard pages are initialized
    /// </summary>
    public class RegistrationTransitionPageViewModel : RegistrationWizardBase
    {
        #region Public Properties
        public string IntroTitle { get; set; }
        #endregion // Public Properties

        #region Constructor

        public RegistrationTransitionPageViewModel(RegistrationViewModel vm) : base(vm)
        {
            ViewModelMain.IsBusy = true;
            ViewModelMain.ShowGarmevoLogo = true;

            IntroTitle = Resources.Strings.RegistrationResources.Registration_Intro_Page_Title;

            var worker = new BackgroundWorker();

            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;

            worker.RunWorkerAsync();
        }

        /// <summary>
        /// BackgroundWorker raises this on the context that started it, so when the page is created
        /// on the UI thread, InitializePages runs there rather than on the worker thread.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ViewModelMain.InitializePages();
            ViewModelMain.IsBusy = false;
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The delay is the worker's only work; it holds the page for half a second before
            // completion fires.
            Thread.Sleep(500);
        }

        protected override void InitializeWizardViewModel()
        {
            InitializeCommandsAndRequests();
        }

        #endregion // Constructor


        #region Initializer Methods

        protected sealed override void InitializePropertyValidators()
        {
            // None
        }
        public override void CloseCleanup()
        {
        }

        #region Commands and Requests

        /// <summary>
        /// Initializes all command and commands requests
        /// </summary>
        private void InitializeCommandsAndRequests()
        {
            // none
        }

        #endregion // Commands and Requests

        #endregion // Initializer Methods

    }
}
