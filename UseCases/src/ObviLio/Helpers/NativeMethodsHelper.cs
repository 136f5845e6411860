using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace ObviLio.Helpers
{
    /// <summary>
    /// The user32/shell32 calls the shell (011) and the registration wizard (014) make on window
    /// handles. It sits in this lower assembly so that both can use it; the namespace is the
    /// shell's.
    /// </summary>
    public static class NativeMethodsHelper
    {
        public const uint EVENT_SYSTEM_FOREGROUND = 0x0003;
        public const uint WINEVENT_OUTOFCONTEXT = 0x0000;

        private const int GWL_STYLE = -16;

        public delegate void WinEventDelegate(IntPtr hWinEventHook, uint eventType, IntPtr hWnd, int idObject, int idChild, uint dwEventThread, uint dwmsEventTime);

        public enum ShowWindowCommands
        {
            Hide = 0,
            Normal = 1,
            Minimize = 6,
            Show = 5,
        }

        public enum GetWindowArgument : uint
        {
            GA_ROOT = 2,
        }

        public enum AppBarMessages
        {
            GetTaskBarPos = 5,
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int x;
            public int y;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MINMAXINFO
        {
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;
        }

        [StructLayout(LayoutKind.Sequential)]
        public class MONITORINFO
        {
            public int cbSize = Marshal.SizeOf(typeof(MONITORINFO));
            public RECT rcMonitor;
            public RECT rcWork;
            public int dwFlags;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct APPBARDATA
        {
            public int cbSize;
            public IntPtr hWnd;
            public int uCallbackMessage;
            public int uEdge;
            public RECT rc;
            public IntPtr lParam;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct WindowPlacement
        {
            public int length;
            public int flags;
            public int showCmd;
            public POINT ptMinPosition;
            public POINT ptMaxPosition;
            public RECT rcNormalPosition;
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int RegisterWindowMessage(string lpString);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern IntPtr GetActiveWindow();

        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool EnableWindow(IntPtr hWnd, bool bEnable);

        [DllImport("user32.dll")]
        public static extern IntPtr SetFocus(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint uFlags);

        [DllImport("user32.dll")]
        public static extern IntPtr MonitorFromWindow(IntPtr hwnd, uint dwFlags);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool GetMonitorInfo(IntPtr hMonitor, [In, Out] MONITORINFO lpmi);

        [DllImport("shell32.dll")]
        public static extern int SHAppBarMessage(int dwMessage, ref APPBARDATA pData);

        [DllImport("user32.dll")]
        public static extern bool GetWindowPlacement(IntPtr hWnd, ref WindowPlacement lpwndpl);

        [DllImport("user32.dll")]
        public static extern IntPtr GetAncestor(IntPtr hwnd, uint gaFlags);

        [DllImport("user32.dll")]
        public static extern IntPtr SetWinEventHook(uint eventMin, uint eventMax, IntPtr hmodWinEventProc, WinEventDelegate lpfnWinEventProc, uint idProcess, uint idThread, uint dwFlags);

        [DllImport("user32.dll")]
        public static extern bool UnhookWinEvent(IntPtr hWinEventHook);

        [DllImport("user32.dll")]
        private static extern IntPtr GetParent(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool IsWindowEnabled(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

        private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

        /// <summary>
        /// The outermost window above hWnd, following parents and owners; hWnd itself when it has
        /// neither.
        /// </summary>
        public static IntPtr GetUltimateParent(IntPtr hWnd)
        {
            IntPtr current = hWnd;
            IntPtr parent = GetParent(current);
            while (parent != IntPtr.Zero)
            {
                current = parent;
                parent = GetParent(current);
            }
            return current;
        }

        /// <summary>
        /// The top-level windows of the process that owns hostHandle whose style has all the bits
        /// of style, and, when className is not empty, whose class is className.
        /// </summary>
        public static IEnumerable<IntPtr> GetTopLevelChildren(IntPtr hostHandle, uint style, string className)
        {
            uint hostProcessId;
            GetWindowThreadProcessId(hostHandle, out hostProcessId);
            var windows = new List<IntPtr>();
            EnumWindows((hWnd, lParam) =>
            {
                uint processId;
                GetWindowThreadProcessId(hWnd, out processId);
                if (processId == hostProcessId && ((uint)GetWindowLong(hWnd, GWL_STYLE) & style) == style)
                {
                    if (string.IsNullOrEmpty(className))
                    {
                        windows.Add(hWnd);
                    }
                    else
                    {
                        var name = new StringBuilder(256);
                        GetClassName(hWnd, name, name.Capacity);
                        if (string.Equals(name.ToString(), className, StringComparison.Ordinal))
                        {
                            windows.Add(hWnd);
                        }
                    }
                }
                return true;
            }, IntPtr.Zero);
            return windows;
        }

        /// <summary>
        /// The lightbox is the dimmed, disabled state the managed window is put in while a modal
        /// dialog of the host is up: it is on while that window is disabled.
        /// </summary>
        public static bool IsLightboxOn(IntPtr managedHandle)
        {
            return managedHandle != IntPtr.Zero && !IsWindowEnabled(managedHandle);
        }
    }
}
