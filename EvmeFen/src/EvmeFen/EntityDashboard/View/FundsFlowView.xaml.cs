using EvmeFen.EntityDashboard.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace EvmeFen.EntityDashboard.View
{
    /// <summary>
    /// Code-behind for FundsFlowView.
    /// </summary>
    public partial class FundsFlowView : UserControl
    {
        private FundsFlowViewModel _vm;

        public FundsFlowView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chart.Model and DataContext share the same FundsFlow instance.
        /// </summary>
        public FundsFlowView(EntityDashboardViewModel viewModel) : this()
        {
            _vm = viewModel.FundsFlow;
            DataContext = _vm;
            Chart.Model = _vm;
        }

        /// <summary>
        ///Needed to get the contextmenu to popup by clicking the button. Moving along the bottom edge.
        /// </summary>
        private void KebabButton_Click(object sender, RoutedEventArgs e)
        {
            // Returns quietly when the sender is not a Button or has no menu attached.
            if (!(sender is Button button) || button.ContextMenu == null)
                return;

            // Bottom placement against the button drops the menu just under its lower edge;
            // PlacementTarget must be set before IsOpen, or the menu opens relative to the mouse.
            button.ContextMenu.Placement = PlacementMode.Bottom;
            button.ContextMenu.PlacementTarget = button;
            button.ContextMenu.IsOpen = true;
        }
    }
}
