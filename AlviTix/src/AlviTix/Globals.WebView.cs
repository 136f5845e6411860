using System.Collections.Generic;
using System.Windows.Interop;

namespace AlviTix
{
	/// <summary>
	/// The browser panels: the single panel the host drives without an id (created by
	/// Module1.CreateWebViewBrowserView), and the two maps
	/// Module1.EnsureWebViewMaps creates, keyed by the host's browser id (the hosting window and the
	/// panel in it).
	/// </summary>
	internal static partial class Globals
	{
		public static EvmeFen.WebViewBrowser.WebViewBrowser WebViewBrowserPanel = null;

		public static Dictionary<int, HwndSource> wv2HwndMap = null;

		public static Dictionary<int, EvmeFen.WebViewBrowser.WebViewBrowser> wv2PanelMap = null;
	}
}
