using EvmeFen.SubscriptionBanner;

namespace EvmeFen.ApplicaitonBanner
{
    /// <summary>
    /// View model of the application banner: the membership banner's message, kept for the banner
    /// id the host created it with.
    /// </summary>
    public class AppBannerViewModel : SubscriptionBannerViewModel
    {
        public AppBannerViewModel(int bannerID)
        {
            BannerID = bannerID;
        }

        public int BannerID { get; private set; }

        /// <summary>
        /// Recomputes the banner's message from the current subscription alert state.
        /// </summary>
        public void RefreshBannerMessage()
        {
            GetSubscriptionAlert();
        }
    }
}
