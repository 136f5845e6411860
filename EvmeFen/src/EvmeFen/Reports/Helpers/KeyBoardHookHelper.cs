using System;
using System.Runtime.InteropServices;

namespace EvmeFen.Reports.Helpers
{
    /// <summary>
    /// Global low-level keyboard hook raising AltTabKeyProcess when Tab is pressed with Alt held.
    /// </summary>
    public static class KeyBoardHookHelper
    {
        private const int WM_SYSKEYDOWN = 0x0104;
        private const int VK_TAB = 0x09;
        private const int LLKHF_ALTDOWN = 0x20;

        private static readonly LowLevelHook hook = new LowLevelHook(LowLevelHook.WH_KEYBOARD_LL, OnKeyboardMessage);

        public static event EventHandler AltTabKeyProcess;

        public static void Start() => hook.Start();

        public static void Stop() => hook.Stop();

        private static void OnKeyboardMessage(IntPtr wParam, IntPtr lParam)
        {
            // KBDLLHOOKSTRUCT: vkCode at offset 0, flags at offset 8.
            if (wParam.ToInt32() == WM_SYSKEYDOWN && Marshal.ReadInt32(lParam) == VK_TAB
                && (Marshal.ReadInt32(lParam, 8) & LLKHF_ALTDOWN) != 0)
            {
                AltTabKeyProcess?.Invoke(null, EventArgs.Empty);
            }
        }
    }
}
