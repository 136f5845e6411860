using EvmeFen.Common.Utility;

namespace EvmeFen.UserMessage
{
    /// <summary>
    /// Brings the up the SchTxnBalOffMsg Modal Window
    /// AKA. "This scheduled transaction has a category that is excluded from the budget..."
    /// </summary>
    public static class SchTxnBalOffMsgHelper
    {
        /// <summary>
        /// function called from the WinHtml interface to show the Message Window and return the outcome
        /// </summary>
        /// <param name="bDoNotShowMsgAgain">The value of the previous no longer show flag. 
        /// This value is updated for presentation in the message window
        /// This data is updated when the user clicks the no longer show checkbox and dismisses the message window 
        /// </param>
        /// <returns>false - Cancel true - Continue</returns>
        public static bool ShowMessage(ref bool bDoNotShowMsgAgain)
        {         
            // The caller's previous flag is not passed in; the checkbox starts unchecked every
            // time.
            var schTxnBalOffMsgWin = new SchTxnBalOffMsg();
            UtilityClass.ShowDialog(schTxnBalOffMsgWin);
            
            // The caller's flag is overwritten with the checkbox state even when the user cancels.
            bDoNotShowMsgAgain = schTxnBalOffMsgWin.DoNotShowMsgAgain;
            return schTxnBalOffMsgWin.UserDecision;
        }
    }
}
