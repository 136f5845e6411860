/*
 * Drives a bank sign-in window by waiting for the embedded browser to reach a callback address.
 * The constructor subscribes to the browser utility's static events and starts a background worker
 * that blocks on DoBankLogIn. The navigation handler either copies a response_token value into
 * SLTToken or, on an error callback, requests cancellation, and in both cases it signals the
 * event. When the worker finishes, the completion handler flags the window as cancelled or not,
 * gives it this view model and closes it. A lost connection shows a message, and the retry command
 * clears it before reloading.
 */
using EO.WebBrowser;
using EvmeFen.Common.Utility;
using EvmeFen.WebLinks.Helper;
using EvmeFen.WebLinks.Views;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.GarmevoConfig;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;

namespace EvmeFen.WebLinks.ViewModel
{
    public class BankLoginViewModel : ViewModelBase
    {
        MainContainer _mainWindow = null;
        private string _webAddress;
        private string _connectionErrorMessage;
        private bool _connectionError;
        /// <summary>
        /// Starts unsignaled, so the worker thread stays blocked until a navigation outcome calls
        /// Set; being auto-reset, each Set releases a single wait.
        /// </summary>
        public AutoResetEvent DoBankLogIn = new AutoResetEvent(false);
        private BackgroundWorker BankLogInWorker = new BackgroundWorker();
        private string _sltToken = string.Empty;

        public BankLoginViewModel(MainContainer mainWindow)
        {
            try
            {
                InitializeCommandsAndRequests();
                _mainWindow = mainWindow;
                string url = ConfigInfo.Instance.GetBankLogInURL();
                if (!string.IsNullOrEmpty(url))
                {
                    WebAddress = url;
                }
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>(Garmevo.Interface.ServiceNames.IErrorReport).LogData(string.Format("BankLogInPageVM.BankLogInPageVM : {0}", ex.Message), logType.Error);
            }
        }

        public string WebAddress
        {
            get
            {
                return _webAddress;
            }
            set
            {
                _webAddress = value;
                RaisePropertyChanged(() => WebAddress);
            }
        }

        public string SLTToken
        {
            get
            {
                return _sltToken;
            }
            set
            {
                _sltToken = value;
                RaisePropertyChanged(() => SLTToken);
            }
        }

        public string ConnectionErrorMessage
        {
            get
            {
                return _connectionErrorMessage;
            }
            set
            {
                _connectionErrorMessage = value;
                RaisePropertyChanged(() => ConnectionErrorMessage);
            }
        }

        public bool ConnectionError
        {
            get
            {
                return _connectionError;
            }
            set
            {
                _connectionError = value;
                RaisePropertyChanged(() => ConnectionError);
            }
        }

        #region Commands and events initialization

        public DelegateCommand ExecuteRetryOnConnectionErrorCommand
        {
            get;
            private set;
        }

        private void InitializeCommandsAndRequests()
        {
            ExecuteRetryOnConnectionErrorCommand = new DelegateCommand(OnRetryConnectionErrorExecuted);
            BankLogInWorker.DoWork += OnBankLogInWork;
            BankLogInWorker.RunWorkerCompleted += OnBankLogInSucceed;
            BankLogInWorker.WorkerSupportsCancellation = true;
            // The worker starts at once and parks on DoBankLogIn, so it can only complete after
            // the navigation handler signals it.
            BankLogInWorker.RunWorkerAsync();

            // Each handler is removed before it is added, so a second run on the same instance
            // still leaves one subscription per static event.
            WebBrowserUtility.QBrowserConnectionFailed -= WebBrowserUtility_QBrowserConnectionFailed;
            WebBrowserUtility.QBrowserConnectionFailed += WebBrowserUtility_QBrowserConnectionFailed;
            WebBrowserUtility.QBrowserFrameLoading -= WebBrowserUtility_QBrowserFrameLoading;
            WebBrowserUtility.QBrowserFrameLoading += WebBrowserUtility_QBrowserFrameLoading;
            WebBrowserUtility.QBeforeNavigate -= WebBrowserUtility_QBeforeNavigate;
            WebBrowserUtility.QBeforeNavigate += WebBrowserUtility_QBeforeNavigate;
            WebBrowserUtility.QBrowserCertError -= WebBrowserUtility_QBrowserCertificateError;
            WebBrowserUtility.QBrowserCertError += WebBrowserUtility_QBrowserCertificateError;
        }

        private void OnBankLogInWork(object sender, DoWorkEventArgs e)
        {
            DoBankLogIn.WaitOne();
            // In the error path CancelAsync runs before Set, so the pending flag is already
            // visible when the wait returns and the result is reported as cancelled.
            if (BankLogInWorker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Cancelled is true only when OnBankLogInWork set e.Cancel; otherwise a token callback
        /// released the worker.
        /// </summary>
        private void OnBankLogInSucceed(object sender, RunWorkerCompletedEventArgs runWorkerCompletedEventArgs)
        {
            try
            {
                MainContainer webPage = _mainWindow as MainContainer;
                if (_mainWindow != null)
                {
                    // ClickedFromX is cleared on every completion and set back only when
                    // cancelled; CanceledFromBankLogin is only ever set here, never cleared.
                    webPage.ClickedFromX = false;
                    webPage.DataContext = this;
                    if (runWorkerCompletedEventArgs.Cancelled)// if user cancels
                    {
                        webPage.ClickedFromX = true;
                        webPage.CanceledFromBankLogin = true;
                    }
                }
                _mainWindow.Close();

            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>(Garmevo.Interface.ServiceNames.IErrorReport).LogData(string.Format("BankLoginViewModel.OnBankLogInSucceed : {0}", ex.Message), logType.Error);
            }
        }

        private void WebBrowserUtility_QBeforeNavigate(object sender, BeforeNavigateEventArgs e)
        {
            string newURl = e.NewUrl;
            String smallCaseUrl = newURl.ToLower();
            if (smallCaseUrl.Contains("response_token"))
            {
                char[] splitter = { '?', '=', '&' };
                string[] sArr = newURl.Split(splitter);

                //Get the index of the Param value
                int index = Array.IndexOf(sArr, "response_token");

                // IndexOf needs an exact, case-sensitive match, so a parameter in other casing
                // passes the lowercase check but gives -1, leaving SLTToken unchanged while
                // sign-in still finishes.
                if (index != -1)
                {
                    SLTToken = sArr[index + 1];
                }
                // Handlers are detached before the worker is released, so later navigations no
                // longer reach this instance.
                UnsubscribeEvents();
                DoBankLogIn.Set();
            }
            else
            {
                if (smallCaseUrl.Contains("error_code") && smallCaseUrl.Contains("error_source"))
                {
                    // Acts only while the worker is still waiting; once it has completed, another
                    // error address changes nothing. The events stay subscribed on this path.
                    if (BankLogInWorker.IsBusy)
                    {
                        BankLogInWorker.CancelAsync();
                        DoBankLogIn.Set();
                    }                    
                }
            }           
        }

        private void WebBrowserUtility_QBrowserFrameLoading(object sender, RoutedEventArgs e)
        {
           
        }

        /// <summary>
        /// Called when the browser fails to load a resource.
        /// </summary>
        /// <param name="webBrowser">The Web browser control that raised the event</param>
        /// <param name="e">Event Arguments</param>
        private void WebBrowserUtility_QBrowserConnectionFailed(object webBrowser, EO.WebBrowser.LoadFailedEventArgs e)
        {            
            // The browser's error text is blanked and replaced only when no internet connection is
            // detected; other load failures are left to the browser.
            if (!UtilityClass.IsConnectedToInternet())
            {
                e.ErrorMessage = "";
                ConnectionErrorMessage = "Please check internet connection and try again.";
                ConnectionError = true;
            }
        }
        private void WebBrowserUtility_QBrowserCertificateError(object sender, EO.WebBrowser.CertificateErrorEventArgs e)
        {
            // Invalid certificates are not accepted; the browser cancels the request.
        }

        private void UnsubscribeEvents()
        {
            WebBrowserUtility.QBrowserConnectionFailed -= WebBrowserUtility_QBrowserConnectionFailed;
            WebBrowserUtility.QBrowserFrameLoading -= WebBrowserUtility_QBrowserFrameLoading;
            WebBrowserUtility.QBrowserCertError -= WebBrowserUtility_QBrowserCertificateError;
            WebBrowserUtility.QBeforeNavigate -= WebBrowserUtility_QBeforeNavigate;
        }

        /// <summary>
        /// Clears the flag first so the message hides; if the reload fails again with no
        /// connection, the failure handler sets it back.
        /// </summary>
        private void OnRetryConnectionErrorExecuted()
        {
            ConnectionError = false;
            WebBrowserUtility.webView_Reload();
        }
        #endregion
    }
}
