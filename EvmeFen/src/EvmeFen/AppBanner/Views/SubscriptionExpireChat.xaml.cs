/*
 * Page that hosts a WebView2 control showing a message page. The constructor creates the WebView2
 * helper and hooks its navigation events. InitWebView then reads StagePath from the Patch section
 * of an ini file under the common application data folder, picks the production or staging host
 * from it, adds the control to WebView2Holder and navigates. Navigation start sets IsBusy. A
 * failed navigation or failed frame load sets ConnectionError and clears IsBusy. Closing unhooks
 * the events and releases the web view.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using IniParser = Garmevo.Interface.IniReader.IniParser;
using IWebView2Helper = Garmevo.Capabilities.Helper.IWebView2Helper;
using WebView2ControlHelper = Garmevo.Capabilities.Helper.WebView2ControlHelper;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Microsoft.Web.WebView2.Wpf;
using Microsoft.Web.WebView2.Core;

namespace EvmeFen.AppBanner.Views
{
    /// <summary>
    /// Interaction logic for SubscriptionExpireChat.xaml
    /// </summary>
    public partial class SubscriptionExpireChat : Page, IWebView2Helper
    {

        #region Members

        /// <summary>
        /// The path starts with a backslash because InitWebView appends it directly to the
        /// CommonApplicationData folder path.
        /// </summary>
        private const string GarmevoIniPath = @"\Quicken\Config\Garmevo.ini";
        private WebView2ControlHelper webViewHelper;
        private bool connectionError = false;
        private bool isBusy = false;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public SubscriptionExpireChat()
        {
            InitializeComponent();
            webViewHelper = new WebView2ControlHelper();
            webViewHelper.GetWebView().NavigationStarting += WebView_NavigationStarting;
            webViewHelper.GetWebView().NavigationCompleted += WebView_NavigationCompleted;
        }

        private void OnClose(object sender, RoutedEventArgs e)
        {

        }

        private string termsConditionUrl { get; set; }

        /// <summary>
        /// Shows/Hides loading
        /// </summary>
        public bool IsBusy { get => isBusy; set => isBusy = value; }

        /// <summary>
        /// Shows/Hides alert message
        /// </summary>
        public bool ConnectionError { get => connectionError; set => connectionError = value; }

        /// <summary>
        /// Call after construction and before the page closes. Once ChatWindow_Closing has cleared
        /// the helper, this returns without adding the control or navigating. A blank StagePath
        /// (the read passes "" as its default) selects the production host; any other value selects
        /// staging.
        /// </summary>
        public void InitWebView()
        {
            string stage_path = new IniParser(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + GarmevoIniPath).Read("StagePath", "Patch", "");
            string url = "qw2018/us/release/subscr/message/No_Chat_Support.htm";
            if (string.IsNullOrWhiteSpace(stage_path))
                url = "https://download.vendor.example/windows/" + url;
            else
                url = "https://download-stage.vendor.example/windows/" + url;

            // This check runs after the URL is built, so a torn-down page skips only the control
            // and navigation steps.
            if (webViewHelper == null)
                return;

            #region Uri
            Uri uriHome = new Uri(url);
            #endregion

            // The control is placed in the holder before navigating. SetParent hands this page,
            // which implements IWebView2Helper, to the helper.
            WebView2Holder.Children.Add(webViewHelper.GetWebView());
            webViewHelper.SetParent(this);
            webViewHelper.Navigate(uriHome.AbsoluteUri);
        }

        #endregion

        #region Control Functions

        /// <summary>
        /// For navigation being started for showing busy indicator
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WebView_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            // The handler is removed before the blank navigation on close, so that navigation
            // never reaches this line.
            IsBusy = true;
        }

        /// <summary>
        /// Flags a connection error when navigation fails
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WebView_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            // Only failures change state. A failure is recorded as a feature event, and an
            // exception from resolving or calling the tracker is logged through the error report
            // instead of leaving the event handler.
            try
            {
                if (!e.IsSuccess)
                {
                    ConnectionError = true;
                    IsBusy = false;
                    IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker").TrackFeatureEvent("SubscriptionExpireChat:WebView_NavigationCompleted_Failed");
                }
            }
            catch (Exception exc)
            {
                IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData(string.Format("SubscriptionExpireChat:WebView_NavigationCompleted : {0}", exc.Message));
            }
        }

        /// <summary>
        /// Public so code outside the page can report a frame failure. It has the same effect as a
        /// failed navigation but records no tracking event.
        /// </summary>
        public void WebViewLoadingFrameFailed()
        {
            ConnectionError = true;
            IsBusy = false;
        }

        #endregion

        /// <summary>
        /// Returns early if another handler has already cancelled the close, or if teardown has
        /// already run. The steps run in order: detach the handlers, blank the view, remove it from
        /// the holder, unregister the helper's own events, then drop the reference so a second call
        /// does nothing.
        /// </summary>
        private void ChatWindow_Closing(object sender, CancelEventArgs e)
        {
            var helper = webViewHelper;
            if (e.Cancel || helper == null)
                return;

            var webView = helper.GetWebView();
            // The handlers are detached before the about:blank navigation so the blank page cannot
            // set IsBusy or report a failure.
            webView.NavigationStarting -= WebView_NavigationStarting;
            webView.NavigationCompleted -= WebView_NavigationCompleted;
            helper.Navigate("about:blank");
            WebView2Holder.Children.Remove(webView);
            helper.UnregisterEvent();
            webViewHelper = null;
        }
    }
}
