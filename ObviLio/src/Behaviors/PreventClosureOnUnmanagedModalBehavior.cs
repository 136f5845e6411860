/*
 * Keeps the main window and the native host process's top-level windows minimizing and restoring
 * together, and returns the foreground to the main window when a window in its tree takes it.
 * After attaching, the behavior installs two out-of-context WinEvent hooks, one for foreground
 * changes and one for minimize start and end. Their static callbacks share static fields: the host
 * handle from QuickenHostHandle, the main window handle from SourceInitialized, the last
 * non-minimized state and placement, and the host windows hidden during a minimize. Window events
 * refresh the captured state, and CleanupCommand detaches the behavior, removing both hooks and
 * all handlers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Interop;
using System.Windows.Threading;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using QuickenInteropNS;
using ObviLio.Helpers;

namespace ObviLio.Behaviors
{
    [ExcludeFromCodeCoverage]
    public class PreventClosureOnUnmanagedModalBehavior : Behavior<Window>
    {
        #region MEMBERS
        /// <summary>
        /// The change callback copies the handle into static _hostHandle, which the hook callbacks
        /// read; until it is non-zero, both callbacks return early.
        /// </summary>
        public static readonly DependencyProperty QuickenHostHandleProperty =
            DependencyProperty.Register(QUICKEN_HOST_HANDLE_PROPERTY_NAME, typeof(IntPtr),
                typeof(PreventClosureOnUnmanagedModalBehavior),
                new PropertyMetadata(default(IntPtr), PropertyChangedCallback));

        public static readonly DependencyProperty CleanupCommandProperty = DependencyProperty.Register(
            "CleanupCommand",
            typeof(ICommand),
            typeof(PreventClosureOnUnmanagedModalBehavior),
            new UIPropertyMetadata());

        /// <summary>
        /// Hook handles are kept per instance, so detaching removes only the hooks this instance
        /// installed.
        /// </summary>
        private IntPtr _foregroundEventHook;

        private const string QUICKEN_HOST_HANDLE_PROPERTY_NAME = "QuickenHostHandle";

        private const uint EVENT_SYSTEM_MINIMIZESTART = 0x0016;
        private const uint EVENT_SYSTEM_MINIMIZEEND = 0x0017;
        private const uint WS_THICKFRAME = 0x00040000;
        private const uint WS_VISIBLE = 0x10000000;

        /// <summary>
        /// The delegates live in static readonly fields so they stay reachable while native code
        /// holds the callbacks; a delegate the garbage collector had reclaimed would fail on the
        /// next event.
        /// </summary>
        private static readonly NativeMethodsHelper.WinEventDelegate WindowProcEventDelegate = OnWindowProcEventFired;
        private static readonly NativeMethodsHelper.WinEventDelegate MinimizeEventDelegate = OnMinimizeEventFired;

        private static IntPtr _hostHandle = IntPtr.Zero;

        /// <summary>
        /// The last state seen while the window was not minimized; it is written to the settings as
        /// the state to restore.
        /// </summary>
        private static WindowState _previousWindowState;
        private static IntPtr _mainWindowHandle;

        /// <summary>
        /// GetWindowPlacement requires the length field to be set to the structure size before it
        /// fills the structure.
        /// </summary>
        private static NativeMethodsHelper.WindowPlacement _previousSize = new NativeMethodsHelper.WindowPlacement
        {
            length = Marshal.SizeOf(typeof(NativeMethodsHelper.WindowPlacement))
        };

        private IntPtr _minimizeEventHook;
        private static IntPtr _previousFocusedWindow;
        /// <summary>
        /// Host windows hidden on minimize, in the order they were hidden; on restore they are
        /// shown in reverse order and the list is cleared.
        /// </summary>
        private static IList<IntPtr> _hiddenOwnedWindows;

        #endregion

        #region  PROPERTIES
        public IntPtr QuickenHostHandle
        {
            get
            {
                return (IntPtr)GetValue(QuickenHostHandleProperty);
            }
            set
            {
                SetValue(QuickenHostHandleProperty, value);
            }
        }

        public ICommand CleanupCommand
        { 
            get { return (ICommand)GetValue(CleanupCommandProperty); }
            set { SetValue(CleanupCommandProperty, value); }
        }
        #endregion

        #region UI METHODS
        protected override void OnAttached()
        {
            base.OnAttached();
            // Seeds the saved state before any window event fires.
            _previousWindowState = AssociatedObject.WindowState;
            AssociatedObject.SourceInitialized += OnWindowSourceInitialized;
            AssociatedObject.StateChanged += this.OnAssociatedObjectStateChanged;
            AssociatedObject.SizeChanged += OnAssociatedObjectSizeChanged;
            AssociatedObject.LocationChanged += OnAssociatedObjectLocationChanged;
            AssociatedObject.Activated += OnAssociatedObjectActivated;

            // Queued to the dispatcher so the hooks are set from the UI thread; out-of-context
            // WinEvent callbacks arrive through the message loop of the thread that set them, so
            // the callbacks can read WPF objects directly.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(BuildWindowHook));
            // The list is static and is re-created on every attach, so any handles left over from
            // an earlier instance are dropped.
            _hiddenOwnedWindows = new List<IntPtr>();
            this.CleanupCommand = new DelegateCommand(this.OnCleanupCommandExecuted);

        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            // A zero handle means the hook was never installed or was already removed, so a second
            // detach skips the unhook call.
            if (_foregroundEventHook != IntPtr.Zero)
            {
                NativeMethodsHelper.UnhookWinEvent(_foregroundEventHook);
                _foregroundEventHook = IntPtr.Zero;
            }

            if (_minimizeEventHook != IntPtr.Zero)
            {
                NativeMethodsHelper.UnhookWinEvent(_minimizeEventHook);
                _minimizeEventHook = IntPtr.Zero;
            }

            if (this.AssociatedObject != null)
            {
                this.AssociatedObject.SourceInitialized -= this.OnWindowSourceInitialized;
                AssociatedObject.StateChanged -= this.OnAssociatedObjectStateChanged;
                AssociatedObject.SizeChanged -= this.OnAssociatedObjectSizeChanged;
                AssociatedObject.LocationChanged -= OnAssociatedObjectLocationChanged;
                AssociatedObject.Activated -= OnAssociatedObjectActivated;
            }
        }

        private void OnAssociatedObjectActivated(object sender, EventArgs e)
        {
            this.CaptureWindowSizeAndState();
        }

        /// <summary>
        /// Only instances of this behavior update the shared handle, and the most recent value wins
        /// for every instance.
        /// </summary>
        private static void PropertyChangedCallback(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var behavior = obj as PreventClosureOnUnmanagedModalBehavior;
            if (behavior != null)
            {
                _hostHandle = (IntPtr)e.NewValue;
            }
        }

        private static void OnMinimizeEventFired(IntPtr hWinEventHook, uint eventType, System.IntPtr hWnd, int idObject, int idChild, uint dwEventThread, uint dwmsEventTime)
        {
            // Events for windows other than the main window are ignored, as are all events before
            // both handles are known.
            if (Application.Current == null || Application.Current.MainWindow == null || _hostHandle == IntPtr.Zero ||
                hWnd != _mainWindowHandle)
            {
                return;
            }

            // the user has pressed the main Obvilio minimize button
            if (eventType == EVENT_SYSTEM_MINIMIZESTART)
            {
                // Saves the state from before the minimize, for example Maximized, rather than
                // Minimized.
                AppSettingsHelper.App_WindowState = Convert.ToString(_previousWindowState);

                // store all resizable and all visible top-level windows of the host process
                var ownerWindows = NativeMethodsHelper.GetTopLevelChildren(_hostHandle,
                    WS_THICKFRAME, "");
                var popupWindows = NativeMethodsHelper.GetTopLevelChildren(_hostHandle, WS_VISIBLE, "");
                
                // find the set of windows that are both resizable and visible
                var windowsToHide = ownerWindows.Intersect(popupWindows);

                // hide them
                foreach (var hostWindow in windowsToHide)
                {
                    // Each window is recorded before it is hidden, so a restore shows exactly
                    // these windows again.
                    _hiddenOwnedWindows.Add(hostWindow);
                    NativeMethodsHelper.ShowWindow(hostWindow, (int)NativeMethodsHelper.ShowWindowCommands.Hide);
                }

                NativeMethodsHelper.ShowWindow(_mainWindowHandle, (int)NativeMethodsHelper.ShowWindowCommands.Minimize);
            }
            // the user has pressed the main Obvilio restore down button
            else if (eventType == EVENT_SYSTEM_MINIMIZEEND)
            {
                // restore the main Obvilio
                NativeMethodsHelper.ShowWindow(_mainWindowHandle, (int)NativeMethodsHelper.ShowWindowCommands.Show);

                // restore the previously visible windows (necessary to ensure the correct order)
                foreach (var window in _hiddenOwnedWindows.Reverse())
                {
                    // The field is typed IList, so Reverse here is the LINQ extension, which
                    // yields a reversed sequence and leaves the list itself unchanged.
                    NativeMethodsHelper.ShowWindow(window, (int)NativeMethodsHelper.ShowWindowCommands.Normal);
                }

                // Cleared after restoring, so the next minimize starts from an empty list.
                _hiddenOwnedWindows.Clear();
            }
        }

        private static void OnWindowProcEventFired(IntPtr hWinEventHook, uint eventType, System.IntPtr hWnd, int idObject,
            int idChild, uint dwEventThread, uint dwmsEventTime)
        {   

            // The root ancestor of the window that took the foreground, used to tell whether that
            // window belongs to the main window's tree.
            var rootHWnd = NativeMethodsHelper.GetAncestor(hWnd, (uint)NativeMethodsHelper.GetWindowArgument.GA_ROOT);

            if (Application.Current == null || Application.Current.MainWindow == null || _hostHandle == IntPtr.Zero)
            {
                return;
            }

            var windowState = Application.Current.MainWindow.WindowState;
            // Toggles the field: after an event whose root is the main window, the stored value is
            // the main handle, so the next event sets it to zero and skips the refocus block.
            _previousFocusedWindow = _previousFocusedWindow == _mainWindowHandle ? IntPtr.Zero : rootHWnd;

            // Record the current popup titled window 
            var ultimateWindow = NativeMethodsHelper.GetUltimateParent(hWnd);

            /*
             * Always set the last active popup even if hWnd == _hostHandle so that MW receive LostFocus and 
             * ChangeFocusToLastPopup works properly even after dialog like Make_One_One_Edit_2 which opens 
             * when users right click txn in register->Edit_Special->Make one to one.
             */
            if (ultimateWindow == _mainWindowHandle && hWnd != _mainWindowHandle && hWnd != _hostHandle)
            {
                // Only windows rooted under the main window, other than the main and host windows
                // themselves, are recorded as the last active popup.
                QuickenInteropNS.CQWAppManager.Instance().SetLastActivePopup(hWnd);
            }

            // The refocus runs only when a window rooted under the main window, but not the main
            // window itself, takes the foreground while the main window is not minimized and the
            // previous value is non-zero.
            if (_previousFocusedWindow != IntPtr.Zero && hWnd != _mainWindowHandle && rootHWnd == _mainWindowHandle && windowState != WindowState.Minimized)  // if the main window is not minimized
            {
                // the current window is the main window, either because it owns the modal dialog, or because the user clicked on it
                // note that IsFocused is false, even if focus is set back to MW after a dialog is closed since they're not yet focused?
                if (Application.Current.MainWindow.IsFocused || NativeMethodsHelper.GetForegroundWindow() == _hostHandle)
                {
                    _previousFocusedWindow = IntPtr.Zero;
                    // if _previousFocusedWindow is pointing to a parent of this already losing foreground window, ignore it, as it ruins the call to SetForegroundWindow
                    NativeMethodsHelper.SetForegroundWindow(_mainWindowHandle);
                }
            }
        }

        private void OnWindowSourceInitialized(object sender, EventArgs e)
        {
            // The handle exists only from SourceInitialized on; before that it is zero and the
            // minimize callback matches no real window.
            _mainWindowHandle = new WindowInteropHelper(AssociatedObject).Handle;
        }

        private void BuildWindowHook()
        {
            // Process and thread ids of 0 listen to every process on the desktop, which is why
            // both callbacks filter events by handle.
            _foregroundEventHook = NativeMethodsHelper.SetWinEventHook(NativeMethodsHelper.EVENT_SYSTEM_FOREGROUND, NativeMethodsHelper.EVENT_SYSTEM_FOREGROUND,
                IntPtr.Zero, WindowProcEventDelegate, 0, 0, NativeMethodsHelper.WINEVENT_OUTOFCONTEXT);
            _minimizeEventHook = NativeMethodsHelper.SetWinEventHook(EVENT_SYSTEM_MINIMIZESTART, EVENT_SYSTEM_MINIMIZEEND,
                IntPtr.Zero, MinimizeEventDelegate, 0, 0, NativeMethodsHelper.WINEVENT_OUTOFCONTEXT);
        }

        private void OnAssociatedObjectSizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.CaptureWindowSizeAndState();
        }

        private void OnAssociatedObjectStateChanged(object sender, EventArgs e)
        {
            this.CaptureWindowSizeAndState();

            // Writes the last non-minimized state, so minimizing still stores a state such as
            // Maximized.
            AppSettingsHelper.App_WindowState = Convert.ToString(_previousWindowState);
        }

        private void OnAssociatedObjectLocationChanged(object sender, EventArgs e)
        {
            this.CaptureWindowSizeAndState();
        }
        
        /// <summary>
        /// Skipped while the window is minimized, so the saved state and placement keep their
        /// values from before the minimize.
        /// </summary>
        private void CaptureWindowSizeAndState()
        {
            if (AssociatedObject.WindowState != WindowState.Minimized)
            {
                _previousWindowState = AssociatedObject.WindowState;
                // the user left-dragging to remove the maximized style is changing the buttons from green to yellow but 
                // that doesn't seem to change restore values
                NativeMethodsHelper.GetWindowPlacement(_mainWindowHandle, ref _previousSize);
            }
        }

        private void OnCleanupCommandExecuted()
        {
            // Detach runs OnDetaching, which unhooks and unsubscribes; the static fields keep
            // their last values.
            this.Detach();
        }

        #endregion
    }
}
