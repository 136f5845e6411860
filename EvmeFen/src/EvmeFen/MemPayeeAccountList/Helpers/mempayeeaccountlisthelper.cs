/*
 * Shows a popup listing selected accounts from a JSON string and closes it on request. The show
 * method deserializes the data, builds the view, places it at the given coordinates and keeps it
 * for the hide method.
 */
using Newtonsoft.Json;
using EvmeFen.Common.Utility;
using EvmeFen.MemPayeeAccountList.Models;
using EvmeFen.MemPayeeAccountList.Views;

namespace EvmeFen.MemPayeeAccountList.Helpers
{
    public class MemPayeeAccountListHelper
    {
        static MemPayeeAccountListView popupWindow { get; set; }   
        public static void ShowMemPayeeSelectedAccountPopup(string _selectedAccountsData)
        {
            MemPayeeAccountListData memPayeeAccountListData = JsonConvert.DeserializeObject<MemPayeeAccountListData>(_selectedAccountsData);
            popupWindow = new MemPayeeAccountListView(memPayeeAccountListData);
            popupWindow.Top = memPayeeAccountListData.YPosition;
            popupWindow.Left = memPayeeAccountListData.XPosition;
            UtilityClass.Show(popupWindow, false);
        }
        public static void HideMemPayeeSelectedAccountPopup()
        {
            // Does nothing if no popup has been shown yet.
            popupWindow?.Close();
        }
    }
}
