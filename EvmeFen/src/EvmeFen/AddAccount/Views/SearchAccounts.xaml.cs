using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using EvmeFen.AddAccount.ViewModel;

namespace EvmeFen.AddAccount.Views
{
    /// <summary>
    /// The pop-up under the connected page's search box listing the institutions found.
    /// </summary>
    public partial class SearchAccounts : Popup
    {
        public SearchAccounts(Window parentWindow, bool isLoanAccountFlow)
        {
            this.InitializeComponent();
            this.DataContext = new SearchAccountsVm(parentWindow, isLoanAccountFlow);
        }

        /// <summary>
        /// A click on a row picks it and closes the list.
        /// </summary>
        private void ResultsList_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.DataContext is SearchAccountsVm searchAccountsVm && searchAccountsVm.SelectionIndex >= 0)
            {
                this.IsOpen = false;
                searchAccountsVm.OnItemSelected();
            }
        }
    }
}
