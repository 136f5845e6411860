/*
 * Code-behind for the summary page. It loads its XAML and binds a new ZillowSummaryViewModel,
 * passing the hosting window and the runDirectly flag through unchanged.
 */
using System.Windows;
using System.Windows.Controls;
using EvmeFen.Zillow.ViewModel;

namespace EvmeFen.Zillow.Views
{
    /// <summary>
    /// Interaction logic for ZillowSummary.xaml
    /// </summary>
    public partial class ZillowSummary : UserControl
    {
        public ZillowSummary(Window parentWindow, bool runDirectly)
        {
            InitializeComponent();
            this.DataContext = new ZillowSummaryViewModel(parentWindow, runDirectly);
        }
    }
}
