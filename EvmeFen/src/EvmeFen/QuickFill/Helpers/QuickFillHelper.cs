using System;
using EvmeFen.QuickFill.Views;

namespace EvmeFen.QuickFill.Helpers
{
    public class QuickFillHelper
    {
        /// <summary>
        /// Reference to the pop up that appears when we click the hotspot on the add transaction screen.
        /// </summary>
        private static SavePayeeToQuickFill savePayeeToQFPopup { get; set; }

        /// <summary>
        /// Shows the pop up to allow user to save the payee to quickfill list.
        /// </summary>
        public static void ShowSaveQuickFillRulePopup(int X, int Y, bool saveThisPayee, bool invert, bool isLargeFont, bool isOnlineAcct)
        {
            // Only one popup exists at a time. A second request while it is open is ignored until
            // HideSaveQuickFillRulePopup clears the reference.
            if (savePayeeToQFPopup != null) { return; }

            savePayeeToQFPopup = new SavePayeeToQuickFill(saveThisPayee, invert, isLargeFont, isOnlineAcct);
            savePayeeToQFPopup.Top = Y;
            savePayeeToQFPopup.Left = X;
            Common.Utility.UtilityClass.Show(savePayeeToQFPopup, false);
        }

        /// <summary>
        /// Closes the popup window if it is opened.
        /// </summary>
        public static void HideSaveQuickFillRulePopup()
        {
            if (savePayeeToQFPopup != null)
            {
                savePayeeToQFPopup.Close();
                savePayeeToQFPopup = null;
            }
        }

        /// <summary>
        /// Returns the native handle of the open popup, or IntPtr.Zero when none is open. The
        /// handle is also zero if the window has not yet created its native window.
        /// </summary>
        public static IntPtr GetSaveQuickFillRulePopupHandle()
        {
            if (savePayeeToQFPopup != null)
            {
                var interopHelper = new System.Windows.Interop.WindowInteropHelper(savePayeeToQFPopup);
                return interopHelper.Handle;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Show the Add Payee To Memorized Transaction List dialog.
        /// </summary>
        public static int ShowMemorizeSplitDialog()
        {
            AddPayeeToMemorizedList addPayeeToMemorizedList = new AddPayeeToMemorizedList();
            Common.Utility.UtilityClass.ShowDialog(addPayeeToMemorizedList, true);

            // Read after ShowDialog returns, so this is the code the dialog set before it closed.
            return addPayeeToMemorizedList.DailogResultCode;
        }
    }
}
