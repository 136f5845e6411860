using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using InsideQuicken;
using QuickenInteropNS;

namespace ObviLio.Controls
{
    /// <summary>
    /// The main window's host for the native program's frame: when WPF builds the control's
    /// window, the native host creates its frame under the main window with the program's
    /// command line, and QuickenHostHandle then holds the frame's handle (zero before and after).
    /// </summary>
    public class QuickenHostControl : QuickenHost
    {
        public static readonly DependencyProperty QuickenHostHandleProperty = DependencyProperty.Register(
            "QuickenHostHandle",
            typeof(IntPtr),
            typeof(QuickenHostControl),
            new PropertyMetadata(IntPtr.Zero));

        public IntPtr QuickenHostHandle
        {
            get { return (IntPtr)GetValue(QuickenHostHandleProperty); }
            set { SetValue(QuickenHostHandleProperty, value); }
        }

        /// <summary>
        /// Set when the main window closes (and cleared when the close is cancelled): the host's
        /// embedded browser stops pumping its messages.
        /// </summary>
        public static bool StopRunningCefMessageLoop { get; set; }

        /// <summary>
        /// Hands a later start's command line to the running host, which opens what it names.
        /// </summary>
        public void SendArguments(IList<string> args)
        {
            CQWAppManager.Instance().SignalExternalCommandLineArgs(string.Join(" ", args));
        }

        protected override unsafe HandleRef BuildWindowCore(HandleRef hwndParent)
        {
            // The program's own path is left out; the rest is what Main received.
            appArguments = string.Join(" ", Environment.GetCommandLineArgs().Skip(1));
            IntPtr frame = CQWAppManager.Instance().CreateQuickenFrame(hwndParent.Handle, appArguments, hostStartupType);
            hWndQuickenFrame = (global::HWND__*)frame;

            HandleRef hostedWindow = base.BuildWindowCore(hwndParent);
            QuickenHostHandle = frame;
            return hostedWindow;
        }

        protected override void DestroyWindowCore(HandleRef hwnd)
        {
            QuickenHostHandle = IntPtr.Zero;
            base.DestroyWindowCore(hwnd);
        }
    }
}
