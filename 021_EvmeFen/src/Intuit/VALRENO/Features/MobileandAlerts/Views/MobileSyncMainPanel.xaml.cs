using System.Windows.Controls;
using Intuit.VALRENO.Features.MobileandAlerts.ViewModel;

namespace Intuit.VALRENO.Features.MobileandAlerts.Views
{
    /// <summary>
    /// Interaction logic for MobileSyncMainPanel.xaml
    /// </summary>
    public partial class MobileSyncMainPanel :UserControl
    {
        public MobileSyncMainPanel()
        {
            InitializeComponent();
            // Each panel gets its own new view model.
            this.DataContext = new MobileSyncMainPanelVm();
        }
    }
}
