using System;
using System.Windows.Interop;

/// <summary>
/// The browser panels the host addresses by id: their creation, which joins the message and
/// navigation bridges, and their look-up in the maps EnsureWebViewMaps creates.
/// </summary>
internal partial class Module1
{
    // WS_CHILD | WS_VISIBLE | WS_CLIPSIBLINGS | WS_CLIPCHILDREN
    private const int HostedWindowStyle = 0x40000000 | 0x10000000 | 0x04000000 | 0x02000000;

    /// <summary>
    /// Creates the browser panel for browserId as a child window of hwndParent, registers it in the
    /// maps (which the host makes first with EnsureWebViewMaps), and hands the panel's page messages
    /// and navigations to the host's callbacks through WV2MessageBridge and WV2NavigationBridge. A
    /// null parent, or maps not made yet, returns null; an id already registered returns its window.
    /// The host then places it with SetWebViewBounds and loads it with SetWebViewUrl.
    /// </summary>
    internal static unsafe HWND__* CreateWebViewWindow(int browserId, HWND__* hwndParent)
    {
        if (hwndParent == null || AlviTix.Globals.wv2HwndMap == null || AlviTix.Globals.wv2PanelMap == null)
        {
            return null;
        }
        HWND__* existing = FindBrowserWindow(browserId);
        if (existing != null)
        {
            return existing;
        }
        EvmeFen.WebViewBrowser.WebViewBrowser browser = new EvmeFen.WebViewBrowser.WebViewBrowser();
        Microsoft.Web.WebView2.Wpf.WebView2 webView = (Microsoft.Web.WebView2.Wpf.WebView2)browser.Content;
        webView.WebMessageReceived += new AlviTix.WV2MessageBridge(browserId).OnWebMessageReceived;
        webView.NavigationCompleted += new AlviTix.WV2NavigationBridge(browserId).OnNavigationCompleted;
        HwndSource source = HostPanel(hwndParent, "WebView_" + browserId, browser);
        AlviTix.Globals.wv2HwndMap[browserId] = source;
        AlviTix.Globals.wv2PanelMap[browserId] = browser;
        return (HWND__*)source.Handle.ToPointer();
    }

    /// <summary>
    /// The browser panel registered under the id, or null when the maps are not made yet or the id
    /// is unknown.
    /// </summary>
    internal static EvmeFen.WebViewBrowser.WebViewBrowser FindBrowser(int browserId)
    {
        EvmeFen.WebViewBrowser.WebViewBrowser browser = null;
        if (AlviTix.Globals.wv2PanelMap != null)
        {
            AlviTix.Globals.wv2PanelMap.TryGetValue(browserId, out browser);
        }
        return browser;
    }

    /// <summary>
    /// The window handle of the browser registered under the id, or null as for FindBrowser.
    /// </summary>
    internal static unsafe HWND__* FindBrowserWindow(int browserId)
    {
        HwndSource source = null;
        if (AlviTix.Globals.wv2HwndMap != null && AlviTix.Globals.wv2HwndMap.TryGetValue(browserId, out source) && source != null)
        {
            return (HWND__*)source.Handle.ToPointer();
        }
        return null;
    }
}
