using System.Windows;
using Newtonsoft.Json;
using Garmevo.Capabilities.Helper;
using EvmeFen.NormalizeBalance.Model;
using EvmeFen.NormalizeBalance.View;
using Garmevo.Interface.App;

namespace EvmeFen.NormalizeBalance
{
    /// <summary>
    /// Helper class for Normalize Balance
    /// </summary>

    public class NormalizeBalanceHelper
    {
        public static void ShowNormalizeBalancePopup(string normalizeData)
        {
            // The JSON keys must match the JsonProperty names on AccountInfo, and a null or "null"
            // string gives a null account.
            var accountInfo = JsonConvert.DeserializeObject<AccountInfo>(normalizeData);
            var NormalizeBalanceWindow = new NormalizeBalanceWindow(accountInfo);
            // Set the parent to be the QW main so that a minimize won't hide it.
            ModalDialogHelper.SetParent(NormalizeBalanceWindow, true);
            // Manual placement is needed, or WPF ignores Top and Left and centres the window.
            NormalizeBalanceWindow.WindowStartupLocation = WindowStartupLocation.Manual;
            // This is only a first position; once the window has a size, the size handler moves it
            // above the point.
            NormalizeBalanceWindow.Top = accountInfo.YPosition;
            NormalizeBalanceWindow.Left = accountInfo.XPosition;
            NormalizeBalanceWindow.Show();
        }
    }
}
