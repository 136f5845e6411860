/*
 * Code-behind for a WPF card control whose constructor only loads its XAML markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace EvmeFen.EntityDashboard.View.Cards
{
    /// <summary>
    /// Interaction logic for FundsFlowSummaryCard.xaml
    /// </summary>
    public partial class FundsFlowSummaryCard : UserControl
    {
        public FundsFlowSummaryCard()
        {
            InitializeComponent();
        }
    }
}
