/*
 * Two button handlers for a tour window: both close it, and the setup handler then opens the
 * connection dialog with fixed arguments.
 */
using System.Windows;
using System.Windows.Controls;
using Garmevo.Interface;
using EvmeFen.EasyConnect;

namespace EvmeFen.MobileandAlerts.Views
{
    public partial class MobileTourWindow : Window
    {
        public MobileTourWindow()
        {
            InitializeComponent();
        }

        private void OnSetupMobileApp(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
            // Called after Close, so the tour window is already shut.
            EasyConnectHelper.ShowEasyConnectDialog(true, false, false, "");
        }

        private void OnSkipToDashboard(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }
    }
}
