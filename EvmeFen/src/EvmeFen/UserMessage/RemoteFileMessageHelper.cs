using EvmeFen.Common.Utility;

namespace EvmeFen.UserMessage
{
    /// <summary>
    /// Brings the up the RemoteFileMessage Modal Window
    /// AKA. "This file is remotely synced to the garmevo cloud..."
    /// </summary>
    public static class RemoteFileMessageHelper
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
            // The incoming flag is never passed to the window; the checkbox always starts
            // unchecked.
            var remoteFileMsgWin = new RemoteFileMessage();
            UtilityClass.ShowDialog(remoteFileMsgWin);
            
            // The caller's flag is overwritten with the checkbox state however the dialog was
            // closed, including through Cancel.
            bDoNotShowMsgAgain = remoteFileMsgWin.DoNotShowMsgAgain;
            return remoteFileMsgWin.UserDecision;
        }
    }
}
