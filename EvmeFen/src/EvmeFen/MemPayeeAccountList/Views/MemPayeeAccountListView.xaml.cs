/*
 * Account-list popup window: after loading its markup it binds to a view model built from the
 * payload, which supplies the accounts and sizing.
 */
using System.Windows;
using EvmeFen.MemPayeeAccountList.Models;
using EvmeFen.MemPayeeAccountList.ViewModels;

namespace EvmeFen.MemPayeeAccountList.Views
{
    public partial class MemPayeeAccountListView
    {
        public MemPayeeAccountListView(MemPayeeAccountListData memPayeeAccountListData)
        {
            InitializeComponent();
            DataContext = new MemPayeeAccountListVM(memPayeeAccountListData);
        }
    }
}
