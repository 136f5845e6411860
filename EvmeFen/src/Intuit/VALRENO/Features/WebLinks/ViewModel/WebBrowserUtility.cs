/*
 * Exposes an attached BindableSource property that loads a bound URL into a WebControl and wires
 * the control's browser events. Setting the property assigns the URL and hooks Loaded and
 * Unloaded. Loaded then hooks the WebView events and forwards selected ones through static events
 * that views can subscribe to, and Unloaded disposes the WebView. The last URI and the last loaded
 * control are held in static fields and shared by script injection and reload, so with several
 * controls the most recent one wins. Every subscription is preceded by an unsubscription, which
 * keeps one handler per event however often the steps repeat.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using EO.Wpf;
using EO.Base;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;

namespace EvmeFen.WebLinks.ViewModel
{
    public static class WebBrowserUtility
    {
            /// <summary>
            /// Signatures for the static events below that forward browser events to outside
            /// subscribers.
            /// </summary>
            public delegate void QBeforeNavigateEventArgs(object sender, EO.WebBrowser.BeforeNavigateEventArgs e);
            public delegate void QBroswerLoadingFrame(object webBrowser, RoutedEventArgs evtArgs);
            public delegate void QBrowserLoadingFrameComplete(object webBrowser, EO.WebBrowser.FrameEventArgs evtArgs);
            public delegate void QBrowserNativeInitialize(object webBrowser, EventArgs evtArgs);
            public delegate void QBrowserCertificateError(object webBrowser, EO.WebBrowser.CertificateErrorEventArgs evtArgs);
            public delegate void QBrowserConnectionError(object webBrowser, EO.WebBrowser.LoadFailedEventArgs evtArgs);
            public delegate void QBrowserDocumentReady(object webBrowser, EO.WebBrowser.LoadCompletedEventArgs evtArgs);

            /// <summary>
            /// The default is null. WPF calls the change callback only when the effective value
            /// changes, so setting the same URL again does not reload.
            /// </summary>
            public static readonly DependencyProperty BindableSourceProperty = DependencyProperty.RegisterAttached("BindableSource", typeof(string), typeof(WebBrowserUtility), new UIPropertyMetadata(null, BindableSourcePropertyChanged));

        public static event QBrowserConnectionError QBrowserConnectionFailed;
        public static event QBroswerLoadingFrame QBrowserFrameLoading;
        public static event QBrowserCertificateError QBrowserCertError;
        public static event QBeforeNavigateEventArgs QBeforeNavigate;

        /// <summary>
        /// Shared by every control using this property. Both hold the most recent value: the last
        /// source set and the last control loaded.
        /// </summary>
        private static string m_uri;
        private static WebControl m_webBrowser;
        public static string GetBindableSource(DependencyObject obj)
        {
            return (string)obj.GetValue(BindableSourceProperty);
        }

        public static void SetBindableSource(DependencyObject obj, string value)
        {
            obj.SetValue(BindableSourceProperty, value);
        }

        public static void BindableSourcePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var webBrowser = o as WebControl;
            if (webBrowser != null)
            {
                string newValue = e.NewValue as string;
                // An empty string is turned into null before being given to the view's Url.
                m_uri = string.IsNullOrEmpty(newValue) ? null : newValue;
                webBrowser.WebView.Url = m_uri;
                // Removing before adding keeps exactly one handler. For example, three source
                // changes on one control still leave a single Loaded handler.
                webBrowser.Loaded -= webBrowser_LoadingFrame;
                webBrowser.Loaded += webBrowser_LoadingFrame;

                webBrowser.Unloaded -= webBrowser_Unloaded;
                webBrowser.Unloaded += webBrowser_Unloaded;

                // Runtime.Exception is static, so this pairing keeps a single subscription
                // overall, however many controls set a source.
                Runtime.Exception -= webBrowser_RuntimeExp;
                Runtime.Exception += webBrowser_RuntimeExp;
            }
        }

        private static void webBrowser_RuntimeExp(object sender, ExceptionEventArgs e)
        {
        }

        private static void webBrowser_LoadingFrame(object sender, RoutedEventArgs e)
        {
            WebControl browser = sender as WebControl;
            // Recorded here so that load-completed script injection and webView_Reload act on this
            // control.
            m_webBrowser = browser;

            if (QBrowserFrameLoading != null)
            {
                QBrowserFrameLoading(sender, e);
            }

            browser.WebView.CertificateError -= webBrowser_CertificateError;
            browser.WebView.CertificateError += webBrowser_CertificateError;
            
            browser.WebView.LoadCompleted -= webBrowser_LoadCompleted;
            browser.WebView.LoadCompleted += webBrowser_LoadCompleted;

            browser.WebView.LoadFailed -= webBrowser_LoadingFrameFailed;
            browser.WebView.LoadFailed += webBrowser_LoadingFrameFailed;

            browser.WebView.BeforeNavigate -= webBrowser_BeforeNavigateHandler;
            browser.WebView.BeforeNavigate += webBrowser_BeforeNavigateHandler;

            browser.WebView.NewWindow -= webBrowser_ShowCreatedWebView;
            browser.WebView.NewWindow += webBrowser_ShowCreatedWebView;
                        
        }
        /// <summary>
        /// Runs against m_webBrowser, the control most recently loaded, rather than the sender. The
        /// script cancels the page's contextmenu event.
        /// </summary>
        private static void webBrowser_LoadCompleted(object sender, EO.WebBrowser.LoadCompletedEventArgs e)
        {
            //disable right click
            m_webBrowser.WebView.EvalScript("document.addEventListener(\"contextmenu\", function(e){e.preventDefault();}, false);");           
        }
        private static void webBrowser_CertificateError(object sender, EO.WebBrowser.CertificateErrorEventArgs e)
        {
            if (QBrowserCertError != null)
            {
                QBrowserCertError(sender, e);
            }
        }

        private static void webBrowser_BeforeNavigateHandler(object sender, EO.WebBrowser.BeforeNavigateEventArgs e)
        {
            string newUrl = e.NewUrl;

            string urlLower = newUrl.ToLower();
            // The lower-cased comparison makes the prefix match case-insensitive. Navigations
            // outside this prefix are not forwarded and pass on unchanged.
            if (urlLower.StartsWith("https://www.moneydesk.example"))
            {
                // Pauses the calling thread for one second before forwarding when the URL carries
                // response_token, or both error_code and error_source.
                if (urlLower.Contains("response_token") || (urlLower.Contains("error_code") && urlLower.Contains("error_source")))
                {
                    Thread.Sleep(1000);
                }
                if (QBeforeNavigate != null)
                {
                    QBeforeNavigate(sender, e);
                }
            }
        }

        /// <summary>
        /// Detaches Loaded and Unloaded first, even for an uninitialized control. It disposes the
        /// WebView only when the control is initialized. Exceptions are swallowed and logged at
        /// verbose level.
        /// </summary>
        public static void DisposeWebControl(WebControl webControl)
        {
            try
            {
                if (webControl != null)
                {
                    webControl.Unloaded -= webBrowser_Unloaded;
                    webControl.Loaded -= webBrowser_LoadingFrame;
                }
                if (webControl == null || !webControl.IsInitialized)
                {
                    return;
                }
                webControl.WebView.Dispose();
                webControl.WebView = null;
                webControl = null;
            }
            catch (Exception excp)
            {
                var oErrReportLog = IoC.Resolve<IErrorReport>(typeof(IErrorReport).FullName);
                oErrReportLog.LogData(string.Format("WebBrowserUtility.DisposeWebControl : {0}", excp.Message), logType.VERBOSE);
            }
        }

        private static void webBrowser_Unloaded(object sender, RoutedEventArgs e)
        {

            try
            {
                // After this, an unloaded control has no WebView.
                DisposeWebControl(sender as WebControl);
            }
            catch (Exception excp)
            {
                var oErrReportLog = IoC.Resolve<IErrorReport>(typeof(IErrorReport).FullName);
                oErrReportLog.LogData(string.Format("WebBrowserUtility.webBrowser_Unloaded : {0}", excp.Message), logType.VERBOSE);
            }
        }

        private static void webBrowser_LoadingFrameFailed(object sender, EO.WebBrowser.LoadFailedEventArgs e)
        {
            // Aborted and connection-aborted loads are not reported. Every other load failure is
            // forwarded.
            if (e.ErrorCode != EO.WebBrowser.NetError.ConnectionAborted && e.ErrorCode != EO.WebBrowser.NetError.Aborted)
            {
                if (QBrowserConnectionFailed != null)
                {
                    QBrowserConnectionFailed(sender, e);
                }
            }
        }

        private static void webBrowser_ShowCreatedWebView(object sender, EO.WebBrowser.NewWindowEventArgs e)
        {
            string targetUrl = e.TargetUrl.ToString();
            Uri targetUri;
            // Pop-up requests are opened externally through Process.Start only when they are
            // absolute http or https URLs. Relative URLs and other schemes are ignored.
            if (Uri.TryCreate(targetUrl, UriKind.Absolute, out targetUri)
                && (targetUri.Scheme == Uri.UriSchemeHttp || targetUri.Scheme == Uri.UriSchemeHttps))
            {
                Process.Start(targetUrl);
            }
        }

        /// <summary>
        /// Needs a prior Loaded event, because m_webBrowser is null until then. It reloads the last
        /// bound URI and reattaches the certificate-error handler once.
        /// </summary>
        public static void webView_Reload()
        {
            m_webBrowser.WebView.LoadUrlAndWait(m_uri);
            m_webBrowser.WebView.CertificateError -= webBrowser_CertificateError;
            m_webBrowser.WebView.CertificateError += webBrowser_CertificateError;
        }
    }
}
