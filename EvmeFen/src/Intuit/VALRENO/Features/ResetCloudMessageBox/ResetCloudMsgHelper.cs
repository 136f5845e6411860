using EvmeFen.Common.Utility;
using EvmeFen.ResetCloudMessageBox.Views;

namespace EvmeFen.ResetCloudMessageBox
{
    /// <summary>
    /// Singleton that shows the cloud reset message dialog.
    /// </summary>
    public class ResetCloudMsgHelper
    {
        private static readonly ResetCloudMsgHelper resetCloudHelper = new ResetCloudMsgHelper();

        /// <summary>
        /// Singleton
        /// </summary>
        private ResetCloudMsgHelper()
        {
        }

        /// <summary>
        /// Gets the singleton instance
        /// </summary>
        public static ResetCloudMsgHelper Instance
        {
            get
            {
                return resetCloudHelper;
            }
        }
        /// <summary>
        /// Shows the cloud reset message dialog
        /// </summary>
        public void ShowResetCloudMsg()
        {
            // Builds a new dialog for every call and shows it through the shared
            // UtilityClass.ShowDialog helper.
            UtilityClass.ShowDialog(new CloudResetMsg());
        }
    }
}
