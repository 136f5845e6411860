/*
 * WPF popup code-behind that builds its markup-defined content, then gives each new instance its
 * own view model as the binding source.
 */
using EvmeFen.Dashboard.ViewModel.Popups;
using System.Windows.Controls.Primitives;

namespace EvmeFen.Dashboard.View.Popups
{
    /// <summary>
    /// Interaction logic for DashboardIntro.xaml
    /// </summary>
    public partial class DashboardIntro : Popup
    {
        public DashboardIntro()
        {
            InitializeComponent();
            DataContext = new DashboardIntroVm();
        }

    }
}
