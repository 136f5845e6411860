using System;
using System.Windows;
using QuickenInteropNS;
using UseCases.Registration.Model;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Garmevo.Interface.GarmevoConfig;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using InsideQuicken;

namespace UseCases.Registration.ViewModels.RegistrationPages
{
	/// <summary>
	/// Registration page to show first set up complete as web first user
	/// </summary>
	public class RegistrationWebFirstSetupCompleteVM : RegistrationWizardBase
    {
        
        /// <summary>
        /// Set once from the shared wizard view model in the constructor; the page never replaces
        /// it, so RegistrationInformation always returns that same instance.
        /// </summary>
        private readonly RegistrationData _data;
        private String _webAddress;
        private String connectionErrorMessage;
        private bool connectionError;

        /// <summary>
        /// Initializes a new instance of the <see cref="RegistrationWebFirstSetupCompleteVM" /> class.
        /// </summary>
        /// <param name="vm">The view model shared across all registration view models.</param>
        public RegistrationWebFirstSetupCompleteVM(RegistrationViewModel vm)
            : base(vm)
        {
            // The logo is shown and closing is unrestricted on arrival, since setup is complete
            // and the user may close the window from this page.
            ViewModelMain.ShowGarmevoLogo = true;
            ViewModelMain.RestrictClosingGarmevo(false);
            _data = vm.RegistrationInformation;

            vm.DialogTitle = Resources.Strings.RegistrationResources.YouAreDonePageLabel;
            // Each visit starts with the error panel hidden until the web view reports a
            // connection failure.
            this.ConnectionError = false;

            String userName = ViewModelMain.RegistrationInformation.UserName;
            IAuth authinterface = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
            // Only when no user name was carried through the wizard and the auth service reports a
            // signed-up user is the name taken from auth; it is written back to the shared
            // registration data so later pages see it too.
            if (String.IsNullOrEmpty(userName)
                && authinterface.IsUserSignedup())
            {
                base.ViewModelMain.RegistrationInformation.UserName = authinterface.GetAuthUserName();
                userName = base.ViewModelMain.RegistrationInformation.UserName;
            }
            // UserName may still be null or empty here if neither the wizard nor the auth service
            // supplied one.
            this.UserName = userName;
            ViewModelMain.IsBusy = false;

            // check for Video URL
            VideoURL = authinterface.GetRegVideoURL_INI("PVIDEO.ini", "WebFirstWelcome", "URL");
            // A blank or missing INI entry leaves WebAddress untouched, so the web view keeps
            // whatever it had before.
            if (!string.IsNullOrWhiteSpace(VideoURL))
            {
                WebAddress = VideoURL;
            }

            // track the feature event in the behavior log
            IBehaviorTracker behaviorTracker = IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
            // Recorded once for each page instance, whether or not a video URL was found.
            behaviorTracker.TrackFeatureEvent("ProductVideo:WebFirst");
        }
        /// <summary>
        /// To capture url from PVIDEO.ini
        /// </summary>
        public string VideoURL
        {
            get; set;
        }
		
        /// <summary>
        ///  Url to be navigated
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

        /// <summary>
        /// Message to be shown on connection error
        /// </summary>
        public string ConnectionErrorMessage
	    {
		    get { return connectionErrorMessage; }
		    set
            {
                connectionErrorMessage = value;
				RaisePropertyChanged(() => ConnectionErrorMessage);
			}
	    }

        /// <summary>
        /// On connection error ret true
        /// </summary>
        public bool ConnectionError
        {
            get { return connectionError; }
            set
            {
                connectionError = value;
                RaisePropertyChanged(() => ConnectionError);
            }
        }

        /// <summary>
        /// Retry command on web connection error
        /// </summary>
        public DelegateCommand ExecuteRetryOnConnectionErrorCommand { get; private set; }

        /// <summary>
        /// Gets the registration data for the current registration loop types.
        /// </summary>
        public RegistrationData RegistrationInformation
        {
            get { return _data; }
        }

        /// <summary>
        /// Gets the auth interface.
        /// </summary>
        public IAuth AuthInterface => IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");

        /// <summary>
        /// To produce vanity Url
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Initializes the wizard view model.
        /// </summary>
        protected override void InitializeWizardViewModel()
        {
            InitializeCommandsAndRequests();
        }

        /// <summary>
        /// Initializes the property validators.
        /// </summary>
        protected override sealed void InitializePropertyValidators()
        {
        }

        /// <summary>
        /// Close cleanup
        /// </summary>
        public override void CloseCleanup()
        {
            // The web control is disposed before events are detached, as the method name requires
            // it to happen before the window closes.
            WebBrowserUtility.DisposeWebControl_BeforeWindowClosing();
            UnsubscribeEvents();
        }

        /// <summary>
        /// Initializes the commands and requests.
        /// </summary>
        private void InitializeCommandsAndRequests()
        {
            FinishWebFirstSetUp = new DelegateCommand(OnFinishWebFirstSetUp);
            ExecuteRetryOnConnectionErrorCommand = new DelegateCommand(OnRetryConnectionErrorExecuted);

            //Web view connection or load error events
            WebBrowserUtility.QBrowserConnectionFailed -= new WebBrowserUtility.QBrowserConnectionError(WebBrowserUtility_QBrowserConnectionFailed);
            WebBrowserUtility.QBrowserConnectionFailed += new WebBrowserUtility.QBrowserConnectionError(WebBrowserUtility_QBrowserConnectionFailed);
            WebBrowserUtility.QBrowserCertError -= new WebBrowserUtility.QBrowserCertificateError(WebBrowserUtility_QBrowserCertificateError);
            WebBrowserUtility.QBrowserCertError += new WebBrowserUtility.QBrowserCertificateError(WebBrowserUtility_QBrowserCertificateError);
        }

        /// <summary>
        /// Retry to connect to URL. If url is not provided, retry connecting to last URL.
        /// </summary>
        private void OnRetryConnectionErrorExecuted()
        {
            // The configured video URL is reassigned so a retry always reloads the video; with no
            // URL configured the reload repeats the last address.
            if (!string.IsNullOrWhiteSpace(VideoURL))
            {
                WebAddress = VideoURL;
            }
            // The error flag is cleared before reloading, so a failure during the reload sets it
            // again and shows the panel.
            this.ConnectionError = false;
            WebBrowserUtility.webView_Reload();
        }

        /// <summary>
        /// Unsubscribe events
        /// </summary>
        private void UnsubscribeEvents()
        {
            //Web view connection error events
            WebBrowserUtility.QBrowserConnectionFailed -= new WebBrowserUtility.QBrowserConnectionError(WebBrowserUtility_QBrowserConnectionFailed);
        }

        /// <summary>
        /// Let the web view apply its default handling on certificate errors
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CoreWebView2ServerCertificateErrorDetectedEventArgs"/> instance containing the event data.</param>
        private void WebBrowserUtility_QBrowserCertificateError(object sender, Microsoft.Web.WebView2.Core.CoreWebView2ServerCertificateErrorDetectedEventArgs e)
        {
            e.Action = Microsoft.Web.WebView2.Core.CoreWebView2ServerCertificateErrorAction.Default;
        }

        /// <summary>
        /// Connection error: show error message
        /// </summary>
        /// <param name="webBrowser">The web browser.</param>
        /// <param name="e">The <see cref="object"/> instance containing the event data.</param>
        private void WebBrowserUtility_QBrowserConnectionFailed(Object webBrowser, EventArgs e)
        {
            // The message is fixed English text and is set before the flag, so the panel already
            // holds its text when it becomes visible.
            this.ConnectionErrorMessage = "Please check internet connection and try again.";
            this.ConnectionError = true;
        }

        /// <summary>
        /// Determines whether this instance [can navigate forward execute].
        /// </summary>
        /// <returns>
        /// true if this instance is can navigate forward; otherwise, false.
        /// </returns>
        public bool CanNavigateForwardExecute()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the cancellation command can be executed.
        /// </summary>
        /// <returns>
        /// true if this instance [can cancel execute]; otherwise, false.
        /// </returns>
        protected override bool CanCancelExecute()
        {
            return true;
        }

        /// <summary>
        /// Called when the cancel command is executed to save data as applicable and perform any cancellation tasks.
        /// </summary>
        protected override void OnCancelCommmandExecuted()
        {
            ViewModelMain.CancelWindow();
        }

        private void OnFinishWebFirstSetUp()
        {
            // Clearing the address and reloading stops the video before the wizard moves on.
            WebAddress = "";
            WebBrowserUtility.webView_Reload();
            // clear busy flag
            ViewModelMain.IsBusy = false;

			// initialize the backup service
			IQWAppManager manager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
			// The backup service is started before FinishRegistration, so it exists by the time
			// registration completes.
			manager.InitializeBackupService();

            // completing registration
            ViewModelMain.RestrictClosingGarmevo(false);
            ViewModelMain.FinishRegistration();
        }

        /// <summary>
        /// Finish the registration and navigate to product overview page.
        /// </summary>
        public DelegateCommand FinishWebFirstSetUp
        {
            get;
            private set;
        }
    }
}
