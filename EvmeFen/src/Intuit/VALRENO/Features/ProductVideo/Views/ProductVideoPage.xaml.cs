/*
 * WPF page that shows a web address in an EO WebControl and exposes busy and error state for
 * binding: the constructor binds the page to itself, starts loading, and sets IsBusy until a
 * load-completed or load-failed event clears it. Browser event handlers are attached when the
 * control's Loaded event fires and removed, with the view disposed, when it unloads. Pop-up
 * windows open in the system's default handler instead of the page, and IsCanclled stays true
 * unless the Get Started button is clicked.
 */
using EO.Wpf;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Windows;

namespace EvmeFen.ProductVideo.Views
{
    /// <summary>
    /// Interaction logic for ProductVideoPage.xaml
    /// </summary>
    public partial class ProductVideoPage : System.Windows.Controls.Page, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the bound properties; assigning them directly skips PropertyChanged
        /// and leaves bindings stale.
        /// </summary>
        private bool connectionError = false;
        private bool isBusy = false;
        private string connectionErrorMessage;
        public event PropertyChangedEventHandler PropertyChanged;
      


        /// <summary>
        /// Specify the URL to navigate to.
        /// </summary>
        public string WebAddress { get; set; }

        /// <summary>
        /// A command to retry on else where
        /// </summary>
        public DelegateCommand ExecuteRetryOnConnectionErrorCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// IsBusy is used to identify page load in progress.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }

            set
            {
                // Every set raises PropertyChanged, even when the value is unchanged.
                isBusy = value;
                this.RaisePropertyChanged("IsBusy");
            }
        }

        public string ConnectionErrorMessage
        {
            get
            {
                return connectionErrorMessage;
            }

            set
            {
                connectionErrorMessage = value;
                this.RaisePropertyChanged("ConnectionErrorMessage");
            }
        }

        /// <summary>
        /// ConnectionError is using when network connection error occured
        /// </summary>
        public bool ConnectionError
        {
            get
            {
                return connectionError;
            }

            set
            {
                connectionError = value;
                this.RaisePropertyChanged("ConnectionError");
            }
        }

        /// <summary>
        /// Parent window of the user control.
        /// </summary>
        public Window ParentWindow
        {
            get;

            set;
        }

        /// <summary>
        /// Flag for launching from the LaunchPad upgradeBar.
        /// </summary>
        public bool FromLaunchPad
        {
            get;
            set;
        }

        /// <summary>
        /// True from construction and cleared only by the Get Started click, so any other way of
        /// closing leaves it true.
        /// </summary>
        public bool IsCanclled
        {
            get;

            set;
        }

        /// <summary>
        /// With no subscribers nothing is raised.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Not from the launch pad and with no parent window, so Get Started only clears
        /// IsCanclled.
        /// </summary>
        public ProductVideoPage(string urlToLaunch)
        {
            InitializeComponent();
            FromLaunchPad = false;
            // Navigation starts before DataContext is assigned; bindings read the current IsBusy
            // and error values once it is set below.
            this.Initialize(urlToLaunch);
            ParentWindow = null;
            this.DataContext = this;
            IsCanclled = true;
        }

        /// <summary>
        /// Same as the other constructor, but records the launch-pad flag and the window Get
        /// Started will close.
        /// </summary>
        public ProductVideoPage(string urlToLaunch, bool forLaunchpad, Window parentWindow = null)
        {
            InitializeComponent();
            FromLaunchPad = forLaunchpad;
            this.Initialize(urlToLaunch);
            ParentWindow = parentWindow;
            this.DataContext = this;
            IsCanclled = true;
        }

        private void Initialize(string urlToLaunch)
        {
            WebAddress = urlToLaunch;
            this.webBrowser.Loaded += new RoutedEventHandler(webBrowser_LoadingFrame);
            this.webBrowser.Unloaded += new RoutedEventHandler(this.webBrowser_Unloaded);
            // The handler is static, so removing before adding keeps at most one subscription on
            // the process-wide Runtime.Exception event however many pages are created.
            EO.Base.Runtime.Exception -= new EO.Base.ExceptionEventHandler(webBrowser_RuntimeExp);
            EO.Base.Runtime.Exception += new EO.Base.ExceptionEventHandler(webBrowser_RuntimeExp);
            // The retry command clears the error and reloads the same address.
            this.ExecuteRetryOnConnectionErrorCommand = new DelegateCommand(OnRetryConnectionErrorExecuted);
            LoadWebURL();
        }

        private void LoadWebURL()
        {
            Uri result;
            if (Uri.TryCreate(WebAddress, UriKind.Absolute, out result))
            {
                webBrowser.WebView.Url = result.AbsoluteUri;
                IsBusy = true;
            }
            else
            {
                ConnectionErrorMessage = "Path : '" + WebAddress + "' is not valid.";
                ConnectionError = true;
                IsBusy = false;
            }
        }

        /// <summary>
        /// Action to perform on retry command.
        /// </summary>
        private void OnRetryConnectionErrorExecuted()
        {
            // The error is cleared first so the overlay hides; if the address is still invalid
            // LoadWebURL raises it again.
            ConnectionError = false;
            LoadWebURL();
        }

        /// <summary>
        /// Runs on each Loaded; because Loaded can fire again when the control re-enters the visual
        /// tree, each handler is removed before being added so it is attached once.
        /// </summary>
        private void webBrowser_LoadingFrame(object sender, RoutedEventArgs e)
        {
            WebControl wc = sender as WebControl;
            if (wc == null)
            {
                return;
            }

            wc.WebView.LoadCompleted -= new EO.WebBrowser.LoadCompletedEventHandler(this.webBrowser_LoadCompleted);
            wc.WebView.LoadCompleted += new EO.WebBrowser.LoadCompletedEventHandler(this.webBrowser_LoadCompleted);

            wc.WebView.BeforeNavigate -= new EO.WebBrowser.BeforeNavigateHandler(this.webBrowser_BeforeNavigateHandler);
            wc.WebView.BeforeNavigate += new EO.WebBrowser.BeforeNavigateHandler(this.webBrowser_BeforeNavigateHandler);

            wc.WebView.NewWindow -= new EO.WebBrowser.NewWindowHandler(this.webBrowser_ShowCreatedWebView);
            wc.WebView.NewWindow += new EO.WebBrowser.NewWindowHandler(this.webBrowser_ShowCreatedWebView);

            wc.WebView.LoadFailed -= new EO.WebBrowser.LoadFailedEventHandler(this.webBrowser_LoadFailed);
            wc.WebView.LoadFailed += new EO.WebBrowser.LoadFailedEventHandler(this.webBrowser_LoadFailed);
        }

        private void webBrowser_LoadFailed(object sender, EO.WebBrowser.LoadFailedEventArgs e)
        {
            // Blanks the event's own error text; the page shows its message through
            // ConnectionErrorMessage instead.
            e.ErrorMessage = "";
            ConnectionErrorMessage = "Cannot load Quicken videos. Please check your Internet connection.";
            ConnectionError = true;
            IsBusy = false;
        }

        /// <summary>
        /// Only absolute http or https targets are opened, in the default handler; other schemes
        /// and unparsable targets are dropped, and no new window opens inside the page.
        /// </summary>
        private void webBrowser_ShowCreatedWebView(object sender, EO.WebBrowser.NewWindowEventArgs e)
        {
            Uri targetUri;
            if (e.TargetUrl != null
                && Uri.TryCreate(e.TargetUrl.ToString(), UriKind.Absolute, out targetUri)
                && (targetUri.Scheme == Uri.UriSchemeHttp || targetUri.Scheme == Uri.UriSchemeHttps))
            {
                System.Diagnostics.Process.Start(targetUri.AbsoluteUri);
            }
        }

        private static void webBrowser_RuntimeExp(object sender, EO.Base.ExceptionEventArgs e)
        {
        }

        /// <summary>
        /// After each completed load a script cancels the contextmenu event, so right-click shows
        /// no menu.
        /// </summary>
        private void webBrowser_LoadCompleted(object sender, EO.WebBrowser.LoadCompletedEventArgs e)
        {
            //Disable Context Menu on page
            this.webBrowser.WebView.EvalScript("document.addEventListener(\"contextmenu\", function(e){e.preventDefault();}, false);");
            IsBusy = false;
        }

        /// <summary>
        /// The handler is attached to webBrowser, so sender is that control; any other sender
        /// becomes null and nothing is disposed.
        /// </summary>
        private void webBrowser_Unloaded(object sender, RoutedEventArgs e)
        {
            WebControl oSender = sender as WebControl;
            DisposeWebControl(oSender);
        }

        /// <summary>
        /// Detaches the Loaded and Unloaded handlers, then disposes and clears the view only if the
        /// control was initialized. Null does nothing, and any exception is logged, not rethrown.
        /// </summary>
        public void DisposeWebControl(WebControl webControl)
        {
            try
            {
                if (webControl != null)
                {
                    webControl.Unloaded -= new System.Windows.RoutedEventHandler(this.webBrowser_Unloaded);
                    webControl.Loaded -= new System.Windows.RoutedEventHandler(this.webBrowser_LoadingFrame);
                    if (webControl.IsInitialized)
                    {
                        webControl.WebView.Dispose();
                        webControl.WebView = null;
                    }
                }
            }
            catch (Exception ex)
            {
                IErrorReport errorReporting = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                
                    errorReporting.LogData("ProductVideo.DisposeWebControl : " + ex.Message, logType.ERROR);
                
            }

        }

      
        private void webBrowser_BeforeNavigateHandler(object sender, EO.WebBrowser.BeforeNavigateEventArgs e)
        {
        }

        #region UI Event Handlers

        /// <summary>
        /// Closing the dialogue upon clicking of OK button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnGetStartedButtonClick(object sender, RoutedEventArgs e)
        {
            // The flag is cleared before closing so code that runs while the parent closes sees
            // IsCanclled false; with no ParentWindow only the flag changes.
            IsCanclled = false;
            if (null != ParentWindow)
            {
                ParentWindow.Close();
            }
        }

        #endregion UI Event Handlers



    }
}
