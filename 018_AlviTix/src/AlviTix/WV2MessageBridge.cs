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
	}
}
