using System;
using System.Threading;
using System.Windows.Threading;
using Intuit.Dalvevik.Map.Helpers;
using ObviLio.Helpers;

namespace ObviLio
{
    /// <summary>
    /// The program's start: reads the command-line switches, keeps one running instance (unless
    /// started with "m"), shows the splash screen on its own thread, then creates and runs the
    /// application.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The name the running instance is known by; a later start with the same name hands its
        /// command line to it and ends.
        /// </summary>
        private const string SingleInstanceName = "ObviLio";

        /// <summary>
        /// The switches this start was given, read by the application and its windows.
        /// </summary>
        public static AppLoadHelper AppLoadHelper { get; } = new AppLoadHelper();

        [STAThread]
        public static void Main(string[] args)
        {
            AppLoadHelper.ParseCommandLineArguments(args);

            bool singleInstance = !AppLoadHelper.IsMultipleInstance;
            if (singleInstance && !SingleInstance<App>.InitializeAsFirstInstance(SingleInstanceName))
            {
                // Another instance runs and now has this start's arguments.
                return;
            }

            try
            {
                // The splash screen shows while the application sets itself up; it closes once
                // the main window has been shown.
                SplashScreen splashScreen = AppLoadHelper.ShouldShowSplashScreen() ? ShowSplashScreen() : null;
                var app = new App { SplashScreen = splashScreen };
                app.Run();
            }
            finally
            {
                if (singleInstance)
                {
                    SingleInstance<App>.Cleanup();
                }
            }
        }

        /// <summary>
        /// The splash screen runs its own dispatcher on its own thread, so it keeps painting while
        /// the main thread starts the host; LoadCompleted ends that dispatcher and the thread.
        /// </summary>
        private static SplashScreen ShowSplashScreen()
        {
            SplashScreen splashScreen = null;
            using (var shown = new ManualResetEvent(false))
            {
                var splashThread = new Thread(() =>
                {
                    splashScreen = new SplashScreen();
                    splashScreen.Show();
                    shown.Set();
                    Dispatcher.Run();
                });
                splashThread.SetApartmentState(ApartmentState.STA);
                splashThread.IsBackground = true;
                splashThread.Start();
                shown.WaitOne();
            }

            return splashScreen;
        }
    }
}
