using System.Windows.Input;
using EvmeFen.Common.Utility;

namespace EvmeFen.UserMessage
{
    /// <summary>
    ///     Display the pre-export to QBD message box
    /// </summary>
    public class QBPWarningMessageBoxHelper
    {
        /// <summary>
        ///     This is a shell function to call the pre-export to QBD message box window from the HTML code
        /// </summary>
        /// <returns></returns>
        public static bool ShowMessage(string messageHeader, string messagePart1, string messagePart2)
        {
            var qbdMessageBox = new QBPWarningMessageBox(messageHeader, messagePart1, messagePart2);

            // Forces the arrow cursor while the dialog is open, so an active wait cursor does not
            // cover the prompt.
            Mouse.OverrideCursor = Cursors.Arrow;
            
            UtilityClass.ShowDialog(qbdMessageBox);

            //  Reset back to null so that the wait cursor can take over.
            Mouse.OverrideCursor = null;

            // Returns false when the user ticked "Don't show this again" and pressed OK.
            return !qbdMessageBox.UserDismissedPrompt;
        }
    }
}
