using Newtonsoft.Json;
using EvmeFen.Common.Utility;
using EvmeFen.AccountSubtotal.Models;
using EvmeFen.AccountSubtotal.Views;

namespace EvmeFen.AccountSubtotal.Helpers
{
    public class AccountSubtotalHelper
    {

        private static AccountSubtotalView popupWindow { get; set; }

        /// <summary>
        /// method to Show Pop up window
        /// </summary>
        /// <param name="subtotalData"></param>
        public static void ShowAccountSubtotalPopup(string subtotalData)
        {
            // Invalid JSON throws here, and a null result (such as the text "null") throws in the
            // view's constructor; this method has no try/catch.
            var inputData = JsonConvert.DeserializeObject<AccountSubtotalData>(subtotalData);
            // Replaces the stored reference without closing any earlier popup, so
            // HideAccountSubtotalPopup closes only the latest one.
            popupWindow = new AccountSubtotalView(inputData);
            popupWindow.Top = inputData.YPosition;
            popupWindow.Left = inputData.XPosition;
            UtilityClass.Show(popupWindow);
        }

        /// <summary>
        /// method to hide the pop up window
        /// </summary>
        public static void HideAccountSubtotalPopup()
        {
            //Function to Hide the popup window
            popupWindow?.Close();
        }
    }
}
