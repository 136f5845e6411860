using EvmeFen.Common.Utility;

namespace EvmeFen.RestHelper
{
    /// <summary>
    /// Opens the REST API helper window for the host program.
    /// </summary>
    public static class RestHelper
    {
        public static void ShowRestHelperWindow()
        {
            UtilityClass.Show(new RestHelperWindow());
        }
    }
}
