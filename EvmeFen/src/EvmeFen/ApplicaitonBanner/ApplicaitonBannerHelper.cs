/*
 * Holds one process-wide helper that wraps the banner view model; each CreateInstance call
 * replaces it, so Instance reflects only the latest banner and is null before the first call.
 */
namespace EvmeFen.ApplicaitonBanner

{
    public class ApplicaitonBannerHelper
    {

        private static ApplicaitonBannerHelper applicaitonBannerHelper;
        public static ApplicaitonBannerHelper Instance { get { return applicaitonBannerHelper; } }

        public static void CreateInstance(int bannerID)
        {
            applicaitonBannerHelper = new ApplicaitonBannerHelper(bannerID);
        }
        ApplicaitonBannerHelper(int bannerID)
        {
            ApplicationBannerViewModel = new AppBannerViewModel(bannerID);
        }

        public AppBannerViewModel ApplicationBannerViewModel { get; set; }

        /// <summary>
        /// Refreshes the banner the host names; another id than this banner's leaves it as it is.
        /// </summary>
        public void RefreshBannerMessage(int bannerID)
        {
            // Calls with a different id do nothing, so a refresh reaches only the banner built by
            // the latest CreateInstance.
            if (ApplicationBannerViewModel.BannerID == bannerID)
            {
                ApplicationBannerViewModel.RefreshBannerMessage();
            }
        }

    }
}
