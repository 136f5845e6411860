// Stands in for the native host program: the panels it makes in its frame through the bridge (018's
// Module1 creators) once the frame window exists.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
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
        /// A zero frame, a start that keeps the main window hidden, or no bridge beside the program
        /// makes no panel. Returns the frame.
        /// </summary>
        private unsafe IntPtr CreateBridgePanels(IntPtr frame, string arguments)
        {
            Type bridge = frame == IntPtr.Zero || KeepsMainWindowHidden(arguments) ? null : Type.GetType("Module1, AlviTix");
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
            MethodInfo updatePosition = bridge.GetMethod("UpdateDashboardWindowPosition", BindingFlags.Static | BindingFlags.NonPublic);
            Action place = () => PlaceDashboard(updatePosition, frame);
            homePageLayouts = new[] { new HomePageLayout(frame, place), new HomePageLayout(GetAncestor(frame, GA_ROOT), place) };
            place();
            return frame;
        }

        private static void CreatePanel(Type bridge, string creator, params object[] args)
        {
            bridge.GetMethod(creator, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, args);
        }

        /// <summary>
        /// The scheduled update starts ("b", and "k", which holds it) keep the shell's main window
        /// hidden; the host reads them from its command line as the shell does: dashes and slashes
        /// left out, in any case.
        /// </summary>
        private static bool KeepsMainWindowHidden(string arguments)
        {
            return (arguments ?? string.Empty).Split(' ').Select(a => a.Replace("-", string.Empty).Replace("/", string.Empty).ToLower()).Any(a => a == "b" || a == "k");
        }

        /// <summary>
        /// The home dashboard goes over the frame, in screen coordinates, through the bridge's
        /// UpdateDashboardWindowPosition.
        /// </summary>
        private static void PlaceDashboard(MethodInfo updatePosition, IntPtr frame)
        {
            tagRECT area;
            GetWindowRect(frame, out area);
            updatePosition.Invoke(null, new object[] { area.left, area.top, area.right - area.left, area.bottom - area.top });
        }

        /// <summary>
        /// Watches the frame and the main window: the host lays out its home page (PlaceDashboard)
        /// whenever either is sized or moved.
        /// </summary>
        private sealed class HomePageLayout : NativeWindow
        {
            private const int WM_WINDOWPOSCHANGED = 0x0047;
            private readonly Action place;

            public HomePageLayout(IntPtr window, Action place)
            {
                this.place = place;
                AssignHandle(window);
            }

            protected override void WndProc(ref Message m)
            {
                base.WndProc(ref m);
                if (m.Msg == WM_WINDOWPOSCHANGED)
                {
                    place();
                }
            }
        }

        /// <summary>
        /// Kept while the frame lives, as their window procedures are.
        /// </summary>
        private HomePageLayout[] homePageLayouts;

        private const int GA_ROOT = 2;

        [DllImport("user32.dll")]
        private static extern IntPtr GetAncestor(IntPtr window, int flags);

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr window, out tagRECT rect);
    }
}
