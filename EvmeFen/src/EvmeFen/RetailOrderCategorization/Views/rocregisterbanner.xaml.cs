using System.Windows;
using System.Windows.Controls;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Interface;

namespace EvmeFen.RetailOrderCategorization.Views
{
    /// <summary>
    /// Retail Order Categorization feature banner displayed on the Register page.
    /// Shows a message encouraging users to activate categories and provides
    /// options to learn more or close the banner.
    /// </summary>
    public partial class ROCRegisterBanner : UserControl
    {
        /// <summary>
        /// Size used when large-font mode is off; ApplyLargeFontMode picks between this and
        /// LargeFontSize.
        /// </summary>
        private const double DefaultFontSize = 13.0;

        private const double LargeFontSize = 16.0;

        public ROCRegisterBanner()
            : this(false)
        {
        }

        /// <summary>
        /// The flag only sets the starting size; ApplyLargeFontMode can be called again later to
        /// switch it.
        /// </summary>
        public ROCRegisterBanner(bool isLargeFont)
        {
            // The named text elements exist only after InitializeComponent, so the font size must
            // be applied after it.
            InitializeComponent();
            ApplyLargeFontMode(isLargeFont);
        }

        /// <summary>
        /// Sets the font size of the banner text, the learn-more label, its hyperlink
        /// and the run inside it, using the larger size when requested.
        /// </summary>
        public void ApplyLargeFontMode(bool isLargeFont)
        {
            double sizeToApply = isLargeFont ? LargeFontSize : DefaultFontSize;
            BannerText.FontSize = sizeToApply;
            LearnMoreText.FontSize = sizeToApply;
            // The hyperlink and its run take their own size so the link text matches the
            // surrounding label.
            LearnMoreHyperlink.FontSize = sizeToApply;
            LearnMoreRun.FontSize = sizeToApply;
        }

        private void OnLearnMore(object sender, RoutedEventArgs e)
        {
            RetailOrderCategorizationHelper.Instance.OpenUrlInPreferredBrowser(RetailOrderCategorizationHelper.LearnMoreUrl);
        }

        private void OnCloseBanner(object sender, RoutedEventArgs e)
        {
            // A null result is tolerated: closing then does nothing instead of throwing.
            IQWAppManager qwAppManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            qwAppManager?.InvokeFeature(Garmevo.Capabilities.App.Features.DashboardRefresh);
        }
    }
}
