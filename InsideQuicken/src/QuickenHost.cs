using System;
using System.Linq;
using System.Runtime.InteropServices;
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

        /* Hosts the Quicken frame window under the managed parent. The native host creates the
           frame and sets hWndQuickenFrame; nothing native is created here. */
        protected override unsafe HandleRef BuildWindowCore(HandleRef hwndParent) {
            hWndManagedParent = (global::HWND__*)hwndParent.Handle;
            return new HandleRef(this, (IntPtr)hWndQuickenFrame);
        }

        /* The frame belongs to the native host, which destroys it; the host only lets go of it. */
        protected override unsafe void DestroyWindowCore(HandleRef hwnd) {
            hWndQuickenFrame = null;
        }
    }
}
