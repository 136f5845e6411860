/*
 * Code-behind for a dashboard control; the view-model constructor loads the XAML first, then binds
 * the whole EntityDashboardViewModel as its data context.
 */
using System.Windows.Controls;
using EvmeFen.EntityDashboard.ViewModel;

namespace EvmeFen.EntityDashboard.View
{
    public partial class EntityDashboardView : UserControl
    {
        public EntityDashboardView()
        {
            InitializeComponent();
        }

        public EntityDashboardView(EntityDashboardViewModel viewModel) : this()
        {
            DataContext = viewModel;
        }
    }
}
