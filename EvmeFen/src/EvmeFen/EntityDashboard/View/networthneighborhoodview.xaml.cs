/*
 * Code-behind for the net worth control; the view-model constructor loads the XAML first, then
 * binds only the view model's NetWorthNeighborhood part as data context.
 */
using System.Windows.Controls;
using EvmeFen.EntityDashboard.ViewModel;

namespace EvmeFen.EntityDashboard.View
{
    public partial class NetWorthNeighborhoodView : UserControl
    {
        public NetWorthNeighborhoodView()
        {
            InitializeComponent();
        }

        public NetWorthNeighborhoodView(EntityDashboardViewModel viewModel) : this()
        {
            DataContext = viewModel.NetWorthNeighborhood;
        }
    }
}
