namespace Intuit.Dalvevik.Map.Helpers
{
    /// <summary>
    /// Win32 clipboard messages sent to a native edit control.
    /// </summary>
    public static class NativeWin32Helper
    {
        public const uint WM_CUT = 0x0300;
        public const uint WM_COPY = 0x0301;
        public const uint WM_PASTE = 0x0302;
    }
}
