/*
 * Shows a browser sign-in page and closes its window once navigation reaches a fixed return
 * address. The constructor builds the start address and starts a background worker that only waits
 * on DoPaypalSetup. The before-navigate handler, attached to static WebBrowserUtility events,
 * stores the return URL in PaypalSetupPage.ReturnURL, detaches its handlers and sets the event.
 * That lets the worker finish, so the completion handler closes the window. Offline load failures
 * show a bound error, which the retry command clears before reloading.
 */
using EO.WebBrowser;
using EvmeFen.Common.Helper;
using EvmeFen.Common.Utility;
using EvmeFen.WebLinks.Helper;
using EvmeFen.WebLinks.Model;
using EvmeFen.WebLinks.Views;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using QuickenConfig = Garmevo.Interface.GarmevoConfig;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.Net.NetworkInformation;
using System.Runtime.Serialization.Json;
using System.Security;
using System.Threading;
using System.Windows;

namespace EvmeFen.WebLinks.ViewModel
{
    public class PaypalSetupPageVM : ViewModelBase
    {
        /// <summary>
        /// Starts unsignalled, so the worker blocks until the return address is reached; one Set
        /// releases the single wait.
        /// </summary>
        public AutoResetEvent DoPaypalSetup = new AutoResetEvent(false);
        private BackgroundWorker paypalSetupWorker = new BackgroundWorker();
        private Window _mainWindow;
        private string _webAddress;
        private string _responseURL = string.Empty;
        private string _connectionErrorMessage;
        private bool _connectionError;

        public PaypalSetupPageVM(Window mainWindow)
        {
            // Failures are logged and swallowed, so the object is still created, possibly without
            // an address. The worker starts before _mainWindow is assigned; this works because the
            // worker only waits, and the window is read later, on completion.
            try
            {
                InitializeCommandsAndRequests();
                _mainWindow = mainWindow;
                // The configured base URL wins, and the ini reader's base URL is used only when
                // the configured one is null or empty. The merchant ID always comes from the ini
                // reader.
                string paypalBaseURL = QuickenConfig.ConfigInfo.Instance.GetPayPalBaseURL();
                if (!string.IsNullOrEmpty(paypalBaseURL))
                {
                    WebAddress = string.Format(StringConstants.PaypalSigninURL, paypalBaseURL, BullsEyeURLIniReader.Instance.PayPalMerchantID);
                }
                else
                {
                    WebAddress = string.Format(StringConstants.PaypalSigninURL, BullsEyeURLIniReader.Instance.PayPalBaseURL, BullsEyeURLIniReader.Instance.PayPalMerchantID);
                }
                // Falls back to the default address when the formatted one is null or empty.
                if (string.IsNullOrEmpty(WebAddress))
                {
                    WebAddress = StringConstants.PaypalSigninDefaultURL;
                }
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData(string.Format("PaypalSetupPageVM.PaypalSetupPageVM : {0}", ex.Message), logType.On);
            }
        }

        public string WebAddress { get { return _webAddress; } set { _webAddress = value; RaisePropertyChanged(() => WebAddress); } }

        public string ResponseURL { get { return _responseURL; } set { _responseURL = value; RaisePropertyChanged(() => ResponseURL); } }

        public string ConnectionErrorMessage { get { return _connectionErrorMessage; } set { _connectionErrorMessage = value; RaisePropertyChanged(() => ConnectionErrorMessage); } }

        public bool ConnectionError { get { return _connectionError; } set { _connectionError = value; RaisePropertyChanged(() => ConnectionError); } }

        public DelegateCommand ExecuteRetryOnConnectionErrorCommand { get; private set; }

        private void InitializeCommandsAndRequests()
        {
            ExecuteRetryOnConnectionErrorCommand = new DelegateCommand(OnRetryConnectionErrorExecuted);
            paypalSetupWorker.DoWork += OnPaypalSetupWork;
            paypalSetupWorker.RunWorkerCompleted += OnPaypalSetupSucceed;
            paypalSetupWorker.RunWorkerAsync();

            // Detaching before attaching keeps this instance's handler from being registered twice
            // on each static event.
            WebBrowserUtility.QBrowserConnectionFailed -= WebBrowserUtility_QBrowserConnectionFailed;
            WebBrowserUtility.QBrowserConnectionFailed += WebBrowserUtility_QBrowserConnectionFailed;

            WebBrowserUtility.QBrowserFrameLoading -= WebBrowserUtility_QBrowserFrameLoading;
            WebBrowserUtility.QBrowserFrameLoading += WebBrowserUtility_QBrowserFrameLoading;

            WebBrowserUtility.QBeforeNavigate -= WebBrowserUtility_QBeforeNavigate;
            WebBrowserUtility.QBeforeNavigate += WebBrowserUtility_QBeforeNavigate;

            WebBrowserUtility.QBrowserCertError -= WebBrowserUtility_QBrowserCertificateError;
            WebBrowserUtility.QBrowserCertError += WebBrowserUtility_QBrowserCertificateError;
        }

        private void OnPaypalSetupWork(object sender, DoWorkEventArgs e)
        {
            // Returning from here is what lets RunWorkerCompleted close the window.
            DoPaypalSetup.WaitOne();
        }

        private void OnPaypalSetupSucceed(object sender, RunWorkerCompletedEventArgs runWorkerCompletedEventArgs)
        {
            try
            {
                if (_mainWindow as PaypalSetupPage != null)
                {
                    (_mainWindow as PaypalSetupPage).ClickedFromX = false;
                }

                _mainWindow.Close();
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData(string.Format("PaypalSetupPageVM.OnPaypalSetupSucceed : {0}", ex.Message), logType.On);
            }
        }

        private void WebBrowserUtility_QBeforeNavigate(object sender, BeforeNavigateEventArgs e)
        {
            string url = e.NewUrl;
            // The URL is compared in lower case so the prefix test and the marker search ignore
            // case. Navigations outside the prefix return early and leave the wait running.
            string lowerUrl = url.ToLower();
            if (!lowerUrl.StartsWith(@"https://www.finance-app.example")) return;       

            // Keeps only the first URL that carries the marker. Any URL under the prefix still
            // ends the wait, even one without the marker.
            if (lowerUrl.Contains("merchantidinpaypal") && string.IsNullOrEmpty(PaypalSetupPage.ReturnURL))
            {
                PaypalSetupPage.ReturnURL = url;
            }
            // Handlers are detached before signalling, so no later browser events reach this
            // instance while it closes.
            UnsubscribeEvents();
            DoPaypalSetup.Set();
        }

        private void WebBrowserUtility_QBrowserFrameLoading(object sender, RoutedEventArgs e)
        {
        }

        private void WebBrowserUtility_QBrowserConnectionFailed(object webBrowser, LoadFailedEventArgs e)
        {
            // Only an offline failure is handled here; blanking e.ErrorMessage replaces the
            // browser's text with the bound message.
            if (!UtilityClass.IsConnectedToInternet())
            {
                e.ErrorMessage = "";                
                ConnectionErrorMessage = "Please check internet connection and try again.";
                ConnectionError = true;
            }
        }

        private void WebBrowserUtility_QBrowserCertificateError(object sender, CertificateErrorEventArgs e)
        {
        }

        private void UnsubscribeEvents()
        {
            WebBrowserUtility.QBrowserConnectionFailed -= WebBrowserUtility_QBrowserConnectionFailed;
            WebBrowserUtility.QBrowserFrameLoading -= WebBrowserUtility_QBrowserFrameLoading;
            WebBrowserUtility.QBrowserCertError -= WebBrowserUtility_QBrowserCertificateError;
            WebBrowserUtility.QBeforeNavigate -= WebBrowserUtility_QBeforeNavigate;
        }

        private void OnRetryConnectionErrorExecuted()
        {
            // If the reload fails again while offline, the error comes back, because the failure
            // handler stays attached until the return address is reached.
            ConnectionError = false;
            WebBrowserUtility.webView_Reload();
        }
    }
}
