/*
 * Backs the page that plays a product video after registration and lets the user either finish or
 * go on to add an account. The constructor fills in the user name if needed, reads the video URL
 * from an INI file into WebAddress and records an auto-launch tracking event. The base constructor
 * has already run InitializeCommandsAndRequests, which creates the commands and subscribes to the
 * browser utility's connection-failure and certificate-error events. CloseCleanup disposes the web
 * control and removes the connection-failure handler. A connection failure raises an error flag
 * the view can bind to, and the retry command clears it and reloads. Both finishing commands
 * prepare the dataset, start the backup service and then complete registration.
 */
using System;
using System.Windows;
using Microsoft.Web.WebView2.Core;
using InsideQuicken;
using Garmevo.Interface;
using QuickenInteropNS;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using UseCases.Registration.Model;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;


namespace UseCases.Registration.ViewModels.RegistrationPages
{
    /// <summary>
    /// The "Thank You" page, also known as the "Add first account" page
    /// </summary>
    internal class RegistrationProductVideoPageViewModel : RegistrationWizardBase
    {
        /// <summary>
        /// This is the same object as the parent's RegistrationInformation, captured once in the
        /// constructor.
        /// </summary>
        private readonly RegistrationData _data;
        private string _webAddress;
        private string connectionErrorMessage;
        private bool connectionError;

        public RegistrationProductVideoPageViewModel(RegistrationViewModel vm) : base(vm)
        {
            ViewModelMain.ShowGarmevoLogo = true;
            ViewModelMain.RestrictClosingGarmevo(false);

            _data = vm.RegistrationInformation;
            vm.DialogTitle = Resources.Strings.RegistrationResources.YouAreDonePageLabel;
            var authInterface = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
            var skuName = authInterface.GetSkuName();
            // True only when the SKU name exactly equals one of the three listed values; any other
            // name, including null, gives false.
            ShowHBRFeatures = (skuName == "US_GARMEVO_HABRPM" || skuName == "hab" || skuName == "rpm");
            // The name is filled only when it is blank and the auth layer says the user has signed
            // up, so a name already entered in the wizard is kept.
            if (string.IsNullOrEmpty(ViewModelMain.RegistrationInformation.UserName) && authInterface.IsUserSignedup())
            {
                ViewModelMain.RegistrationInformation.UserName = authInterface.GetAuthUserName();
            }
            // get the product video URL
            VideoURL = authInterface.GetRegVideoURL_INI("PVIDEO.ini", "Registration", "URL");
            //Load the webpage
            if (!string.IsNullOrWhiteSpace(VideoURL))
            {
                // A blank or missing URL leaves WebAddress null.
                WebAddress = VideoURL;
            }
            var behaviorTracker = IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
            // With a VideoName entry of intro, this sends
            // "ProductVideoAutoLaunch;VideoName:intro". The INI file is read a second time to get
            // the name.
            var trackString = "ProductVideoAutoLaunch;" +
                              "VideoName:" + authInterface.GetRegVideoURL_INI("PVIDEO.ini", "Registration", "VideoName");
            behaviorTracker.TrackFeatureEvent(trackString);
        }
        public RegistrationData RegistrationInformation => _data;

        public string VideoURL { get;  set; }

        /// <summary>
        /// Change notification is raised on every set, even when the value is unchanged, so
        /// assigning the same URL again still notifies the view.
        /// </summary>
        public string WebAddress
        {
            get { return _webAddress; }
            set
            {
                _webAddress = value;
                RaisePropertyChanged(() => WebAddress);
            }
        }

        public string ConnectionErrorMessage
        {
            get => connectionErrorMessage;
            set
            {
                connectionErrorMessage = value;
                RaisePropertyChanged(() => ConnectionErrorMessage);
            }
        }

        public bool ConnectionError
        {
            get => connectionError;
            set
            {
                connectionError = value;
                RaisePropertyChanged(() => ConnectionError);
            }
        }
        protected sealed override void InitializePropertyValidators()
        {

        }

        protected override void InitializeWizardViewModel()
        {
            InitializeCommandsAndRequests();
        }

        public override void CloseCleanup()
        {
            WebBrowserUtility.DisposeWebControl_BeforeWindowClosing();
            UnsubscribeEvents();
        }

        public bool ShowHBRFeatures { get; set; }

        // This method will be called before the window is closed
        private void UnsubscribeEvents()
        {
            //Unsubscribe events
            WebBrowserUtility.QBrowserConnectionFailed -= WebBrowserUtility_QBrowserConnectionFailed;
        }

        /// <summary>
        /// Cancels the request that hit a server certificate error instead of continuing to the
        /// page.
        /// </summary>
        private void WebBrowserUtility_QBrowserCertificateError(object sender, CoreWebView2ServerCertificateErrorDetectedEventArgs e)
        {
            e.Action = CoreWebView2ServerCertificateErrorAction.Cancel;
        }

        /// <summary>
        /// The message is set before the flag, so a view that reacts to ConnectionError turning
        /// true already has the text.
        /// </summary>
        private void WebBrowserUtility_QBrowserConnectionFailed(object webBrowser, EventArgs e)
        {
            ConnectionErrorMessage = "Please check internet connection and try again.";
            ConnectionError = true;
        }

        public DelegateCommand ExecuteRetryOnConnectionErrorCommand { get; private set; }

        public bool CanNavigateForwardExecute()
        {
            // The user can finish the wizard anytime
            return true;
        }

        protected override bool CanCancelExecute()
        {
            return true;
        }

        protected override void OnCancelCommmandExecuted()
        {
            ViewModelMain.CancelWindow();
        }

        /// <summary>
        /// The URL is reassigned before reloading, in case WebAddress was cleared. The flag is
        /// lowered first, so a new failure during the reload can raise it again.
        /// </summary>
        private void OnRetryConnectionErrorExecuted()
        {
            if (!string.IsNullOrWhiteSpace(VideoURL))
            {
                WebAddress = VideoURL;
            }
            ConnectionError = false;
            WebBrowserUtility.webView_Reload();
            
        }

        #region Private Helpers
        /// <summary>
        /// Initializes all command and commands requests
        /// </summary>
        private void InitializeCommandsAndRequests()
        {
            //Commands
            FinishRegistrationCommand = new DelegateCommand(OnFinishRegistrationCommandExecuted, CanFinishRegistrationCommandExecute);
            AddAccountCommand = new DelegateCommand(OnAddAccountCommandExecuted, CanAddAccountCommandExecute);

            ExecuteRetryOnConnectionErrorCommand = new DelegateCommand(OnRetryConnectionErrorExecuted);
            //Observe Events
            WebBrowserUtility.QBrowserConnectionFailed -= WebBrowserUtility_QBrowserConnectionFailed;
            WebBrowserUtility.QBrowserConnectionFailed += WebBrowserUtility_QBrowserConnectionFailed;
            // As with the connection-failure handler above, removing before adding keeps at most
            // one subscription when this method runs more than once.
            WebBrowserUtility.QBrowserCertError -= WebBrowserUtility_QBrowserCertificateError;
            WebBrowserUtility.QBrowserCertError += WebBrowserUtility_QBrowserCertificateError;
       }

        #endregion // Private Helpers


        #region CommandsAndRequests

        public DelegateCommand FinishRegistrationCommand { get; private set; }

        public DelegateCommand AddAccountCommand { get; private set; }

        #endregion // CommandsAndRequests

        #region Public Helpers

        public bool CanFinishRegistrationCommandExecute()
        {
            return true;
        }
        #endregion // Public Helpers

        #region Event Handlers

        private void OnFinishRegistrationCommandExecuted()
        {
            // PrepareDatasetForFenvario runs synchronously, so IsBusy is set and cleared within the
            // same call. Any binding to IsBusy sees no gap between the two.
            ViewModelMain.IsBusy = true;
            CSyncInterface.Instance().PrepareDatasetForFenvario(RegistrationInformation.UserName,
                RegistrationInformation.Zip, ViewModelMain.EnteredMigrationFlow);
            ViewModelMain.IsBusy = false;

            // The backup service starts only after the dataset has been prepared.
            var qwAppManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            qwAppManager.InitializeBackupService();

            CompleteRegistration();
        }

        #endregion // Event Handlers

        #region Public Helpers

        public bool CanAddAccountCommandExecute()
        {
            return !ViewModelMain.IsBusy;
        }
        #endregion // Public Helpers

        #region Properties
        /// <summary>
        /// Resolved from the container on every access rather than cached.
        /// </summary>
        public IAuth AuthInterface => IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
        #endregion

        #region Event Handlers

        private void OnAddAccountCommandExecuted()
        {
            ViewModelMain.IsBusy = true;
            CSyncInterface.Instance().PrepareDatasetForFenvario(RegistrationInformation.UserName,
                RegistrationInformation.Zip, ViewModelMain.EnteredMigrationFlow);
            ViewModelMain.IsBusy = false;
            // Clears the page's web address before registration completes and the add-account flow
            // starts.
            WebAddress = "";
            var qwAppManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            qwAppManager.InitializeBackupService();

            CompleteRegistration();

            // Runs after registration has been finished, so the add-account flow starts with
            // registration already complete.
            AuthInterface.InvokeAddAccountFlow();
        }

        #endregion // Event Handlers

        #region Private Helpers

        /// <summary>
        /// Lifts the close restriction first, then tells the main view model to finish
        /// registration. Both finishing commands end here.
        /// </summary>
        private void CompleteRegistration()
        {
            ViewModelMain.RestrictClosingGarmevo(false);
            ViewModelMain.FinishRegistration();
        }

        #endregion // Private Helpers
    }
}
