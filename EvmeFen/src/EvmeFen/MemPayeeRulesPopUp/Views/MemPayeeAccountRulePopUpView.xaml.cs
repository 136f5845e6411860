/*
 * Account-rule popup: after loading its markup, it binds to the shared rule view model, which sets
 * font size and minimum width.
 */
using System.Windows;
using EvmeFen.MemPayeeRulesPopUp.Models;
using EvmeFen.MemPayeeRulesPopUp.ViewModels;

namespace EvmeFen.MemPayeeRulesPopUp.Views
{
    public partial class MemPayeeAccountRulePopUpView
    {
        public MemPayeeAccountRulePopUpView(MemPayeeRulesPopUpData memPayeeRulesPopUpData)
        {
            InitializeComponent();
            DataContext = new MemPayeeRulesPopUpVM(memPayeeRulesPopUpData);
        }
    }
}
