using System;
using System.Runtime.InteropServices;

/// <summary>
/// The members of the bridge that the thunks in Module1.cs use but that it does not declare itself:
/// the native buffer release, the native callbacks the host hands over, and the delegates kept alive
/// for the bonds host.
/// </summary>
internal partial class Module1
{
    /// <summary>
    /// The host's WebView2 message callback (set by SetBlCallback): called with the browser id and
    /// the page's message as a null-terminated ANSI string, valid only during the call.
    /// </summary>
    internal static unsafe void* browserMessageCallback;

    /// <summary>
    /// The host's WebView2 navigation callback (set by SetBmCallback): called with the browser id and
    /// the address navigated to, as for browserMessageCallback.
    /// </summary>
    internal static unsafe void* browserNavigationCallback;

    /// <summary>
    /// The native callback signature of browserMessageCallback and browserNavigationCallback.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    internal unsafe delegate void BrowserTextCallback(int browserId, sbyte* text);

    /// <summary>
    /// Delegates handed to the bonds host, held here so they stay alive while it may call them;
    /// ResetBondsState clears them before the host is destroyed.
    /// </summary>
    internal static Delegate editBondCallback;
    internal static Delegate editBondTransactionCallback;
    internal static Delegate saveBondDisplayModesCallback;
    internal static Delegate saveBondIncomeSettingsCallback;
    internal static Delegate saveBondMaturitySettingsCallback;

    /// <summary>
    /// Frees a buffer a msclr.interop.NativeBuffer allocated; a null pointer is left alone.
    /// </summary>
    internal static unsafe void ReleaseBuffer(sbyte* buffer)
    {
        if (buffer != null)
        {
            Marshal.FreeHGlobal((IntPtr)buffer);
        }
    }

    /// <summary>
    /// Calls the host's callback, if one is set, with the browser id and the text marshalled to a
    /// native ANSI string that is freed when the call returns.
    /// </summary>
    internal static unsafe void InvokeBrowserCallback(void* callback, int browserId, string text)
    {
        if (callback == null)
        {
            return;
        }
        BrowserTextCallback call = Marshal.GetDelegateForFunctionPointer<BrowserTextCallback>((IntPtr)callback);
        sbyte* nativeText;
        using (msclr.interop.NativeBuffer buffer = new msclr.interop.NativeBuffer(&nativeText, text))
        {
            call(browserId, nativeText);
        }
    }
}
