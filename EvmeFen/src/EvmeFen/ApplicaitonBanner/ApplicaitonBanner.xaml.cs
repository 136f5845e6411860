/*
 * Banner control that, on construction, replaces the shared helper with one built for the given id
 * and binds to its view model.
 */
using System.Windows.Controls;

namespace EvmeFen.ApplicaitonBanner
{
    /// <summary>
    /// Interaction logic for AppBanner.xaml
    /// </summary>
    public partial class ApplicationBanner : UserControl
    {

        public ApplicationBanner(int bannerID)
        {
            InitializeComponent();
            ApplicaitonBannerHelper.CreateInstance(bannerID);
            DataContext = ApplicaitonBannerHelper.Instance.ApplicationBannerViewModel;
        }
    }
}
