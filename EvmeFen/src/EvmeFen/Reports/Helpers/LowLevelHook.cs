using System;
using System.Runtime.InteropServices;

namespace EvmeFen.Reports.Helpers
{
    /// <summary>
    /// One global low-level user32 hook (WH_KEYBOARD_LL or WH_MOUSE_LL) handing each message to a
    /// callback before passing it on. Start hooks once; Stop may be called any number of times.
    /// Used by KeyBoardHookHelper and MouseHookHelper.
    /// </summary>
    internal sealed class LowLevelHook
    {
        internal const int WH_KEYBOARD_LL = 13;
        internal const int WH_MOUSE_LL = 14;

        private delegate IntPtr LowLevelHookProc(int nCode, IntPtr wParam, IntPtr lParam);

        private readonly int hookType;
        private readonly Action<IntPtr, IntPtr> onMessage;
        // Held in a field so the delegate handed to user32 is not collected while hooked.
        private readonly LowLevelHookProc hookProc;
        private IntPtr hookId = IntPtr.Zero;

        internal LowLevelHook(int hookType, Action<IntPtr, IntPtr> onMessage)
        {
            this.hookType = hookType;
            this.onMessage = onMessage;
            hookProc = HookCallback;
        }

        internal void Start()
        {
            if (hookId != IntPtr.Zero)
            {
                return;
            }
            hookId = SetWindowsHookEx(hookType, hookProc, GetModuleHandle(null), 0);
        }

        internal void Stop()
        {
            if (hookId == IntPtr.Zero)
            {
                return;
            }
            UnhookWindowsHookEx(hookId);
            hookId = IntPtr.Zero;
        }

        private IntPtr HookCallback(int nCode, IntPtr wParam, IntPtr lParam)
        {
            IntPtr hook = hookId;
            if (nCode >= 0)
            {
                onMessage(wParam, lParam);
            }
            return CallNextHookEx(hook, nCode, wParam, lParam);
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr SetWindowsHookEx(int idHook, LowLevelHookProc lpfn, IntPtr hMod, uint dwThreadId);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool UnhookWindowsHookEx(IntPtr hhk);

        [DllImport("user32.dll")]
        private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr GetModuleHandle(string lpModuleName);
    }
}
