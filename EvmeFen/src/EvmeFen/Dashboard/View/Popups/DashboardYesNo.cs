using EvmeFen.UserMessage;

namespace EvmeFen.Dashboard.View.Popups
{
    /// <summary>
    /// The dashboard's yes/no question, asked with the shared yes/no message box.
    /// </summary>
    public static class DashboardYesNo
    {
        /// <summary>
        /// Yes only when the user picks Yes; No or closing the box is No.
        /// </summary>
        public static YesNoEnum ShowConfirmationMessageBox(string header, string message)
        {
            return YesNoMessageBox.ShowYesNoMessageBox(header, message) == YesNo.Yes ? YesNoEnum.Yes : YesNoEnum.No;
        }
    }
}
