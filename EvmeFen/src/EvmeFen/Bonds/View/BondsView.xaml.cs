/*
 * Code-behind for the bonds view: it loads the XAML and, when given a view model, sets it as the
 * DataContext for bindings.
 */
using System.Windows.Controls;
using EvmeFen.Bonds.ViewModel;

namespace EvmeFen.Bonds.View
{
    public partial class BondsView : UserControl
    {
        public BondsView()
        {
            InitializeComponent();
        }

        public BondsView(BondsViewModel viewModel) : this()
        {
            DataContext = viewModel;
        }
    }
}
