namespace DashboardHandler
{
	/// <summary>
	/// The dashboard main panel the host moves with UpdateDashboardWindowPosition; it stays null
	/// until the host creates it with Module1.CreateDashboardView.
	/// </summary>
	internal class DashboardGlobals
	{
		public static EvmeFen.Dashboard.View.DashboardMainPanel dashboardMainPanel = null;
	}
}
