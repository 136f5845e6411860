/*
 * Code-behind for the sharing control; the view-model constructor loads the XAML, then binds only
 * the view model's EntitySharing part as data context.
 */
using System.Windows.Controls;
using EvmeFen.EntityDashboard.ViewModel;

namespace EvmeFen.EntityDashboard.View
{
    public partial class EntitySharingView : UserControl
    {
        public EntitySharingView()
        {
            InitializeComponent();
        }

        public EntitySharingView(EntityDashboardViewModel viewModel) : this()
        {
            DataContext = viewModel.EntitySharing;
        }
    }
}
