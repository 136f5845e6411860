using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Intuit.Dalvevik.Map.Helpers
{
    /// <summary>
    /// Follows keyboard focus across the process's native windows so the Edit menu can cut, copy
    /// and paste in the native edit control the user was typing in: the last focused edit control
    /// is CurrentEditHandle, and IsOnEditField says whether focus is still on it.
    /// </summary>
    public static class NativeClipboardHelper
    {
        private const uint EVENT_OBJECT_FOCUS = 0x8005;
        private const uint WINEVENT_OUTOFCONTEXT = 0x0000;

        private delegate void WinEventDelegate(IntPtr hWinEventHook, uint eventType, IntPtr hWnd, int idObject,
            int idChild, uint dwEventThread, uint dwmsEventTime);

        // Held in a static field so the callback stays alive while the hook holds it.
        private static readonly WinEventDelegate FocusEventDelegate = OnFocusEventFired;
        private static IntPtr focusEventHook;

        public static IntPtr CurrentEditHandle { get; private set; }

        public static bool IsOnEditField { get; private set; }

        /// <summary>
        /// Starts following focus changes in this process; a second call does nothing.
        /// </summary>
        public static void Init()
        {
            if (focusEventHook != IntPtr.Zero)
            {
                return;
            }

            focusEventHook = SetWinEventHook(EVENT_OBJECT_FOCUS, EVENT_OBJECT_FOCUS, IntPtr.Zero, FocusEventDelegate,
                (uint)System.Diagnostics.Process.GetCurrentProcess().Id, 0, WINEVENT_OUTOFCONTEXT);
        }

        /// <summary>
        /// Takes the given window as the focused one: an edit control becomes CurrentEditHandle,
        /// any other window (or a zero handle) leaves the edit field, keeping the last edit control
        /// to send messages to.
        /// </summary>
        public static void ResetFocus(IntPtr focusedWindow)
        {
            if (IsEditControl(focusedWindow))
            {
                CurrentEditHandle = focusedWindow;
                IsOnEditField = true;
            }
            else
            {
                IsOnEditField = false;
            }
        }

        private static void OnFocusEventFired(IntPtr hWinEventHook, uint eventType, IntPtr hWnd, int idObject,
            int idChild, uint dwEventThread, uint dwmsEventTime)
        {
            ResetFocus(hWnd);
        }

        private static bool IsEditControl(IntPtr window)
        {
            if (window == IntPtr.Zero)
            {
                return false;
            }

            var className = new StringBuilder(256);
            if (GetClassName(window, className, className.Capacity) == 0)
            {
                return false;
            }

            // Plain and rich edit controls ("Edit", "RichEdit20W", "RICHEDIT50W", ...).
            string name = className.ToString();
            return name.Equals("Edit", StringComparison.OrdinalIgnoreCase)
                || name.StartsWith("RichEdit", StringComparison.OrdinalIgnoreCase);
        }

        [DllImport("user32.dll")]
        private static extern IntPtr SetWinEventHook(uint eventMin, uint eventMax, IntPtr hmodWinEventProc,
            WinEventDelegate lpfnWinEventProc, uint idProcess, uint idThread, uint dwFlags);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);
    }
}
