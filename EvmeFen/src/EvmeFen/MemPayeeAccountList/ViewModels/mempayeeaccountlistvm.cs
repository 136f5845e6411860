/*
 * View model for the account-list popup. It exposes the payload's accounts and picks text size and
 * minimum width from the large-font flag, then raises change notifications so bindings read them.
 */
using EvmeFen.MemPayeeAccountList.Models;
using Garmevo.Interface.App;
using System.Collections.Generic;

namespace EvmeFen.MemPayeeAccountList.ViewModels
{
    internal class MemPayeeAccountListVM : ViewModelBase
    {
        public List<AccountData> SelectedAccountList { get; set; }
        MemPayeeAccountListData memPayeeAccountListData { get; set; }

        public int TextFontSize { get; set; }
        public int MinWindowWidth { get; set; }
        public int MinWindowHeight { get; set; }
        public MemPayeeAccountListVM(MemPayeeAccountListData _memPayeeAccountListData)
        {
            memPayeeAccountListData = _memPayeeAccountListData;
            SelectedAccountList = memPayeeAccountListData.SelectedAccountList;

            // Large-font mode gives 15 and 245; otherwise 11 and 200. MinWindowHeight is not
            // assigned here, so it keeps its default of 0.
            TextFontSize = memPayeeAccountListData.LargeFontMode ? 15 : 11;
            MinWindowWidth = memPayeeAccountListData.LargeFontMode ? 245 : 200;

            RaisePropertyChanged(() => SelectedAccountList);
            RaisePropertyChanged(() => TextFontSize);
            RaisePropertyChanged(() => MinWindowWidth);
        }
    }
}
