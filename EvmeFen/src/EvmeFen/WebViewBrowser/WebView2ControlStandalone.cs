using System;
using System.Windows;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using Garmevo.Capabilities.Helper;

namespace EvmeFen.WebViewBrowser
{
    /// <summary>
    /// Process-wide singleton that owns one lazily created WebView2 control; DisposeInstance tears
    /// it down so the next Instance call starts fresh.
    /// </summary>
    public class WebView2ControlStandalone
    {
        /// <summary>
        /// Guards both the singleton field and the lazy creation of the control.
        /// </summary>
        private static readonly object syncObject = new object();
        private WebView2? webView;
        /// <summary>
        /// True once core initialization has completed; lets Navigate and the Loaded handler skip
        /// EnsureCoreWebView2Async after that point.
        /// </summary>
        private bool ensure;
        private IWebView2Helper? parentWindow;
        private static WebView2ControlStandalone? instance = null;

        /// <summary>
        /// Constructor for the WebView2ControlStandalone.
        /// </summary>
        private WebView2ControlStandalone()
        {
        }

        /// <summary>
        /// Purpose: Initializes the WebView2 control.
        /// </summary>
        private void InitializeWebView()
        {
            // Reset because a new control has no core yet, even if an earlier control had finished
            // initializing.
            ensure = false;
            webView = new WebView2();
            webView.CoreWebView2InitializationCompleted += WebView_CoreWebView2InitializationCompleted;
            // Event wiring happens on Loaded because the core, and so its events, can only be
            // reached once it has been ensured.
            webView.Loaded += WebView_LoadingFrame;
        }
        /// <summary>
        /// Navigates to the specified URL.
        /// </summary>
        /// <param name="url"></param>
        public async void Navigate(string url)
        {
            try
            {
                // Ensures the core on demand, so a Navigate call made before the control loads
                // still reaches CoreWebView2. If no control exists yet, the null-conditional below
                // makes this a no-op.
                if (!ensure && webView is not null)
                {
                    await webView.EnsureCoreWebView2Async();
                }
                webView?.CoreWebView2.Navigate(url);
            }
            catch (InvalidOperationException)
            {
                // WebView2 may not be initialized or navigation not allowed, ignore
            }
            catch (Exception)
            {
                // Other unexpected errors, ignore safely
            }
        }

        /// <summary>
        /// Singleton instance of the WebView2ControlStandalone.
        /// </summary>
        public static WebView2ControlStandalone Instance
        {
            get
            {
                lock (syncObject)
                {
                    // Created only under the lock, so two threads never get different instances.
                    return instance ??= new WebView2ControlStandalone();
                }
            }
        }

        /// <summary>
        /// Disposes the instance of the WebView2ControlStandalone.
        /// </summary>
        public static void DisposeInstance()
        {
            lock (syncObject)
            {
                instance?.Dispose();
                // Cleared after Dispose so a later Instance call builds a new object instead of
                // returning a disposed one.
                instance = null;
            }
        }

        /// <summary>
        /// Disposes it.
        /// </summary>
        void Dispose()
        {
            try
            {
                if (webView != null)
                {
                    webView.CoreWebView2InitializationCompleted -= WebView_CoreWebView2InitializationCompleted;
                    webView.Loaded -= WebView_LoadingFrame;
                    try
                    {
                        // Reading CoreWebView2 can throw once the control is torn down, hence the
                        // inner catch that still lets the control itself be disposed.
                        if (webView.CoreWebView2 != null)
                        {
                            webView.CoreWebView2.ServerCertificateErrorDetected -= WebView_CertificateErrorDetected;
                            webView.CoreWebView2.ProcessFailed -= WebView_LoadingFrameFailed;
                            webView.CoreWebView2.NewWindowRequested -= WebView_ShowCreatedWebView;
                        }
                    }
                    catch (InvalidOperationException)
                    {
                        // Suppress this exception so it doesn't leak outside.
                    }
                    webView?.Dispose();
                }
            }
            catch (ObjectDisposedException)
            {
                // Expected exception.
            }
            catch (InvalidCastException)
            {
                // Suppress this exception so it doesn't leak outside
            }
            catch (InvalidOperationException)
            {
                // Suppress this exception so it doesn't leak outside
            }
            catch (Exception )
            {
            // Suppress other unknown exceptions
            }
            finally
            {
                // Always cleared, even when disposal threw, so GetWebView creates a new control
                // next time.
                webView = null;
            }
        }

        /// <summary>
        /// Gets the WebView2 control, creating it on first use.
        /// </summary>
        public WebView2 GetWebView()
        {
            // Double-checked creation: the first test skips the lock on the common path, and the
            // second stops two callers from both creating a control.
            if (webView == null)
            {
                lock (syncObject)
                {
                    if (webView == null)
                    {
                        InitializeWebView();
                    }
                }
            }
            // Never null here, because InitializeWebView always assigns the field.
            return webView!;
        }

        /// <summary>
        /// Sets the parent window for the WebView2 control.
        /// </summary>
        /// <param name="pWindow">An instance of the clas that implements IWebView2Helper interface</param>
        public void SetParent(IWebView2Helper pWindow)
        {
            parentWindow = pWindow;
        }

        /// <summary>
        /// Purpose: Applies the initial core WebView2 settings (autofill, status bar, accelerator keys, context menus)
        /// </summary>
        private void WebView_CoreWebView2InitializationCompleted(object? sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            // Set before the settings are applied, so a failure while applying settings still
            // marks the core as initialized.
            ensure = true;
            try
            {
                if (webView?.CoreWebView2?.Settings != null)
                {
                    webView.CoreWebView2.Settings.IsGeneralAutofillEnabled = false;
                    webView.CoreWebView2.Settings.IsStatusBarEnabled = false;
                    webView.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;
                    webView.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                }
            }
            catch(InvalidOperationException)
            {
                // WebView2 might not be initialized, suppress safely
            }
            catch(Exception)
            {
                // Suppress any unexpected exception here
            }
        }

        /// <summary>
        /// Purpose: Ensures the core WebView2 exists once loaded and registers its events
        /// </summary>
        private async void WebView_LoadingFrame(object? sender, RoutedEventArgs e)
        {
            try
            {
                if (!ensure && webView != null)
                {
                    // Loaded can fire again after the control is re-parented, so this handler must
                    // tolerate repeated runs.
                    await webView.EnsureCoreWebView2Async();
                }
                if (webView?.CoreWebView2 != null)
                {
                    // Each handler is removed before it is added, so repeated Loaded events leave
                    // exactly one subscription instead of stacking duplicates.
                    webView.CoreWebView2.ServerCertificateErrorDetected -= WebView_CertificateErrorDetected;
                    webView.CoreWebView2.ProcessFailed -= WebView_LoadingFrameFailed;
                    webView.CoreWebView2.NewWindowRequested -= WebView_ShowCreatedWebView;
                    webView.CoreWebView2.ServerCertificateErrorDetected += WebView_CertificateErrorDetected;
                    webView.CoreWebView2.ProcessFailed += WebView_LoadingFrameFailed;
                    webView.CoreWebView2.NewWindowRequested += WebView_ShowCreatedWebView; // register to the event only when the browser is populated
                    //disabling the default error page, we are using own error pages
                    if (webView.CoreWebView2.Settings != null)
                    {
                        // Failed navigations then show no built-in error page; the host is
                        // expected to supply its own.
                        webView.CoreWebView2.Settings.IsBuiltInErrorPageEnabled = false;
                    }
                }
            }
            catch(InvalidOperationException)
            {
                // Suppress safely
            }
            catch(Exception)
            {
                // Suppress any unknown exceptions
            }
        }

        /// <summary>
        /// Purpose: Denies the navigation when SSL certificate errors are detected
        /// </summary>
        private void WebView_CertificateErrorDetected(object? sender, CoreWebView2ServerCertificateErrorDetectedEventArgs e)
        {
            // Every certificate error is denied and the page is blocked, with no per-host
            // exceptions.
            e.Action = CoreWebView2ServerCertificateErrorAction.Cancel;
        }

        /// <summary>
        /// Purpose: Notifies the parent window when the WebView2 process fails
        /// </summary>
        private void WebView_LoadingFrameFailed(object? sender, EventArgs e)
        {
            if (parentWindow != null)
            {
                parentWindow.WebViewLoadingFrameFailed();
            }
        }

        /// <summary>
        /// Purpose: Opens requested new windows in the default browser instead of a new webview window.
        /// </summary>
        private void WebView_ShowCreatedWebView(object? sender, CoreWebView2NewWindowRequestedEventArgs e)
        {
            // Only absolute http or https links go to the system browser; other schemes and
            // malformed URIs are dropped.
            if (Uri.TryCreate(e.Uri, UriKind.Absolute, out Uri? target) &&
                (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps))
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(target.AbsoluteUri) { UseShellExecute = true });
            }
            // Always marked handled, so WebView2 never opens a popup window, even for links it
            // declined to launch.
            e.Handled = true;
        }

        /// <summary>
        /// Purpose: Unregister events registered aganist this class instance for WebView2
        /// Call it before remove it from list of instances.
        /// </summary>
        public void UnregisterEvent()
        {
            if (webView?.CoreWebView2 != null)
            {
                webView.CoreWebView2.NewWindowRequested -= WebView_ShowCreatedWebView;
            }
            // Disposes the whole control as well, so this instance is not usable afterwards until
            // GetWebView creates a new one.
            Dispose();
        }

        public string GetCurrentUrl()
        {
            // Creates the control if none exists, so this can return the URL of a fresh, empty
            // control.
            return GetWebView().Source?.ToString() ?? string.Empty;
        }

        public void NavigateBack()
        {
            GetWebView().GoBack();
        }
        
        public void NavigateForward()
        {
            GetWebView().GoForward();
        }
    }
}
