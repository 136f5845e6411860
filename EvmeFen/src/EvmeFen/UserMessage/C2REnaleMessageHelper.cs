using EvmeFen.Common.Utility;

namespace EvmeFen.UserMessage
{
    public class C2REnaleMessageHelper
    {
        /// <summary>
        /// Shows the C2R Enable Message.
        /// </summary>
        /// <param name="eC2RType">the type of C2R</param>
        public static bool ShowMessage(C2RType eC2RType)
        {
            // Returns true only when the user chose Continue.
            C2REnaleMessage messageBox = new C2REnaleMessage(eC2RType);
            UtilityClass.ShowDialog(messageBox);
            return messageBox.Proceed;
        }
    }
}
