/*
 * Window that shows alerts bound to the AlertWindowVm passed to its constructor, and opens a
 * clicked hyperlink by starting a process with the link's URI.
 */
using System.Windows;
using System.Windows.Navigation;

namespace ObviLio.Views
{
    /// <summary>
    /// Interaction logic for AlertsWindow.xaml
    /// </summary>
    public partial class AlertsWindow : Window
    {
        #region Constructor

        public AlertsWindow(ObviLio.ViewModels.AlertWindowVm viewModel)
        {
            this.InitializeComponent();
            this.DataContext = viewModel;
        }

        #region Event handlers

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            System.Diagnostics.Process.Start(e.Uri.ToString());
        }
        #endregion

        #endregion
    }
}
