/*
 * Code-behind for the investment partnerships control; the view-model constructor loads the XAML
 * first, then binds the whole EntityDashboardViewModel as data context.
 */
using System.Windows.Controls;
using EvmeFen.EntityDashboard.ViewModel;

namespace EvmeFen.EntityDashboard.View
{
    public partial class InvestmentPartnershipsView : UserControl
    {
        public InvestmentPartnershipsView()
        {
            InitializeComponent();
        }

        public InvestmentPartnershipsView(EntityDashboardViewModel viewModel) : this()
        {
            DataContext = viewModel;
        }
    }
}
