namespace AlviTix
{
	/// <summary>
	/// Process-wide panels the bridge functions in Module1 read. They stay null until the host creates
	/// them (Module1.CreateRocBannerView, CreateLifeHubView), and the bridge functions that use them
	/// check for that.
	/// </summary>
	internal static partial class Globals
	{
		public static EvmeFen.RetailOrderCategorization.Views.ROCRegisterBanner ROCBannerMainPanel = null;

		public static EvmeFen.LifeHub.Views.LifeHubMainPanel lifeHubMainPanel = null;
	}
}
