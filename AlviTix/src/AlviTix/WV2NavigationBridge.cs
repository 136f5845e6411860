using Microsoft.Web.WebView2.Core;

namespace AlviTix
{
	/// <summary>
	/// Holds only the browser id it was built with; one instance per embedded browser.
	/// </summary>
	internal class WV2NavigationBridge
	{
		private int browserId;

		public WV2NavigationBridge(int id)
		{
			browserId = id;
		}

		/// <summary>
		/// Handler for the browser's NavigationCompleted event: the address now shown goes to the host.
		/// </summary>
		public void OnNavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
		{
			CoreWebView2 core = sender as CoreWebView2;
			Microsoft.Web.WebView2.Wpf.WebView2 control = sender as Microsoft.Web.WebView2.Wpf.WebView2;
			ForwardNavigation(core != null ? core.Source : control != null && control.Source != null ? control.Source.ToString() : string.Empty);
		}

		/// <summary>
		/// Hands the address, with this bridge's browser id, to the host's navigation callback;
		/// nothing happens while the host has set none.
		/// </summary>
		internal unsafe void ForwardNavigation(string url)
		{
			Module1.InvokeBrowserCallback(Module1.browserNavigationCallback, browserId, url);
		}
	}
}
