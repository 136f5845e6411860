/*
 * Builds the banner control from its XAML and binds it to the view model held by the single
 * SubscriptionBannerHelper instance.
 */
using System.Windows.Controls;
namespace EvmeFen.SubscriptionBanner
{
    public partial class SubscriptionBanner : UserControl
    {
        public SubscriptionBanner()
        {
            InitializeComponent();
            // The view model is read once here, so assigning a new one to the helper later does
            // not rebind banners already built.
            DataContext = SubscriptionBannerHelper.Instance.SubscriptionBannerViewModel;
        }
    }
}
