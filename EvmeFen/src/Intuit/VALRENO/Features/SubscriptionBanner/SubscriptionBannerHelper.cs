/*
 * Holds one shared helper, created by a static field initializer, that owns the subscription
 * banner's view model. RefreshBannerMessage asks that view model to fetch the subscription alert
 * again.
 */
namespace EvmeFen.SubscriptionBanner

{
    public class SubscriptionBannerHelper
    {
        public static SubscriptionBannerHelper Instance => subscriptionBannerHelper;
        private static SubscriptionBannerHelper subscriptionBannerHelper = new SubscriptionBannerHelper();


        private SubscriptionBannerHelper()
        {
            SubscriptionBannerViewModel = new SubscriptionBannerViewModel();
        }

        public SubscriptionBannerViewModel SubscriptionBannerViewModel { get; set; }

        public void RefreshBannerMessage()
        {
            SubscriptionBannerViewModel.GetSubscriptionAlert();
        }
    }
}
