// Stands in for the dashboard main panel, whose screen is not in the repository (021 holds the
// dashboard's tiles and popups, not the panel). Only the member Module1 calls; nothing creates the
// panel, so DashboardGlobals.dashboardMainPanel stays null and the bridge call does nothing.
namespace DashboardHandler
{
	internal class DashboardMainPanel
	{
		public void UpdateWindowPosition(int left, int top, int width, int height)
		{
		}
	}
}
