using System;
using System.Windows;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;

namespace UseCases.Registration.ViewModels.RegistrationPages
{
    /// <summary>
    /// Drives the WebView2 of a registration page from the address its view model binds
    /// (BindableSource), and re-raises that browser's events as static events for the page view
    /// models. It keeps the browser and address it was given last: Reload and disposal act on
    /// those.
    /// </summary>
    public static class WebBrowserUtility
    {
        public delegate void QBrowserConnectionError(object webBrowser, EventArgs e);
        public delegate void QBeforeRequestLoadHandler(object sender, CoreWebView2NavigationStartingEventArgs e);
        public delegate void QBrowserCertificateError(object sender, CoreWebView2ServerCertificateErrorDetectedEventArgs e);

        public static readonly DependencyProperty BindableSourceProperty = DependencyProperty.RegisterAttached("BindableSource", typeof(string), typeof(WebBrowserUtility), new UIPropertyMetadata(null, BindableSourcePropertyChanged));

        /// <summary>
        /// A navigation of the browser failed (a cancelled or aborted one does not count).
        /// </summary>
        public static event QBrowserConnectionError QBrowserConnectionFailed;

        /// <summary>
        /// The browser was given a new address to load; the sender is the WebView2.
        /// </summary>
        public static event DependencyPropertyChangedEventHandler QBrowserFrameLoading;

        /// <summary>
        /// The browser is about to request a page.
        /// </summary>
        public static event QBeforeRequestLoadHandler QBeforeRequestLoad;

        /// <summary>
        /// The server certificate of a page did not validate; handlers set the action.
        /// </summary>
        public static event QBrowserCertificateError QBrowserCertError;

        private static string m_uri;
        private static WebView2 m_webBrowser;

        public static string GetBindableSource(DependencyObject obj)
        {
            return (string)obj.GetValue(BindableSourceProperty);
        }

        public static void SetBindableSource(DependencyObject obj, string value)
        {
            obj.SetValue(BindableSourceProperty, value);
        }

        private static void BindableSourcePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var webBrowser = o as WebView2;
            if (webBrowser == null)
            {
                return;
            }

            string newValue = e.NewValue as string;
            m_uri = string.IsNullOrEmpty(newValue) ? null : newValue;
            m_webBrowser = webBrowser;

            webBrowser.NavigationStarting -= webBrowser_NavigationStarting;
            webBrowser.NavigationStarting += webBrowser_NavigationStarting;
            webBrowser.NavigationCompleted -= webBrowser_NavigationCompleted;
            webBrowser.NavigationCompleted += webBrowser_NavigationCompleted;
            webBrowser.CoreWebView2InitializationCompleted -= webBrowser_CoreWebView2InitializationCompleted;
            webBrowser.CoreWebView2InitializationCompleted += webBrowser_CoreWebView2InitializationCompleted;

            if (m_uri != null)
            {
                webBrowser.Source = new Uri(m_uri);
            }

            QBrowserFrameLoading?.Invoke(webBrowser, e);
        }

        private static void webBrowser_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            var webBrowser = sender as WebView2;
            if (e.IsSuccess && webBrowser != null)
            {
                webBrowser.CoreWebView2.ServerCertificateErrorDetected -= webBrowser_ServerCertificateErrorDetected;
                webBrowser.CoreWebView2.ServerCertificateErrorDetected += webBrowser_ServerCertificateErrorDetected;
            }
        }

        private static void webBrowser_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            QBeforeRequestLoad?.Invoke(sender, e);
        }

        private static void webBrowser_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            if (!e.IsSuccess
                && e.WebErrorStatus != CoreWebView2WebErrorStatus.OperationCanceled
                && e.WebErrorStatus != CoreWebView2WebErrorStatus.ConnectionAborted)
            {
                QBrowserConnectionFailed?.Invoke(sender, e);
            }
        }

        private static void webBrowser_ServerCertificateErrorDetected(object sender, CoreWebView2ServerCertificateErrorDetectedEventArgs e)
        {
            QBrowserCertError?.Invoke(sender, e);
        }

        /// <summary>
        /// Loads the last bound address again in the last bound browser.
        /// </summary>
        public static void webView_Reload()
        {
            if (m_webBrowser != null && m_uri != null)
            {
                m_webBrowser.Source = new Uri(m_uri);
            }
        }

        /// <summary>
        /// Releases the last bound browser before its page is closed; the handlers are detached
        /// first, and a later Reload does nothing.
        /// </summary>
        public static void DisposeWebControl_BeforeWindowClosing()
        {
            var webBrowser = m_webBrowser;
            m_webBrowser = null;
            m_uri = null;
            if (webBrowser == null)
            {
                return;
            }
            webBrowser.NavigationStarting -= webBrowser_NavigationStarting;
            webBrowser.NavigationCompleted -= webBrowser_NavigationCompleted;
            webBrowser.CoreWebView2InitializationCompleted -= webBrowser_CoreWebView2InitializationCompleted;
            if (webBrowser.CoreWebView2 != null)
            {
                webBrowser.CoreWebView2.ServerCertificateErrorDetected -= webBrowser_ServerCertificateErrorDetected;
            }
            webBrowser.Dispose();
        }
    }
}
