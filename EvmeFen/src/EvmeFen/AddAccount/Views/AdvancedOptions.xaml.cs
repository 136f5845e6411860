/*
 * Window for the advanced connection options. The constructor builds the view and hands the window
 * itself to AdvancedOptionsVm as the data context, so the view model's commands can close it.
 */
using EvmeFen.AddAccount.ViewModel;
using EvmeFen.AddAccount.Utility;
using EvmeFen.Institutions;
using Garmevo.Interface;
using Garmevo.Interface.App;

namespace EvmeFen.AddAccount.Views
{
    /// <summary>
    /// Interaction logic for AdvancedOptions.xaml
    /// </summary>
    public partial class AdvancedOptions : System.Windows.Window
    {
        public AdvancedOptions(Institution selectedInstitution, bool isLoanFlow)
        {
            InitializeComponent();
            DataContext = new AdvancedOptionsVm(this, selectedInstitution, isLoanFlow);
        }
    }
}
