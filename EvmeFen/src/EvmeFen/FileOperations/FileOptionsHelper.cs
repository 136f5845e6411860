using System.Windows;
using Garmevo.Interface;
using EvmeFen.Common.Utility;

namespace EvmeFen.FileOperations
{
    /// <summary>
    /// To return the user selection
    /// </summary>

    public class FileOptionsHelper
    {
        /// <summary>
        /// To return the user selection
        /// </summary>
        /// <returns>the user selection of the choice</returns>
        public static int ShowFileOptions()
        {
            // UserSelection stays readable after the window closes, because the instance is still
            // referenced here.
            FileOptions messageBox = new FileOptions ();
            // Blocks until the dialog closes, so the value read next is final.
            UtilityClass.ShowDialog(messageBox);
            return messageBox.UserSelection;
        }
    }
}
