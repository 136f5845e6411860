using System;
using System.Windows;
using System.ComponentModel;
using System.Threading;
using System.Net;

using InsideQuicken;

using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Garmevo.Interface.GarmevoConfig;
using CyroLix.Authentication;
using Intuit.Dalvevik.Services.Authentication;
using CyroLix.SubscriptionInfo;
using Garmevo.Capabilities.App;

using RestSharp;
using UserProfileManager.RestClient;

using QuickenInteropNS;

namespace UseCases.Registration.ViewModels.RegistrationPages
{
	/// <summary>
	/// Registration Activation Page View Model
	/// </summary>
	public class RegistrationActivationViewModel : RegistrationWizardBase
	{
        /// <summary>
        /// Static, so the URL is resolved once and shared by every instance, including the new page
        /// created when activation is retried.
        /// </summary>
        private static string requestActivationURL;
        /// <summary>
        /// Get request activation URL
        /// </summary>
        public string RequestActivationURL
        {
            get
            {
                string value = string.Empty;
                if (string.IsNullOrEmpty(requestActivationURL))
                {
                    // The INI entry takes priority; the config default is used only when the entry
                    // is missing or empty.
                    value = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth").GetINIValue("BullseyeSettings.ini", "SUBCSR_Activation", "ActivationUrl");

                    if (string.IsNullOrEmpty(value))
                    {
                        requestActivationURL = ConfigInfo.Instance.GetSubscriptionActivationURL();
                    }
                    else
                    {
                        requestActivationURL = value;
                    }
                }
                return requestActivationURL;
            }
        }
        private SubscriptionClientService subsrRequest;
        /// <summary>
        /// This worker does no real work: it only blocks until the activation page signals
        /// completion, then RunWorkerCompleted carries on with the result.
        /// </summary>
        BackgroundWorker signInWorker = new BackgroundWorker();
        /// <summary>
        /// Auto-reset, so a single Set releases exactly one wait and the event is closed again
        /// afterwards.
        /// </summary>
        public AutoResetEvent doActivationEvent = new AutoResetEvent(false);
        private bool fileCountryUS;

        private String _webAddress;
        private String connectionErrorMessage;
        private bool connectionError;

        /// <summary>
        /// Initializes a new instance of the <see cref="RegistrationActivationViewModel" /> class.
        /// </summary>
        /// <param name="vm">The view model shared across all registration view models.</param>
        public RegistrationActivationViewModel(RegistrationViewModel vm)
			: base(vm)
		{
            IAuth authservices = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
            // The country is recorded at page start so OnActivationSucceed can tell whether
            // activation moved the account to the other country.
            this.fileCountryUS = authservices.GetCountryName() == "us";

            // Navigation is performed here after the events are set
            this.PropertyChanged += OnDataPropertyChanged;
            signInWorker.DoWork += OnActivationWork;
            signInWorker.RunWorkerCompleted += OnActivationSucceed;
            // Start an empty thread to wait doActivationEvent
            signInWorker.RunWorkerAsync();

            // now navigate browser to Activation URL
            NavigateToActivationPage();
        }

        /// <summary>
        /// Url to be navigated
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
        /// Initializes the property validators.
        /// </summary>
        protected sealed override void InitializePropertyValidators()
		{
		}

        /// <summary>
        /// Initializes the wizard view model.
        /// </summary>
        protected override void InitializeWizardViewModel()
        {
            InitializeCommandsAndRequests();
        }

        /// <summary>
        /// Close cleanup
        /// </summary>
        public override void CloseCleanup()
        {
            if (signInWorker != null)
            {
                signInWorker.Dispose();
                signInWorker = null;
            }
            WebBrowserUtility.DisposeWebControl_BeforeWindowClosing();
            UnsubscribeEvents();
        }

        /// <summary>
        /// Get the activation URL
        /// </summary>
        private string GetActivationURL()
        {
            string loadUrl = this.RequestActivationURL;

            IAuthenticationServices authservices = IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices");

            WebHeaderCollection notused;
            // Auth headers are requested first; when none come back, the bare activation URL is
            // loaded with no token or embed flags.
            authservices.RequestAuthHeadersManaged(out notused, false, false, false);

            if (null != notused)
            {
                // Only the first header is used. Its "Authorization:Bearer " prefix becomes
                // "bearer=", giving a query such as ?embed=1&bearer=TOKEN&show-signout=1.
                String strAccessToken = authservices.ConvertAuthHeadersToStringArray(notused)[0];
                strAccessToken = strAccessToken.Replace("Authorization:Bearer ", "bearer=");

                loadUrl += "?embed=1&";
                loadUrl += strAccessToken;
                loadUrl += "&show-signout=1";
            }

            return loadUrl;
        }

        /// <summary>
        /// nErrCode comes from the entitlement request and is set even when the method returns
        /// false; the caller uses the value 1 to pick the error page.
        /// </summary>
        private Boolean IsEntitlementDateValid(out int nErrCode)
        {
            nErrCode = 0;
            Boolean result = false;
            // A new client each call, kept in a field because OnActivationSucceed afterwards reads
            // its SKU and expiry data.
            subsrRequest = new SubscriptionClientService(false);

            // ExportProductInformationSubscrRequest will talk to entitlement live service and return latest Entitlement expiration date
            if ((subsrRequest.ExportProductInformationSubscrRequest(out nErrCode)) && (subsrRequest.IsEntitlementPresent))
            {
                if (subsrRequest.IsEntitlementInFuture())
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Initializes the commands and requests.
        /// </summary>
        private void InitializeCommandsAndRequests()
        {
            NavigateForwardCommand = new DelegateCommand(OnNavigateForwardExecuted, CanNavigateForwardExecute);
            ExecuteRetryOnConnectionErrorCommand = new DelegateCommand(OnRetryConnectionErrorExecuted);

            //Web view cert, connection and load error events
            WebBrowserUtility.QBrowserConnectionFailed -= new WebBrowserUtility.QBrowserConnectionError(WebBrowserUtility_QBrowserConnectionFailed);
            WebBrowserUtility.QBrowserConnectionFailed += new WebBrowserUtility.QBrowserConnectionError(WebBrowserUtility_QBrowserConnectionFailed);
            WebBrowserUtility.QBeforeRequestLoad -= new WebBrowserUtility.QBeforeRequestLoadHandler(WebBrowserUtility_QBeforeRequestLoad);
            WebBrowserUtility.QBeforeRequestLoad += new WebBrowserUtility.QBeforeRequestLoadHandler(WebBrowserUtility_QBeforeRequestLoad);
            WebBrowserUtility.QBrowserCertError -= new WebBrowserUtility.QBrowserCertificateError(WebBrowserUtility_QBrowserCertificateError);
            WebBrowserUtility.QBrowserCertError += new WebBrowserUtility.QBrowserCertificateError(WebBrowserUtility_QBrowserCertificateError);
        }

        private void OnActivationWork(object sender, DoWorkEventArgs e)
        {
            // Blocks the worker thread until the web view reaches a completed URL; if that URL
            // never loads, the worker keeps waiting.
            doActivationEvent.WaitOne();

        }

        /// <summary>
        /// Unsubscribe events
        /// </summary>
        private void UnsubscribeEvents()
        {
            //Web view connection and load events
            WebBrowserUtility.QBrowserConnectionFailed -= new WebBrowserUtility.QBrowserConnectionError(WebBrowserUtility_QBrowserConnectionFailed);
            WebBrowserUtility.QBeforeRequestLoad -= new WebBrowserUtility.QBeforeRequestLoadHandler(WebBrowserUtility_QBeforeRequestLoad);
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
        /// Before request load: detect completion of the activation
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="WebBrowserBeforeNavigateEventArgs"/> instance containing the event data.</param>
        private void WebBrowserUtility_QBeforeRequestLoad(object sender, Microsoft.Web.WebView2.Core.CoreWebView2NavigationStartingEventArgs e)
        {
            // Matches on a substring, so either completed path triggers completion whatever host
            // or query surrounds it.
            String newPage = e.Uri;
            //Need to trigger with embedded pages too.
            if (!(newPage.Contains("activation/completed") || newPage.Contains("garmevo/completed")))
            {
                return;
            }
            // Detaching first means later navigations on the completed page cannot signal again.
            UnsubscribeEvents();
            //Notify the waiting thread to proceed to complete activation process.
            doActivationEvent.Set();

        }


        /// <summary>
        /// Methods to call upon successful activation
        /// </summary>
        private void OnActivationSucceed(object sender, RunWorkerCompletedEventArgs runWorkerCompletedEventArgs)
        {
            // Runs once the worker finishes after completion was signalled; every path ends by
            // navigating to vmNext.
            RegistrationWizardBase vmNext;
            int nErrCode = 0;
            // check if logged in user's entitlement date and if it valid send to home page

            if (IsEntitlementDateValid(out nErrCode))
            {
                ViewModelMain.Vault.SetUserAsRegistered(true);

                // The install license is set from the subscription fields that
                // IsEntitlementDateValid filled in just above.
                InsideQuicken.CSyncInterface.Instance().SetInstallLicense(subsrRequest.SkuName, subsrRequest.SubscriptionExpiresOn, subsrRequest.SubscriptionActive);

                UPSRestClientService UPSClientService = new UPSRestClientService();
                UPSClientService.ExportProductInformationRequest(string.Empty, string.Empty);

                IAuth authInterface = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
                bool fUSNow = (authInterface.GetCountryName() == "us");
                // When the country changed during activation, the environment and tokens are
                // switched over before any later call, so requests use the new country's token.
                if (fileCountryUS != fUSNow)
                {
                    ConfigInfo.Instance.SetGarmevoRunningEnvironment((fUSNow) ? "US" : "CAN", "");

                    IAuthenticationServices authServices = IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices");
                    string refreshToken = authServices.GetCountrySpecificTempToken(fUSNow);

                    // The OAuth service is unregistered and the access token deleted before the
                    // new refresh token is stored, so no token from the old country is reused.
                    IoC.UnRegister<IOAuthServices>("CyroLix.Authentication.IOAuthServices");
                    authServices.OAuthVersion = AuthenticationServices.OAuthAPIVersion.Venus_OAuthServices;
                    authServices.DeleteAcessToken(); // Ensure that we no longer have any bad tokens sitting around.
                    authServices.setRefreshToken(refreshToken); // Overwrite the refresh token so that we can start back up with correct token for our country.

                    //Note that we have recorded our current fUS setting.
                    fileCountryUS = fUSNow;
                }
                // Read before the next page is built; GetPageAfterActivation resets the flag to
                // "0" when it was "1".
                string FileAutoCreate = authInterface.GetValueInGarmevoINI("Garmevo", "AutoFileCreate");
                CSyncInterface.Instance().LookForWebFirstUser("");
                if (ViewModelMain.IsUserProfileIncomplete())
                {
                    // With an incomplete profile, the profile page comes first and the page after
                    // it is chosen later, through the delegate.
                    vmNext = new RegistrationCompleteProfilePageViewModel(ViewModelMain, () => GetPageAfterActivation(FileAutoCreate));
                }
                else
                {
                    vmNext = GetPageAfterActivation(FileAutoCreate);
                }
            }
            else
            {
                // Error code 1 goes to the error page; any other failure starts a new activation
                // page, which loads the activation URL again.
                if(1 == nErrCode)
                {
                    vmNext = new RegistrationActivationErrorViewModel(ViewModelMain);
                }
                else
                {
                    // activation failed. go back to activation page
                    vmNext = new RegistrationActivationViewModel(ViewModelMain);
                }
            }

            // navigate to next page
            ViewModelMain.NavigateForward(vmNext, this);
        }

        private RegistrationWizardBase GetPageAfterActivation(string fileAutoCreate)
        {
            RegistrationWizardBase ret;
            IAuth authInterface = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
            // A value of "1" is consumed once: it is set to "0" here, so the welcome page is shown
            // only on the first activation that sees it.
            if (fileAutoCreate.CompareTo("1") == 0)
            {
                authInterface.SetValueInGarmevoINI("Garmevo", "AutoFileCreate", "0");
                ret = new RegistrationFUWelcomePageViewModel(ViewModelMain);
            }
            else if (ViewModelMain.MenuInterface.DeluxeGoldMasterVersion())
            {
                //Activation Deluxe or Deluxe Gold masters is done. Don't offer services or other products at this time.
                ret = new RegistrationYouAreDonePageViewModel(ViewModelMain);
            }
            else
            {
                bool bNeverOpenedAFile = false;
                UPSRestClientService UPSClient = new UPSRestClientService();

                // single product user whose first dataset is still to come
                if (UPSClient.IsSingleProduct() && CQWAppManager.Instance().IsFirstDatasetByUser())
                    bNeverOpenedAFile = true;

                if (bNeverOpenedAFile)
                {
                    if (!ViewModelMain.HasValidAccount)
                    {
                        ret = new RegistrationProductVideoPageViewModel(ViewModelMain);
                    }
                    else
                    {
                        ret = new RegistrationYouAreDonePageViewModel(ViewModelMain);
                    }
                }
                else
                {
                    ret = new RegistrationMobileOptPageViewModel(ViewModelMain);
                }
            }
            return ret;
        }
        /// <summary>
        /// Connection error: show error message
        /// </summary>
        /// <param name="webBrowser">The web browser.</param>
        /// <param name="e">The <see cref="object"/> instance containing the event data.</param>
        private void WebBrowserUtility_QBrowserConnectionFailed(Object webBrowser, EventArgs e)
        {
            this.ConnectionErrorMessage = "Please check internet connection and try again.";
            this.ConnectionError = true;
        }

        /// <summary>
        /// Method to navigate to activation page
        /// </summary>
        private void NavigateToActivationPage()
        {
            // Rebuilt on each navigation, so a fresh auth token is placed in the URL.
            this.WebAddress = this.GetActivationURL();
        }

        /// <summary>
        /// Gets the command for the UI command which will navigate forward.
        /// </summary>
        public DelegateCommand NavigateForwardCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Retry command on web connection error
        /// </summary>
        public DelegateCommand ExecuteRetryOnConnectionErrorCommand { get; private set; }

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
        /// Called when the NavigateForward command is executed; marks the wizard as busy.
        /// </summary>

        private void OnNavigateForwardExecuted()
        {
            ViewModelMain.IsBusy = true;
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

        /// <summary>
        /// Method to perform retry navigation  if initially failed
        /// </summary>
        private void OnRetryConnectionErrorExecuted()
        {
            // The URL is rebuilt with a new token rather than reloading the old address, whose
            // token may be stale.
            WebAddress = this.GetActivationURL();
            this.ConnectionError = false;
            WebBrowserUtility.webView_Reload();
        }


        private void OnDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change re-checks the forward command, so its enabled state follows the
            // page data.
            NavigateForwardCommand.RaiseCanExecuteChanged();
        }
    }
}
