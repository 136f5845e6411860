/*
 * Hosts a WebView2 control in a WPF page to show the carousel HTML, using a view model the page
 * creates itself. On load it asks the view model for the content file, builds the web view through
 * WebView2ControlHelper, attaches it to WebView2Holder and navigates, then asks the app manager to
 * resize the parent window. Navigation results and frame-load failures go to the view model, which
 * owns the error state. On unload the subscriptions are removed and the web view is blanked and
 * detached. Closing uses the WPF window when one exists, otherwise it posts WM_CLOSE to the native
 * host.
 */
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Capabilities.Helper;
using EvmeFen.HtmlCarousel.ViewModel;
using Garmevo.Interface;
using CyroLix.CheckWebView2Install;
using System;
using System.Runtime.InteropServices;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows;

namespace EvmeFen.HtmlCarousel.Views
{
    public partial class HtmlCarouselView : Page, IWebView2Helper
    {
        private readonly HtmlCarouselViewModel viewModel;
        private WebView2ControlHelper webViewHelper;
        /// <summary>
        /// Win32 close message, used only when no WPF Window owns this page.
        /// </summary>
        private const uint WM_CLOSE = 0x0010;

        [DllImport("user32.dll", EntryPoint = "PostMessage")]
        private static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "GetParent")]
        private static extern IntPtr GetParent(IntPtr hWnd);

        public HtmlCarouselView(string windowTitle, string htmlFileName, int helpTopicId)
        {
            viewModel = new HtmlCarouselViewModel(windowTitle, htmlFileName, helpTopicId);
            InitializeComponent();
            DataContext = viewModel;
            viewModel.RequestClose += OnRequestClose;
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            string fileName;
            if (viewModel.TryGetContentUri(out fileName))
            {
                InitializeWebView(fileName);
            }

            // The resize runs even when the content check failed, so the window is still sized to
            // show the error state.
            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").ResizeParentWindow(viewModel.Title, (int)(Math.Round(Width)), (int)(Math.Round(Height)));
        }

        private void InitializeWebView(string uri)
        {
            webViewHelper = new WebView2ControlHelper();
            var web = webViewHelper.GetWebView();

            if (web == null)
            {
                return;
            }
            // Removing before adding keeps the handler attached only once on this web view.
            web.NavigationCompleted -= OnNavigationCompleted;
            web.NavigationCompleted += OnNavigationCompleted;

            // Navigation happens only after the control has been placed in the holder.
            if (!webViewHelper.AttachToHost(WebView2Holder))
            {
                return;
            }

            webViewHelper.SetParent(this);
            webViewHelper.Navigate(uri);
        }

        private void OnNavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            viewModel.OnNavigationCompleted(e.IsSuccess);
            if (e.IsSuccess)
            {
                var web = sender as WebView2;
                // After a successful load, a script suppresses the browser's right-click menu
                // inside the content.
                web?.ExecuteScriptAsync("document.addEventListener(\"contextmenu\", function(e){e.preventDefault();}, false);");
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            viewModel.RequestClose -= OnRequestClose;
            if (webViewHelper != null)
            {
                var web = webViewHelper.GetWebView();
                if (web != null)
                {
                    web.NavigationCompleted -= OnNavigationCompleted;
                }
                // Navigating to about:blank before removing the control unloads the content; the
                // helper is then dropped so a later load builds a fresh one.
                webViewHelper.Navigate("about:blank");
                WebView2Holder.Children.Clear();
                webViewHelper.UnregisterEvent();
                webViewHelper = null;
            }
        }

        /// <summary>
        /// Called through IWebView2Helper when a frame fails to load, and reported the same way as
        /// a failed navigation.
        /// </summary>
        public void WebViewLoadingFrameFailed()
        {
            viewModel.OnNavigationCompleted(false);
        }

        private void OnRequestClose(object sender, EventArgs e)
        {
            var window = Window.GetWindow(this);
            if (window != null)
            {
                window.Close();
                return;
            }

            var source = PresentationSource.FromVisual(this) as HwndSource;
            if (source != null && source.Handle != IntPtr.Zero)
            {
                // A page in a native host posts the close to that window's parent if it has one,
                // otherwise to its own handle.
                IntPtr parent = GetParent(source.Handle);
                PostMessage(parent == IntPtr.Zero ? source.Handle : parent, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
            }
        }
    }
}
