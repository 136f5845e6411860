/*
 * Sets up the panel by loading its XAML layout and binding it to a new MobileSyncMainPanelVm view
 * model.
 */
using System.Windows.Controls;
using EvmeFen.MobileandAlerts.ViewModel;

namespace EvmeFen.MobileandAlerts.Views
{
    /// <summary>
    /// Interaction logic for MobileSyncMainPanel.xaml
    /// </summary>
    public partial class MobileSyncMainPanel :UserControl
    {
        public MobileSyncMainPanel()
        {
            InitializeComponent();
            this.DataContext = new MobileSyncMainPanelVm();
        }
    }
}
