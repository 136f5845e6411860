using EvmeFen.MobileandAlerts.Model;

namespace EvmeFen.MobileandAlerts.ViewModel
{
    public partial class MobileSyncMainPanelVm
    {
        /// <summary>
        /// The mobile sync settings the dashboard tiles read (sync on or off, tile order), shared
        /// by every tile.
        /// </summary>
        public static MobileDataModel MobileDataModel { get; set; } = new MobileDataModel();
    }
}
