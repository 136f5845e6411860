using System;
using System.Windows.Controls;
using Microsoft.Web.WebView2.Wpf;

namespace EvmeFen.WebViewBrowser
{
    /// <summary>
    /// A browser panel the host places in its own windows: one WebView2 control that the host
    /// points at a URL, runs scripts in, moves back and forward, reloads, prints and disposes.
    /// </summary>
    public class WebViewBrowser : UserControl
    {
        private readonly WebView2 webView;

        public WebViewBrowser()
        {
            webView = new WebView2();
            Content = webView;
        }

        public bool CanGoBack
        {
            get { return webView.CanGoBack; }
        }

        public bool CanGoForward
        {
            get { return webView.CanGoForward; }
        }

        public void SetBrowserUrl(string url)
        {
            webView.Source = new Uri(url);
        }

        /// <summary>
        /// Runs the script in the page once the browser core is up; the result is not used.
        /// </summary>
        public async void ExecuteScript(string script)
        {
            await webView.EnsureCoreWebView2Async();
            await webView.ExecuteScriptAsync(script);
        }

        public void NavigateBack()
        {
            webView.GoBack();
        }

        public void NavigateForward()
        {
            webView.GoForward();
        }

        /// <summary>
        /// Like moving back and forward, stopping and reloading do nothing until the browser core
        /// is up (a page was set).
        /// </summary>
        public void StopLoading()
        {
            webView.CoreWebView2?.Stop();
        }

        public void WebViewBrowserReload()
        {
            webView.CoreWebView2?.Reload();
        }

        /// <summary>
        /// Opens the browser's print dialog for the page shown.
        /// </summary>
        public void WebViewBrowserPrint()
        {
            webView.CoreWebView2?.ShowPrintUI();
        }

        public void DisposeBrowser()
        {
            webView.Dispose();
        }
    }
}
