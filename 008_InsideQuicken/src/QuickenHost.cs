using System.Linq;
using System.Windows.Interop;

namespace InsideQuicken {
    /// <summary>
    /// Derives from WPF HwndHost, so it sits in the WPF visual tree and holds native window
    /// handles; the fields are unsafe pointers to native handle types, needing unsafe compilation.
    /// </summary>
    public class QuickenHost : HwndHost {
        /* Handle to the Quicken frame window. */
        public unsafe global::HWND__* hWndQuickenFrame;

        /* Handle to the managed parent window. */
        public unsafe global::HWND__* hWndManagedParent;

        /* Library instance handle. */
        public unsafe global::HINSTANCE__* hLibrary;

        /* Library instance handle used for shared utilities. */
        public unsafe global::HINSTANCE__* hUtilLibrary;

        /* Application arguments from launch. */
        public string appArguments;

        /* Indicates how Quicken should start. */
        public int hostStartupType;
    }
}
