/*
 * Shows a WPF window around a native window whose handle comes from hostControl, and relays window
 * traffic to that handle. The constructor hooks up handle, load and resize events, then fills the
 * subscription banner. OnSourceInitialized adds a hook that fits maximizing to the monitor's work
 * area and shares the window handle. OnMainWindowLoaded adds a second hook that forwards chosen
 * messages to the host handle. That handle sits in a static field refreshed whenever hostControl's
 * handle property changes, so it stays zero until the control reports one. On closing, window
 * geometry is saved to settings and the host is asked to shut down, which can cancel the close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Documents;
using System.Net;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Intuit.Dalvevik.Services.Authentication;
using CyroLix.Authentication;
using EvmeFen.QuickenNps.Model;
using QuickenInteropNS;
using ObviLio.Controls;
using ObviLio.Helpers;
using ObviLio.ViewModels;
using InsideQuicken;

namespace ObviLio
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Static, so every MainWindow instance shares it; messages forwarded before the host
        /// reports a handle go to IntPtr.Zero.
        /// </summary>
        private static IntPtr _hostHandle;
        /// <summary>
        /// Returned from the relay hook for every message it does not answer itself; handled is
        /// left untouched then.
        /// </summary>
        private static readonly IntPtr DefaultMessageResponse = IntPtr.Zero;
        /// <summary>
        /// RegisterWindowMessage gives the same id to every process that registers the same string,
        /// so these ids match the host's. They are fetched once, at type initialization.
        /// </summary>
        private static readonly int QwGetStateMessage = NativeMethodsHelper.RegisterWindowMessage("QW_MSG_GETSTATE");
        private static readonly int QwAppLinkMessage = NativeMethodsHelper.RegisterWindowMessage("QW_MSG_APPLINK");
        private static readonly int QwReadTombMessage = NativeMethodsHelper.RegisterWindowMessage("QW_MSG_READTOMB");

        public MainWindow()
        {
            // Must run first: TriggerSubscrAlert reads the named elements TextBlockWithHyperlink,
            // RenewVis and DismissVis.
            InitializeComponent();

            // SourceInitialized is raised once the HWND exists, before Loaded, so the min/max hook
            // is in place before the window is first shown.
            SourceInitialized += OnSourceInitialized;
            Loaded += OnMainWindowLoaded;

            this.SizeChanged += new SizeChangedEventHandler(OnSizeChanged);
            TriggerSubscrAlert();
        }

        /// <summary>
        /// To trigger the ribbon on subscription expiry
        /// </summary>
        public void TriggerSubscrAlert()
        {
            string SubscriptionExpiryLabel = "Your Quicken membership has expired. You must renew your membership to continue access to all Evmefen. Once you renew your membership on membership.example, Check Membership Status from the help menu to reactivate.";
            // Resolved outside the try, so a failure to resolve escapes the constructor instead of
            // being swallowed.
            var accountsCheckChange = Intuit.Dalvevik.Quicken.Interface.IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth");
            try
            {
                // Expired: the banner shows only the fixed text, with Renew shown, Dismiss hidden
                // and a larger font.
                if (accountsCheckChange.IsSubscrStateExpired())
                {
                    TextBlockWithHyperlink.Inlines.Clear();
                    TextBlockWithHyperlink.Inlines.Add(SubscriptionExpiryLabel);
                    RenewVis.Visibility = Visibility.Visible;
                    DismissVis.Visibility = Visibility.Hidden;
                    TextBlockWithHyperlink.FontSize = 15;
                    RenewVis.FontSize = 15;
                    RenewVis.Margin = new Thickness(15, 0, 0, 0);
                }
                else
                {
                    // Not expired: Dismiss is shown and the text comes from the alert service.
                    DismissVis.Visibility = Visibility.Visible;
                    RenewVis.Visibility = Visibility.Hidden;
                    string AlertDisplayMessage = Intuit.Dalvevik.Services.SubscriptionAlert.SubscriptionAlertClientService.GetAlertMessage();
                    TextBlockWithHyperlink.FontSize = 14;
                    RenewVis.FontSize = 15;
                    RenewVis.Margin = new Thickness(5, 0, 0, 0);
                    // An empty service message falls back to the expiry text.
                    if (AlertDisplayMessage == "")
                    {
                        AlertDisplayMessage = SubscriptionExpiryLabel;
                        TextBlockWithHyperlink.Inlines.Add(AlertDisplayMessage);
                    }
                    else
                    {
                        var authService = Intuit.Dalvevik.Quicken.Interface.IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");
                        WebHeaderCollection reqHeadersMgd;

                        // The first header string is taken to be the bearer header;
                        // "Authorization:Bearer abc" becomes "bearer=abc" so it can be appended as
                        // a query parameter.
                        authService.RequestAuthHeadersManaged(out reqHeadersMgd, false);
                        string[] headers = ConvertAuthHeadersToStringArray(reqHeadersMgd);
                        headers[0] = headers[0].Replace("Authorization:Bearer ", "bearer=");
                        // Only the first `<a href="` and the last `</a>` are used. For `A<a
                        // href="U">B</a>C`: before = "A", result = `U">B`, split gives ["U","B"],
                        // after = "C".
                        if (AlertDisplayMessage.Contains("href"))
                        {

                            int start_uri = AlertDisplayMessage.IndexOf(@"<a href=""") + @"<a href=""".Length;
                            string BeforehyperlinkString = AlertDisplayMessage.Substring(0, AlertDisplayMessage.IndexOf(@"<a href="""));
                            int end_uri = AlertDisplayMessage.LastIndexOf(@"</a>");
                            string AfterHyperLinkString = AlertDisplayMessage.Substring(end_uri);
                            AfterHyperLinkString = AfterHyperLinkString.Replace("</a>", "");
                            string result = AlertDisplayMessage.Substring(start_uri, end_uri - start_uri);

                            string[] hyperlinkstring = Regex.Split(result, @""">");
                            TextBlockWithHyperlink.Inlines.Clear();
                            TextBlockWithHyperlink.Inlines.Add(BeforehyperlinkString);
                            Uri linkUri;
                            // Only an absolute http or https target becomes a clickable link;
                            // anything else shows just the link text.
                            if (Uri.TryCreate(hyperlinkstring[0], UriKind.Absolute, out linkUri) && IsWebUri(linkUri))
                            {
                                // A target that already has a query gets "&": "p?x=1" becomes
                                // "p?x=1&bearer=abc"; otherwise "p" becomes "p?bearer=abc".
                                if (hyperlinkstring[0].Contains("?"))
                                {
                                    hyperlinkstring[0] = hyperlinkstring[0] + '&' + headers[0];
                                }
                                else
                                {
                                    hyperlinkstring[0] = hyperlinkstring[0] + '?' + headers[0];
                                }
                                Hyperlink hyperlink = new Hyperlink
                                {
                                    NavigateUri = new Uri(hyperlinkstring[0]),
                                };
                                hyperlink.Inlines.Add(hyperlinkstring[1]);
                                // Clicking is handled by Hyperlink_RequestNavigate, which checks
                                // the scheme again before opening the link.
                                hyperlink.RequestNavigate += Hyperlink_RequestNavigate;
                                TextBlockWithHyperlink.Inlines.Add(hyperlink);
                            }
                            else
                            {
                                TextBlockWithHyperlink.Inlines.Add(hyperlinkstring[1]);
                            }
                            TextBlockWithHyperlink.Inlines.Add(AfterHyperLinkString);
                        }
                        else
                        {
                            // A message with no link replaces whatever the banner held.
                            TextBlockWithHyperlink.Inlines.Clear();
                            TextBlockWithHyperlink.Inlines.Add(AlertDisplayMessage);
                        }

                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Convert a Header to string array
        /// </summary>
        /// <param name="authHeaderCollection">WebHeaderCollection</param>
        /// <returns></returns>
        private string[] ConvertAuthHeadersToStringArray(WebHeaderCollection authHeaderCollection)
        {
            // One slot per header key. Multiple values are joined by commas, so key "K" with
            // values ["a","b"] gives "K:a,b". A key with null or no values leaves its slot null.
            int headerCount = authHeaderCollection.Count;
            String[] headerArray = new String[headerCount];
            string headerString;

            for (int i = 0; i < headerCount; i++)
            {
                string headerKey = authHeaderCollection.GetKey(i);
                string[] headerValues = authHeaderCollection.GetValues(headerKey);

                string headerValue = "";
                if (headerValues != null && headerValues.Length > 0)
                {
                    for (int valueIndex = 0; valueIndex < headerValues.Length; valueIndex++)
                    {
                        headerValue += headerValues[valueIndex];
                        if (valueIndex != headerValues.Length - 1) //add comma separater, unless the last value
                        {
                            headerValue += ",";
                        }
                    }

                    headerString = headerKey + ":" + headerValue;
                    headerArray[i] = headerString;
                }
            }

            return headerArray;
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // The scheme is checked again before the URI goes to Process.Start, which opens it
            // with the system's associated handler.
            if (IsWebUri(e.Uri))
            {
                Process.Start(e.Uri.ToString());
            }
        }

        private static bool IsWebUri(Uri uri)
        {
            // True only for a non-null absolute URI whose scheme is http or https.
            return uri != null && uri.IsAbsoluteUri &&
                (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Lets the view model reposition its alerts window after every resize.
            if (this.DataContext != null)
            {
                MainViewModel viewModel = this.DataContext as MainViewModel;
                viewModel.ReAlignAlertsWindowIfNeeded();
            }
        }

        private void OnSourceInitialized(object sender, EventArgs e)
        {
            // The handle exists by now because SourceInitialized follows HWND creation.
            var handle = new WindowInteropHelper(this).Handle;
            var hwndSource = HwndSource.FromHwnd(handle);
            if (hwndSource != null)
            {
                hwndSource.AddHook(MainWindowProcForMaximize);
            }

            // The view model shares the main window's handle with the gestures, the dimming
            // calls and the registration pages.
            MainViewModel viewModel = this.DataContext as MainViewModel;
            if (viewModel != null)
            {
                viewModel.ManagedHandle = handle;
            }

            // Dialogs (ModalDialogHelper, Feedback) take the main window as their owner.
            Intuit.Dalvevik.Quicken.Interface.IoC.GetApplicationMainWindow<IApplicationMainWindow>().MainWindow = handle;
        }

        /// <summary>
        /// A menu loads its dynamic entries when it opens and resets the edit focus when it closes;
        /// the events bubble, so each item handles only its own.
        /// </summary>
        private void OnMenuItemSubmenuOpened(object sender, RoutedEventArgs e)
        {
            MenuItemViewModel item = ((FrameworkElement)sender).DataContext as MenuItemViewModel;
            // Comparing sender with OriginalSource skips events bubbled up from child menus, so a
            // parent's command does not rerun when a nested submenu opens.
            if (item != null && sender == e.OriginalSource)
            {
                item.MenuDelegateCommand.Execute(null);
            }
        }

        private void OnMenuItemSubmenuClosed(object sender, RoutedEventArgs e)
        {
            MenuItemViewModel item = ((FrameworkElement)sender).DataContext as MenuItemViewModel;
            // Same filter as the open handler; only the item that closed runs its submenu command.
            if (item != null && sender == e.OriginalSource)
            {
                item.SubmenuDelegateCommand.Execute(null);
            }
        }

        private IntPtr MainWindowProcForMaximize(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam, ref bool handled)
        {
            switch (msg)
            {
                // Rewrites the MINMAXINFO that Windows passes in lparam so maximizing fills the
                // nearest monitor's work area instead of the whole monitor.
                case /*WM_GETMINMAXINFO*/0x0024:
                    var mmi = (NativeMethodsHelper.MINMAXINFO)Marshal.PtrToStructure(lparam, typeof(NativeMethodsHelper.MINMAXINFO));
                    var monitor = NativeMethodsHelper.MonitorFromWindow(hwnd, /*MONITOR_DEFAULTTONEAREST*/0x00000002);
                    if (monitor != IntPtr.Zero)
                    {
                        var monitorInfo = new NativeMethodsHelper.MONITORINFO();
                        NativeMethodsHelper.GetMonitorInfo(monitor, monitorInfo);
                        var rcWorkArea = monitorInfo.rcWork;
                        var rcMonitorArea = monitorInfo.rcMonitor;
                        // The maximize position is relative to the monitor's origin. Monitor
                        // (0,0)-(1920,1080) with work area (0,40)-(1920,1080) gives position
                        // (0,40) and size 1920×1040.
                        mmi.ptMaxPosition.x = Math.Abs(rcWorkArea.Left - rcMonitorArea.Left);
                        mmi.ptMaxPosition.y = Math.Abs(rcWorkArea.Top - rcMonitorArea.Top);
                        mmi.ptMaxSize.x = Math.Abs(rcWorkArea.Right - rcWorkArea.Left);
                        mmi.ptMaxSize.y = Math.Abs(rcWorkArea.Bottom - rcWorkArea.Top);
                        // The minimum drag size comes from app settings.
                        mmi.ptMinTrackSize.x = Convert.ToInt32(AppSettingsHelper.MinimumWindowWidth);
                        mmi.ptMinTrackSize.y = Convert.ToInt32(AppSettingsHelper.MinimumWindowHeight);
                        NativeMethodsHelper.APPBARDATA abd = new NativeMethodsHelper.APPBARDATA();
                        abd.cbSize = Marshal.SizeOf(abd);
                        // When the taskbar-position query returns nonzero, the maximized rectangle
                        // shrinks by one pixel and shifts by one: 1920×1040 at (0,40) becomes
                        // 1919×1039 at (1,41).
                        int res = NativeMethodsHelper.SHAppBarMessage((int)NativeMethodsHelper.AppBarMessages.GetTaskBarPos, ref abd);
                        bool topMost = res != 0;
                        if (topMost)
                        {
                            --mmi.ptMaxSize.x;
                            --mmi.ptMaxSize.y;
                            ++mmi.ptMaxPosition.x;
                            ++mmi.ptMaxPosition.y;
                        }

                    }
                    // Written back even when no monitor was found, so the structure returns
                    // unchanged. handled = true stops default processing of this message.
                    Marshal.StructureToPtr(mmi, lparam, true);
                    handled = true;
                    break;
            }
            // Zero is returned for every message; handled is set only for the min/max message.
            return (IntPtr)0;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Geometry is persisted only when the main window was meant to be shown.
            if (Program.AppLoadHelper.ShouldShowMainWindow())
            {
                // While minimized, the stored state is kept, and sizes are recorded only if the
                // last stored state was Normal.
                if (this.WindowState == WindowState.Minimized)
                {
                    if (AppSettingsHelper.App_WindowState == Convert.ToString(WindowState.Normal))
                    {
                        AppSettingsHelper.App_Size_Width = this.ActualWidth;
                        AppSettingsHelper.App_Size_Height = this.ActualHeight;
                    }

                    if (AppSettingsHelper.App_WindowState == Convert.ToString(WindowState.Maximized))
                    {
                        AppSettingsHelper.App_WindowState = Convert.ToString(WindowState.Maximized);
                    }
                }

                // Maximized saves only the state, so the size from the last Normal save remains
                // for restoring.
                if (this.WindowState == WindowState.Maximized)
                {
                    AppSettingsHelper.App_WindowState = Convert.ToString(WindowState.Maximized);
                }

                if (this.WindowState == WindowState.Normal)
                {
                    AppSettingsHelper.App_Size_Width = this.ActualWidth;
                    AppSettingsHelper.App_Size_Height = this.ActualHeight;
                    AppSettingsHelper.App_WindowState = Convert.ToString(WindowState.Normal);
                }

                // The position is saved whatever the window state.
                AppSettingsHelper.App_Window_Left = this.Left;
                AppSettingsHelper.App_Window_Top = this.Top;
                
                // Commits the settings changed above.
                AppSettingsHelper.Save();
            }

            base.OnClosing(e);
        }

        /// <summary>
        /// Sends the Uri to the windows binary to be opened in a new tab
        /// </summary>
        /// <param name="args"></param>
        public void SendNewArguments(IList<string> args)
        {
            // Passes the arguments straight to the host control, which delivers them to the hosted
            // binary.
            hostControl.SendArguments(args);
        }

        [STAThread]
        private void OnMainWindowLoaded(object sender, RoutedEventArgs e)
        {
            // A second hook, separate from the min/max one, relays messages to the host handle.
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            if (source != null)
            {
                source.AddHook(HandleHwndSourceMessages);
            }

            // Keeps _hostHandle in step with hostControl for as long as the window lives.
            DependencyPropertyDescriptor dpd = DependencyPropertyDescriptor.FromProperty(QuickenHostControl.QuickenHostHandleProperty, typeof(QuickenHostControl));
                        dpd.AddValueChanged(this.hostControl, OnQuickenHostHandleChanged);
            // The frame may already be hosted by now (the host control builds it with the window).
            OnQuickenHostHandleChanged(this.hostControl, EventArgs.Empty);

            // The NPS start operation runs only when the main window is meant to be shown.
            if (Program.AppLoadHelper.ShouldShowMainWindow())
            {
                NpsManager.Instance.AnotherStartOperation();
            }
        }

        private void OnQuickenHostHandleChanged(object sender, EventArgs eventArgs)
        {
            _hostHandle = hostControl.QuickenHostHandle;
        }

        private void OnExecuteShowSystemMenu(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.ShowSystemMenu(e.Parameter as Window, this.PointToScreen(Mouse.GetPosition(this)));
        }

        private IntPtr HandleHwndSourceMessages(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                // Posted messages return at once without waiting for the host; sent ones block
                // until the host processes them.
                case 0x7B6:
                    NativeMethodsHelper.PostMessage(_hostHandle, Convert.ToUInt32(msg), wParam, lParam);
                    break;
                // Sent, not posted, so the caller waits for the host to process the data before
                // continuing.
                case 0x4A:
                    NativeMethodsHelper.SendMessage(_hostHandle, Convert.ToUInt32(msg), wParam, lParam);
                    break;
                case 0x7CE:
                    NativeMethodsHelper.PostMessage(_hostHandle, Convert.ToUInt32(msg), wParam, lParam);
                    break;
                // ActivateApp : Check QW TitleBar State
                case 0x1C:
                    // The post to the host is queued on the dispatcher, so it goes out after this
                    // message has been processed.
                    Application.Current.Dispatcher.BeginInvoke(
                    new System.Action(() =>
                    {
                        NativeMethodsHelper.PostMessage(_hostHandle, Convert.ToUInt32(msg), wParam, lParam);
                    }));
                        
                    // Parsed as (host set and host active) or this window active. Either case
                    // paints the title bar as active.
                    if (_hostHandle != IntPtr.Zero && (IntPtr)NativeMethodsHelper.GetActiveWindow() == _hostHandle ||
                        NativeMethodsHelper.GetActiveWindow() == hwnd)
                    {
                        MainViewModel objMainViewModel_Active = this.DataContext as MainViewModel;
                        if (objMainViewModel_Active != null)
                            objMainViewModel_Active.UpdateTitleBarBrush(true);
                    }
                    else if (_hostHandle != IntPtr.Zero && NativeMethodsHelper.GetActiveWindow() != hwnd && (IntPtr)NativeMethodsHelper.GetActiveWindow() != _hostHandle)
                    {
                        MainViewModel objMainViewModel_InActive = this.DataContext as MainViewModel;
                        if (objMainViewModel_InActive != null)
                            objMainViewModel_InActive.UpdateTitleBarBrush(false);
                    }
                    break;
                case 0x0A:
                    // Re-enables the host window, deferred through the dispatcher, regardless of
                    // wParam.
                    Application.Current.Dispatcher.BeginInvoke(
                    new System.Action(() =>
                    {
                        NativeMethodsHelper.EnableWindow(_hostHandle, true);
                    }));
                    break;
                case 0x13:
                    NativeMethodsHelper.SendMessage(_hostHandle, Convert.ToUInt32(msg), wParam, lParam);
                    break;

            }
            // Registered message ids lie in a range separate from the fixed cases above, so no
            // message reaches both. These are sent synchronously and the host's reply is returned,
            // with handled set so WPF does not process them too.
            if (msg == QwGetStateMessage || msg == QwAppLinkMessage || msg == QwReadTombMessage)
            {
                IntPtr response = NativeMethodsHelper.SendMessage(_hostHandle, Convert.ToUInt32(msg), wParam, lParam);
                handled = true;
                return response;
            }
            else
            {
                return DefaultMessageResponse;
            }
        }

        private void OnMainWindowClosing(object sender, CancelEventArgs e)
        {
            // Shutdown is negotiated only once a host handle exists; without one the window just
            // closes.
            if (_hostHandle != IntPtr.Zero)
            {
                // The message-loop stop flag is raised before asking the host to shut down.
                QuickenHostControl.StopRunningCefMessageLoop = true;
                if (Program.AppLoadHelper.ShouldShowMainWindow())
                {
                    NpsManager.Instance.StartNpsSurvey();
                }
                // If the host refuses to shut down, the close is cancelled.
                e.Cancel = !CQWAppManager.Instance().DoShutdownQuicken(false);
            }

            if (!e.Cancel)
            {
                // The view model's close-prevention behavior is cleaned up before the window is
                // hidden and the host is closed.
                MainViewModel viewModel = this.DataContext as MainViewModel;
                if (viewModel != null)
                {
                    viewModel.CleanupPreventClosureBehavior();
                }

                // Set again here so the flag is also raised when no host handle existed.
                QuickenHostControl.StopRunningCefMessageLoop = true;
                WindowInteropHelper wndwHand = new WindowInteropHelper(this);
                NativeMethodsHelper.ShowWindow(wndwHand.Handle, (int)NativeMethodsHelper.ShowWindowCommands.Hide);
                CQWAppManager.Instance().CloseQuickenMainWindow();
                QMenu classMenu = new QMenu();
                // CEF is shut down only when Country_US reports true.
                if (classMenu.Country_US())
                {
                    CQWAppManager.Instance().CEFShutdown();
                }
            }
            else
            {
                // A cancelled close clears the flag so the message loop keeps running.
                QuickenHostControl.StopRunningCefMessageLoop = false;
            }
        }

        protected override void OnStateChanged(EventArgs e)
        {
            base.OnStateChanged(e);
            MainViewModel viewModel = this.DataContext as MainViewModel;
            if (viewModel != null)
            {
                // Lets the view model raise its own events for minimize, maximize and restore.
                viewModel.RaiseStateChangeEvents();
            }
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
                MainViewModel viewModel = this.DataContext as MainViewModel;
                if (viewModel != null)
                {
                    // Activation paints the title bar as active.
                    viewModel.UpdateTitleBarBrush(true);
                }
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
                MainViewModel viewModel = this.DataContext as MainViewModel;
                if (viewModel != null)
                {
                viewModel.UpdateTitleBarBrush(true);
                }
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
                MainViewModel viewModel = this.DataContext as MainViewModel;
                if (viewModel != null)
                {
                // Losing focus paints the title bar as inactive.
                viewModel.UpdateTitleBarBrush(false);
                }
        }

        protected override void OnDeactivated(EventArgs e)
        {
            // Only the base call; the inactive brush is set by the activation-message branch of
            // the relay hook and by OnLostFocus.
            base.OnDeactivated(e);
        }
    }
}
