   /*
    * Shows and hides the memorized-payee rule popups from a feature id and a JSON payload. The
    * show method deserializes the payload once, picks a view by id, positions it at the payload's
    * coordinates and stores it in a static slot for that kind. The hide methods close whatever
    * those slots hold: one closes only the validation-error popup, and the other closes every
    * slot.
    */
   using Newtonsoft.Json;
using EvmeFen.Common.Utility;
using EvmeFen.MemPayeeRulesPopUp.Models;
using EvmeFen.MemPayeeRulesPopUp.Views;

namespace EvmeFen.MemPayeeRulesPopUp.Helpers
{
    public class MemPayeeRulesPopUpHelper
    {
        /// <summary>
        /// One static slot per popup kind. Ids 4 and 6 both use the notification view but keep
        /// separate slots, so a rule notification and a validation error can be open together.
        /// </summary>
        static MemPayeeRulesRenamePayeePopUpView renamePayeePopupWindow { get; set; }
        static MemPayeeAmountRulePopUpView amountRulePopupWindow { get; set; }
        static MemPayeeAccountRulePopUpView accounttRulePopupWindow { get; set; }
        static MemPayeeRuleNotificationPopUpView ruleNotificationPopupWindow { get; set; }
        static MemPayeeNeverAutoCatPopUpView neverAutoCatPopupWindow { get; set; }
        static MemPayeeRuleNotificationPopUpView validationErrorPopupWindow { get; set; }
        static MemorizeSplitsPopUpView memorizeSplitsPopupWindow { get; set; }
        public static void ShowMemPayeeHelpPopup(int featureId, string _popUpData)
        {
            MemPayeeRulesPopUpData memPayeeRulesPopUpData = JsonConvert.DeserializeObject<MemPayeeRulesPopUpData>(_popUpData);
            // A null result, such as from the JSON text "null", shows nothing.
            if (memPayeeRulesPopUpData == null)
            {
                return;
            }

            // Ids 1 to 3 overwrite their slot without closing an earlier window of the same kind;
            // ids 4 to 7 close the previous one first. Any id outside 1 to 7 shows nothing.
            if (featureId == 1)
            {
                amountRulePopupWindow = new MemPayeeAmountRulePopUpView(memPayeeRulesPopUpData);
                amountRulePopupWindow.Top = memPayeeRulesPopUpData.YPosition;
                amountRulePopupWindow.Left = memPayeeRulesPopUpData.XPosition;
                UtilityClass.Show(amountRulePopupWindow, false);
            }
            else if (featureId == 2)
            {
                accounttRulePopupWindow = new MemPayeeAccountRulePopUpView(memPayeeRulesPopUpData);
                accounttRulePopupWindow.Top = memPayeeRulesPopUpData.YPosition;
                accounttRulePopupWindow.Left = memPayeeRulesPopUpData.XPosition;
                UtilityClass.Show(accounttRulePopupWindow, false);
            }
            else if (featureId == 3)
            {
                renamePayeePopupWindow = new MemPayeeRulesRenamePayeePopUpView(memPayeeRulesPopUpData);
                renamePayeePopupWindow.Top = memPayeeRulesPopUpData.YPosition;
                renamePayeePopupWindow.Left = memPayeeRulesPopUpData.XPosition;
                UtilityClass.Show(renamePayeePopupWindow, false);
            }
            else if (featureId == 4)
            {
                ruleNotificationPopupWindow?.Close();
                ruleNotificationPopupWindow = new MemPayeeRuleNotificationPopUpView(memPayeeRulesPopUpData);
                ruleNotificationPopupWindow.Top = memPayeeRulesPopUpData.YPosition;
                ruleNotificationPopupWindow.Left = memPayeeRulesPopUpData.XPosition;
                UtilityClass.Show(ruleNotificationPopupWindow, false);
            }
            else if (featureId == 5)
            {
                neverAutoCatPopupWindow?.Close();
                neverAutoCatPopupWindow = new MemPayeeNeverAutoCatPopUpView(memPayeeRulesPopUpData);
                neverAutoCatPopupWindow.Top = memPayeeRulesPopUpData.YPosition;
                neverAutoCatPopupWindow.Left = memPayeeRulesPopUpData.XPosition;
                UtilityClass.Show(neverAutoCatPopupWindow, false);
            }
            else if (featureId == 6)
            {
                // Validation errors reuse the notification view, which shows the payload's
                // message, sizes itself from the large-font flag and closes itself after 10
                // seconds.
                validationErrorPopupWindow?.Close();
                validationErrorPopupWindow = new MemPayeeRuleNotificationPopUpView(memPayeeRulesPopUpData);
                validationErrorPopupWindow.Top = memPayeeRulesPopUpData.YPosition;
                validationErrorPopupWindow.Left = memPayeeRulesPopUpData.XPosition;
                UtilityClass.Show(validationErrorPopupWindow, false);
            }
            else if (featureId == 7)
            {
                // After rendering, this view moves itself to stay within the working area of the
                // screen under the cursor. If it would run past the bottom, it flips above the
                // anchor.
                memorizeSplitsPopupWindow?.Close();
                memorizeSplitsPopupWindow = new MemorizeSplitsPopUpView(memPayeeRulesPopUpData);
                memorizeSplitsPopupWindow.Top = memPayeeRulesPopUpData.YPosition;
                memorizeSplitsPopupWindow.Left = memPayeeRulesPopUpData.XPosition;
                UtilityClass.Show(memorizeSplitsPopupWindow, false);
            }
        }

        /// <summary>
        /// Leaves the other rule popups open. It does nothing if no validation error has been
        /// shown.
        /// </summary>
        public static void HideValidationErrorPopup()
        {
            validationErrorPopupWindow?.Close();
        }

        /// <summary>
        /// Closes each popup kind that has been shown at least once.
        /// </summary>
        public static void HideMemPayeeRulesPopup()
        {
            amountRulePopupWindow?.Close();
            accounttRulePopupWindow?.Close();
            renamePayeePopupWindow?.Close();
            ruleNotificationPopupWindow?.Close();
            neverAutoCatPopupWindow?.Close();
            validationErrorPopupWindow?.Close();
            memorizeSplitsPopupWindow?.Close();
        }
    }
}
