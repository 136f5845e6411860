// Stands in for the native host program: the panels it makes in its frame through the bridge (018's
// Module1 creators) once the frame window exists.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using InsideQuicken;

namespace QuickenInteropNS
{
    public partial class CQWAppManager
    {
        /// <summary>
        /// Has the bridge create its panels in the frame: the browser panel, account discovery, the
        /// retail order banner, LifeHub, the home dashboard and the application banner, each with
        /// what the host holds for it ("CQWAppManager.AccountDiscoveryData", QMenu's large font mode,
        /// CAuthInterface's subscription state, "CQWAppManager.ApplicationBannerId"; unset: no
        /// accounts, normal font, no subscriber, banner 0). The bridge references this stand-in, so
        /// it is reached by name (assembly AlviTix, class Module1), as the host reaches its exports.
        /// A zero frame, or no bridge beside the program, makes no panel. Returns the frame.
        /// </summary>
        private unsafe IntPtr CreateBridgePanels(IntPtr frame)
        {
            Type bridge = frame == IntPtr.Zero ? null : Type.GetType("Module1, AlviTix");
            if (bridge == null)
            {
                return frame;
            }

            object parent = Pointer.Box(frame.ToPointer(), typeof(HWND__*));
            CAuthInterface auth = new CAuthInterface();
            IntPtr accountData = Marshal.StringToHGlobalAnsi(Text("AccountDiscoveryData"));
            try
            {
                CreatePanel(bridge, "CreateWebViewBrowserView", parent);
                CreatePanel(bridge, "CreateAccountDiscoveryView", parent, Pointer.Box(accountData.ToPointer(), typeof(sbyte*)));
                CreatePanel(bridge, "CreateRocBannerView", parent, new QMenu().IsLargeFont());
                CreatePanel(bridge, "CreateLifeHubView", parent, auth.IsSubscrMode() && !auth.IsSubscrStateExpired());
                CreatePanel(bridge, "CreateDashboardView", parent);
                CreatePanel(bridge, "CreateApplicationBannerView", parent, Value<int>("ApplicationBannerId"));
            }
            finally
            {
                Marshal.FreeHGlobal(accountData);
            }
            return frame;
        }

        private static void CreatePanel(Type bridge, string creator, params object[] args)
        {
            bridge.GetMethod(creator, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, args);
        }
    }
}
