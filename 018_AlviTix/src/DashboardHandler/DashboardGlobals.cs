namespace DashboardHandler
{
	/// <summary>
	/// The dashboard main panel the host moves with UpdateDashboardWindowPosition; it stays null
	/// until assigned elsewhere.
	/// </summary>
	internal class DashboardGlobals
	{
		public static DashboardMainPanel dashboardMainPanel = null;
	}
}
