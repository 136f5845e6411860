using EvmeFen.Common.Utility;

namespace EvmeFen.Reports.Views
{
    /// <summary> helper class for switchback dialog </summary>
    public class SwitchBackHelper
    {
        /// <summary> method invokes switchback first win dialog window </summary>
        public static void ShowSwitchBackMessage(int fromFeature)
        {
            // The int is cast straight to Features with no range check.
            UtilityClass.ShowDialog(new SwitchbackFirst((Garmevo.Capabilities.App.Features)fromFeature), true);
        }
    }
}
