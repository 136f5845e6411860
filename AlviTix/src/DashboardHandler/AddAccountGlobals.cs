using System.Windows.Interop;
using EvmeFen.AddAccount.Views;

namespace DashboardHandler
{
	/// <summary>
	/// The account discovery screen and the window hosting it, both null until the host creates them
	/// with Module1.CreateAccountDiscoveryView.
	/// </summary>
	internal class AddAccountGlobals
	{
		public static HwndSource gHwndAddAccountSource = null;
		public static AccountDiscovery accountDiscoveryScreen = null;
	}
}
