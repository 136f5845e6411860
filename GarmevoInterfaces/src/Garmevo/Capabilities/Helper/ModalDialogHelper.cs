using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;

namespace Garmevo.Capabilities.Helper
{
    /// <summary>
    /// Ties managed windows to the host program's main window (registered in IoC as the
    /// IApplicationMainWindow), so that a dialog stays above it and is not hidden when it is
    /// minimized, and reads that window's position for windows placed beside it.
    /// </summary>
    public static class ModalDialogHelper
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, out RECT rect);

        [DllImport("user32.dll")]
        private static extern bool GetClientRect(IntPtr hWnd, out RECT rect);

        [DllImport("user32.dll")]
        private static extern bool ClientToScreen(IntPtr hWnd, ref POINT point);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        private static IntPtr GetMainWindowHandle()
        {
            var mainWindow = IoC.GetApplicationMainWindow<IApplicationMainWindow>();
            return mainWindow == null ? IntPtr.Zero : mainWindow.MainWindow;
        }

        /// <summary>
        /// Makes the host's main window the owner of the window; with centerOnOwner the window
        /// opens centred over it, otherwise where the window places itself.
        /// </summary>
        public static void SetParent(Window window, bool centerOnOwner = false)
        {
            IntPtr owner = GetMainWindowHandle();
            if (owner == IntPtr.Zero)
            {
                return;
            }
            new WindowInteropHelper(window).Owner = owner;
            if (centerOnOwner)
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
        }

        /// <summary>
        /// Hands the foreground back to the window's owner (the host's main window when it has
        /// none), for windows that are closing or giving up focus.
        /// </summary>
        public static void SetFrgroundWindow(Window window)
        {
            IntPtr owner = new WindowInteropHelper(window).Owner;
            if (owner == IntPtr.Zero)
            {
                owner = GetMainWindowHandle();
            }
            if (owner != IntPtr.Zero)
            {
                SetForegroundWindow(owner);
            }
        }

        /// <summary>
        /// Top-left corner of the host's main window, in screen pixels (0, 0 without one).
        /// </summary>
        public static void GetTopLeft(out int top, out int left)
        {
            RECT rect = GetMainWindowRect();
            top = rect.Top;
            left = rect.Left;
        }

        public static void GetRightBottom(out int right, out int bottom)
        {
            RECT rect = GetMainWindowRect();
            right = rect.Right;
            bottom = rect.Bottom;
        }

        /// <summary>
        /// Top-left corner of the main window's client area, mapped to the screen.
        /// </summary>
        public static void GetTopLeftToScreen(out int top, out int left)
        {
            POINT point = GetClientCornerOnScreen(false);
            top = point.Y;
            left = point.X;
        }

        public static void GetRightBottomToScreen(out int right, out int bottom)
        {
            POINT point = GetClientCornerOnScreen(true);
            right = point.X;
            bottom = point.Y;
        }

        /// <summary>
        /// Shows the window modally; with setParent it is first owned by, and centred over, the
        /// host's main window.
        /// </summary>
        public static bool? ShowDialog(this Window window, bool setParent)
        {
            if (setParent)
            {
                SetParent(window, true);
            }
            return window.ShowDialog();
        }

        private static RECT GetMainWindowRect()
        {
            RECT rect = new RECT();
            IntPtr handle = GetMainWindowHandle();
            if (handle != IntPtr.Zero)
            {
                GetWindowRect(handle, out rect);
            }
            return rect;
        }

        private static POINT GetClientCornerOnScreen(bool rightBottom)
        {
            POINT point = new POINT();
            IntPtr handle = GetMainWindowHandle();
            if (handle != IntPtr.Zero)
            {
                RECT rect;
                GetClientRect(handle, out rect);
                point.X = rightBottom ? rect.Right : rect.Left;
                point.Y = rightBottom ? rect.Bottom : rect.Top;
                ClientToScreen(handle, ref point);
            }
            return point;
        }
    }
}
