/*
 * Shows a WPF splash window whose image comes from a path supplied by CQWAppManager, then shuts
 * down its dispatcher at most once when loading completes.
 */
using System;
using System.Windows;

namespace ObviLio
{
    /// <summary>
    /// Interaction logic for SplashScreen.xaml
    /// </summary>
    public partial class SplashScreen : Window
    {
        public SplashScreen()
        {
            InitializeComponent();
            string splashScreenPath = QuickenInteropNS.CQWAppManager.Instance().GetSplashScreenPath();
            if(System.IO.File.Exists(splashScreenPath))  // if file does not exist then set the default splash screen.
            {
                splashImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(splashScreenPath));
            }
        }

        /// <summary>
        /// Static, so shared by all instances: after the first LoadCompleted call, later calls from
        /// any thread skip the shutdown.
        /// </summary>
        private static bool shutdownInvoked = false;
        static private Object syncObject = new Object();

        public void LoadCompleted()
        {
            lock (syncObject)
            {
                if (!shutdownInvoked)
                {
                    shutdownInvoked = true;
                    // Stops this window's dispatcher loop, ending the splash screen's message
                    // processing.
                    this.Dispatcher.InvokeShutdown();
                }
            }
        }
    }
}
