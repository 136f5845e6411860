using Microsoft.Web.WebView2.Core;

namespace AlviTix
{
	/// <summary>
	/// Holds only the browser id it was built with; one instance per embedded browser.
	/// </summary>
	internal class WV2MessageBridge
	{
		private int browserId;

		public WV2MessageBridge(int id)
		{
			browserId = id;
		}

		/// <summary>
		/// Handler for the browser's WebMessageReceived event: the page's message goes to the host.
		/// </summary>
		public void OnWebMessageReceived(object sender, CoreWebView2WebMessageReceivedEventArgs e)
		{
			ForwardMessage(e.TryGetWebMessageAsString());
		}

		/// <summary>
		/// Hands the message, with this bridge's browser id, to the host's message callback; nothing
		/// happens while the host has set none.
		/// </summary>
		internal unsafe void ForwardMessage(string message)
		{
			Module1.InvokeBrowserCallback(Module1.browserMessageCallback, browserId, message);
		}
	}
}
