using System.Windows;
using EvmeFen.Dashboard.Helper;

namespace EvmeFen.Dashboard.View.Popups
{
    /// <summary>
    /// Asks whether to put the dashboard tiles back to their default set and order.
    /// </summary>
    public partial class RestoreTilesSettings : Window
    {
        public RestoreTilesSettings()
        {
            InitializeComponent();
        }

        private void Yes_Click(object sender, RoutedEventArgs e)
        {
            DashboardHelper.Instance.RestoreDefaultTiles();
            DialogResult = true;
        }

        private void No_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
