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
	}
}
