using System;
using System.Linq;
using System.Windows;
using EO.WebBrowser;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Intuit.Dalvevik.Map.Factories;
using ObviLio.Config;
using ObviLio.ExceptionHandler;
using ObviLio.ViewModels;
using Intuit.Dalvevik.Map.Helpers;
using System.IO;
using System.Collections.Generic;
using System.Windows.Interop;
using ObviLio.Helpers;
using Microsoft.Win32;
using System.Windows.Controls;
using System.Windows.Forms;
using Screen = System.Windows.Forms.Screen;

namespace ObviLio
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
	public partial class App : ISingleInstanceApp
	{
		private const string MainViewmodelFactoryKey = "MainViewModelFactory";
		public SplashScreen SplashScreen { get; set; }

		public App()
		{
			// The exception handler is set up first, so any failure in the container or settings
			// setup that follows is caught by it.
			UnhandledExceptionHandler.Initialize(Current);
			ContainerConfig.ConfigureContainer();
			AppSettingsHelper.Initialize();

			EO.WebBrowser.Runtime.AddLicense("YOUR_EO_WEBBROWSER_LICENSE_KEY");

			try
			{
				// Failures while creating the browser cache folder are only logged, so startup
				// continues with the browser's default cache settings.
				string dataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
				dataFolder = dataFolder + @"\Quicken\Inet\QWWebData";
				if (!Directory.Exists(dataFolder))
					Directory.CreateDirectory(dataFolder);

				EO.WebBrowser.Runtime.CachePath = dataFolder;
				EO.WebBrowser.Runtime.ExtraCommandLineArgs = "--force-renderer-accessibility";
			}
			catch (Exception ex)
			{
				IoC.Resolve<IErrorReport>(IoC.ErrorReport).LogData(ex.Message);
			}
		}

		protected override void OnExit(ExitEventArgs e)
		{
			try
			{
				// Errors during shutdown are swallowed so that exiting never raises a second
				// failure.
				UnhandledExceptionHandler.Uninitialize();
				base.OnExit(e);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Gets or sets the current screen.
		/// </summary>
		/// <value>The current screen.</value>
		public Screen CurrentScreen { get; set; }

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Application.Startup" /> event.
		/// </summary>
		/// <param name="e"><see cref="T:System.Windows.StartupEventArgs" /> that contains the event data.</param>
		protected override void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);

			try
			{
				var mainViewModel = IoC.Resolve<GenericFactory<MainViewModel>>(MainViewmodelFactoryKey).ConstructObject();
				MainWindow = new MainWindow
				{
					DataContext = mainViewModel
					, ShowActivated = false
					, ShowInTaskbar = false
				};
				NativeClipboardHelper.Init();
				var window = new WindowInteropHelper(MainWindow) {};
				window.EnsureHandle();

				if (!Program.AppLoadHelper.ShouldShowMainWindow())
				{
					// The flag value 20 combines SWP_NOZORDER and SWP_NOACTIVATE, so a window that
					// should stay hidden is parked off screen at a tiny size without gaining focus
					// or changing its Z order.
					NativeMethodsHelper.SetWindowPos(window.Handle, IntPtr.Zero, -100, -100, 10, 10, 20 /*SWP_NOZORDER | SWP_NOACTIVATE*/);
					MainWindow.Width = 1;
					MainWindow.Height = 1;
					MainWindow.WindowStartupLocation = WindowStartupLocation.Manual;
					MainWindow.Top = -100;
					MainWindow.Left = -100;
				}
				else
				{
					MainWindow.ShowActivated = true;
					MainWindow.ShowInTaskbar = true;
					// The size and position are reset to NaN before the saved values are applied,
					// so any earlier value from the window's own markup does not carry over.
					MainWindow.Width = double.NaN;
					MainWindow.Height = double.NaN;
					MainWindow.Left = double.NaN;
					MainWindow.Top = double.NaN;
					MainWindow.Left = AppSettingsHelper.App_Window_Left;
					MainWindow.Top = AppSettingsHelper.App_Window_Top;
					// If no window state has been saved, maximized is both stored and applied, so
					// a first run opens maximized.
					if (string.IsNullOrEmpty(AppSettingsHelper.App_WindowState))
					{
						AppSettingsHelper.App_WindowState = WindowState.Maximized.ToString();
						MainWindow.WindowState = WindowState.Maximized;
					}

					MainWindow.MinWidth = AppSettingsHelper.MinimumWindowWidth;
					MainWindow.MinHeight = AppSettingsHelper.MinimumWindowHeight;
					MainWindow.MaxWidth = AppSettingsHelper.MaximumWindowWidth;
					MainWindow.MaxHeight = AppSettingsHelper.MaximumWindowHeight;
					// The monitor is recorded before the LocationChanged handler is attached,
					// because that handler compares against CurrentScreen and would fail on a null
					// value.
					CurrentScreen = Screen.FromHandle(new WindowInteropHelper(MainWindow).Handle);
					MainWindow.LocationChanged += OnMainWindowLocationChanged;
					SystemEvents.DisplaySettingsChanged += OnDisplaySettingsChanged;
					SystemEvents.UserPreferenceChanged += OnUserPreferenceChanged;

					// A saved size of zero or less means none was stored, and the automatic size
					// stays in place.
					if (0 < AppSettingsHelper.App_Size_Height)
						MainWindow.Height = AppSettingsHelper.App_Size_Height;
					if (0 < AppSettingsHelper.App_Size_Width)
						MainWindow.Width = AppSettingsHelper.App_Size_Width;

					// These checks run in order, and each one tests either the live state or the
					// saved state, so the last match wins. A saved Normal followed by a live
					// Maximized state ends up maximized.
					if (((System.Windows.Application.Current.MainWindow.WindowState == WindowState.Normal)) ||
						(0 == string.Compare(AppSettingsHelper.App_WindowState, WindowState.Normal.ToString())))
					{
						MainWindow.WindowState = WindowState.Normal;
					}
					if (((System.Windows.Application.Current.MainWindow.WindowState == WindowState.Minimized)) ||
						(0 == string.Compare(AppSettingsHelper.App_WindowState, WindowState.Minimized.ToString())))
					{
						MainWindow.WindowState = WindowState.Minimized;
					}
					if (((System.Windows.Application.Current.MainWindow.WindowState == WindowState.Maximized)) ||
						(0 == string.Compare(AppSettingsHelper.App_WindowState, WindowState.Maximized.ToString())))
					{
						MainWindow.WindowState = WindowState.Maximized;
					}
				}

				MainWindow.Show();
				// The window is shown first so that it gets created fully, and then it is hidden
				// with SW_HIDE when it should not appear.
				if (!Program.AppLoadHelper.ShouldShowMainWindow())
				{
					NativeMethodsHelper.ShowWindow(window.Handle, 0 /*SW_HIDE*/);
				}

				// Completion is reported to the splash screen only after the dispatcher has
				// handled the pending work from Show.
				Dispatcher.BeginInvoke((Action)(() =>
				{
					if (SplashScreen != null)
						SplashScreen.LoadCompleted();
				}));
			}
			catch (ApplicationException appEx)
			{
				// These startup messages are treated as expected exits. Each one is logged and
				// then the application shuts down cleanly. Any other ApplicationException is
				// rethrown with its stack intact.
				if (appEx.Message.Contains("DeliveryNeedsRestart"))
				{
					// Delivery Needs Restart is not an exception but part of the normal way of things. Patching wants us to restart.
					// Let's make sure we have an RDDT since we will have a small taskbar icon
					IoC.Resolve<IErrorReport>(IoC.ErrorReport).LogData("eDelivery wants us to restart. The following exception, " +
						"System.ApplicationException: DeliveryNeedsRestart, does not represent an error. Patches at startup are being applied.",
						logType.log);
					IoC.Resolve<IErrorReport>(IoC.ErrorReport).LogData(appEx.ToString());
					UnhandledExceptionHandler.ShutdownAppGracefully();
					return;
				}
				else if (appEx.Message.Contains("UserRejectsLicense"))
				{
					// the user clicked on cancel when offered a license agreement to accept or reject.
					//Need to provide reason as user interaction.
					IoC.Resolve<IErrorReport>(IoC.ErrorReport).LogData("User Rejected License Aggrement", logType.log);
					IoC.Resolve<IErrorReport>(IoC.ErrorReport).LogData(appEx.ToString());
					UnhandledExceptionHandler.ShutdownAppGracefully();
					return;
				}
				else if (appEx.Message.Contains("BuildCacheException"))
				{
					IoC.Resolve<IErrorReport>(IoC.ErrorReport).LogData("Form File Scan Failed", logType.log);
					IoC.Resolve<IErrorReport>(IoC.ErrorReport).LogData(appEx.ToString());
					UnhandledExceptionHandler.ShutdownAppGracefully();
					return;
				}
                else if (appEx.Message.Contains("ManagedStartupException"))
                {
                    // QW is failing to start unknown reason
                    //Need to provide reason as user interaction.
                    IoC.Resolve<IErrorReport>(IoC.ErrorReport).LogData("qw.dll Failed to Startup", logType.log);
                    IoC.Resolve<IErrorReport>(IoC.ErrorReport).LogData(appEx.ToString());
                    UnhandledExceptionHandler.ShutdownAppGracefully();
                    return;
                }
                throw; 
            }

		}

		#region Event Handlers
		/// <summary>
		/// When display settings change, such as from a user
		/// changing monitor resolutions, adjust the Window
		/// accordingly
		/// </summary>
		/// <param name="sender"><see cref="System.Windows.Application" /> that was the source of the event.</param>
		/// <param name="e"><see cref="T:System.EventArgs" /> that contains the event data.</param>
		private void OnDisplaySettingsChanged(object sender, EventArgs e)
		{
			var screen = Screen.FromHandle(new WindowInteropHelper(MainWindow).Handle);
			CurrentScreen = screen;
			MainWindow.MaxWidth = CurrentScreen.WorkingArea.Width;
			MainWindow.MaxHeight = CurrentScreen.WorkingArea.Height;
			// Setting the state to itself reapplies it against the new maximum size, so a
			// maximized window is sized again for the changed working area.
			MainWindow.WindowState = MainWindow.WindowState;
		}

		/// <summary>
		/// When user preference settings change, such as from a user
		/// changing monitor resolutions, adjust the Window
		/// accordingly
		/// </summary>
		/// <param name="sender"><see cref="System.Windows.Application" /> that was the source of the event.</param>
		/// <param name="e"><see cref="T:System.EventArgs" /> that contains the event data.</param>
		private void OnUserPreferenceChanged(object sender, EventArgs e)
		{
			var screen = Screen.FromHandle(new WindowInteropHelper(MainWindow).Handle);
			CurrentScreen = screen;
			MainWindow.MaxWidth = CurrentScreen.WorkingArea.Width;
			MainWindow.MaxHeight = CurrentScreen.WorkingArea.Height;
			MainWindow.WindowState = MainWindow.WindowState;
		}

		/// <summary>
		/// Updates the window state when the user moves it to a different monitor
		/// </summary>
		/// <param name="sender"><see cref="System.Windows.Application" /> that was the source of the event.</param>
		/// <param name="e"><see cref="T:System.EventArgs" /> that contains the event data.</param>
		private void OnMainWindowLocationChanged(object sender, EventArgs e)
		{
			var screen = Screen.FromHandle(new WindowInteropHelper(MainWindow).Handle);
			// The limits are updated only when the window moves onto a different monitor, and the
			// window is then set to normal so the new maximum size takes effect.
			if (CurrentScreen.DeviceName != screen.DeviceName)
			{
				CurrentScreen = screen;
				MainWindow.MaxWidth = CurrentScreen.WorkingArea.Width;
				MainWindow.MaxHeight = CurrentScreen.WorkingArea.Height;
				MainWindow.WindowState = WindowState.Normal;
			}
		}

		#endregion region

		#region ISingleInstanceApp Members
		public bool SignalExternalCommandLineArgs(IList<string> args)
		{
			bool result = true;
			// Bring window to foreground
			if (MainWindow != null)
			{
				// When a second instance starts, a minimized window is restored before it is
				// activated. This method always returns true.
				if (MainWindow.WindowState == WindowState.Minimized)
				{
					MainWindow.WindowState = WindowState.Normal;
				}

				MainWindow.Activate();

				// Send off command line args.
				var shell = MainWindow as MainWindow;
				if (shell != null)
				{
					shell.SendNewArguments(args);
				}
			}
			else
			{
				result = true;
			}
			return result;
		}
		#endregion

	}
}
