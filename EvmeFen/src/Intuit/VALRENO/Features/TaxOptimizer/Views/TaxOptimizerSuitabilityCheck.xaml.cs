/*
 * Modal window whose bindings use a new TaxOptimizerSuitabilityCheckVm; its continue handler
 * closes it with DialogResult true for the ShowDialog caller.
 */
using System.Windows;
using EvmeFen.TaxOptimizer.ViewModels;

namespace EvmeFen.TaxOptimizer.Views
{
    /// <summary>
    /// Interaction logic for TaxOptimizerSuitabilityCheck.xaml
    /// </summary>
    public partial class TaxOptimizerSuitabilityCheck : Window
    {
        private void OnContinueButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        public TaxOptimizerSuitabilityCheck()
        {
            InitializeComponent();
            DataContext = new TaxOptimizerSuitabilityCheckVm();
        }
    }
}
