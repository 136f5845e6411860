using System;
using System.Windows.Controls;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;

namespace Garmevo.Capabilities.Helper
{
    /// <summary>
    /// Owns one WebView2 control for a view: puts it in the view's holder panel, navigates it, and
    /// tells the view (its IWebView2Helper parent) when a frame inside the page fails to load.
    /// </summary>
    public class WebView2ControlHelper
    {
        private readonly WebView2 webView;
        private IWebView2Helper parent;
        private bool frameEventRegistered;

        public WebView2ControlHelper()
        {
            webView = new WebView2();
            webView.CoreWebView2InitializationCompleted += OnCoreWebView2InitializationCompleted;
        }

        public WebView2 GetWebView()
        {
            return webView;
        }

        /// <summary>
        /// Adds the control to the holder; false when it could not be added (for example when it
        /// already sits in another panel).
        /// </summary>
        public bool AttachToHost(Panel host)
        {
            try
            {
                host.Children.Add(webView);
                return true;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        public void SetParent(IWebView2Helper parentView)
        {
            parent = parentView;
        }

        public void Navigate(string uri)
        {
            webView.Source = new Uri(uri);
        }

        /// <summary>
        /// Stops the helper's event handling; the view calls it when it is torn down.
        /// </summary>
        public void UnregisterEvent()
        {
            webView.CoreWebView2InitializationCompleted -= OnCoreWebView2InitializationCompleted;
            if (frameEventRegistered && webView.CoreWebView2 != null)
            {
                webView.CoreWebView2.FrameNavigationCompleted -= OnFrameNavigationCompleted;
            }
            frameEventRegistered = false;
            parent = null;
        }

        private void OnCoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            if (e.IsSuccess && !frameEventRegistered)
            {
                webView.CoreWebView2.FrameNavigationCompleted += OnFrameNavigationCompleted;
                frameEventRegistered = true;
            }
        }

        private void OnFrameNavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            if (!e.IsSuccess && parent != null)
            {
                parent.WebViewLoadingFrameFailed();
            }
        }
    }
}
