using System.Windows.Interop;
using EvmeFen.AddAccount.Views;

namespace DashboardHandler
{
	/// <summary>
	/// Static holders shared process-wide; both stay null until assigned elsewhere.
	/// </summary>
	internal class AddAccountGlobals
	{
		public static HwndSource gHwndAddAccountSource = null;
		public static AccountDiscovery accountDiscoveryScreen = null;
	}
}
