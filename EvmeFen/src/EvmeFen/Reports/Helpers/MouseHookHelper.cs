using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EvmeFen.Reports.Helpers
{
    /// <summary>
    /// Global low-level mouse hook raising MouseActionHandler, with the button and screen point as
    /// System.Windows.Forms.MouseEventArgs, when a mouse button is pressed anywhere on screen.
    /// </summary>
    public static class MouseHookHelper
    {
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_RBUTTONDOWN = 0x0204;
        private const int WM_MBUTTONDOWN = 0x0207;

        private static readonly LowLevelHook hook = new LowLevelHook(LowLevelHook.WH_MOUSE_LL, OnMouseMessage);

        public static event EventHandler MouseActionHandler;

        public static void Start() => hook.Start();

        public static void Stop() => hook.Stop();

        private static void OnMouseMessage(IntPtr wParam, IntPtr lParam)
        {
            MouseButtons button = MouseButtons.None;
            switch (wParam.ToInt32())
            {
                case WM_LBUTTONDOWN: button = MouseButtons.Left; break;
                case WM_RBUTTONDOWN: button = MouseButtons.Right; break;
                case WM_MBUTTONDOWN: button = MouseButtons.Middle; break;
            }
            if (button != MouseButtons.None)
            {
                // MSLLHOOKSTRUCT: pt.x at offset 0, pt.y at offset 4 (screen coordinates).
                MouseActionHandler?.Invoke(null, new MouseEventArgs(button, 1, Marshal.ReadInt32(lParam), Marshal.ReadInt32(lParam, 4), 0));
            }
        }
    }
}
