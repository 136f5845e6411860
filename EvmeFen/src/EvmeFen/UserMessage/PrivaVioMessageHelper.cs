using EvmeFen.Common.Utility;

namespace EvmeFen.UserMessage
{
    /// <summary>
    ///     Brings the up the PrivaVioMessage Modal Window
    /// </summary>
    public static class PrivaVioMessageHelper
    {
        /// <summary>
        ///     function called from the WinHtml interface to show the Message Window and return the outcome
        /// </summary>
        /// <param name="doNotShowMsgAgain">
        ///     The value of the previous no longer show flag.
        ///     This value is updated for presentation in the message window
        ///     This data is updated when the user clicks the no longer show checkbox and dismisses the message
        ///     window
        /// </param>
        /// <returns>false - Cancel true - Continue</returns>
        public static bool ShowMessage(ref bool doNotShowMsgAgain)
        {
            // The incoming flag is not used; the checkbox starts unchecked.
            PrivaVioMessage schTxnBalOffMsgWin = new PrivaVioMessage();
            UtilityClass.ShowDialog(schTxnBalOffMsgWin);

            // The caller's flag always takes the checkbox state, whichever button closed the
            // window.
            doNotShowMsgAgain = schTxnBalOffMsgWin.DoNotShowMsgAgain;
            return schTxnBalOffMsgWin.UserDecision;
        }
    }
}
