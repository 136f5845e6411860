using System.Windows;
using EvmeFen.Common.Utility;
using Garmevo.Interface.IniReader;

namespace EvmeFen.Reports.Views
{
    /// <summary>
    /// The banner placed at the Return to Classic View link of the report customization dialog
    /// (fromCustomization true) or of the reports and graphs center (false). Dismissing it sets the
    /// Banner key its screen reads in Features.ini, so it is not shown again.
    /// </summary>
    public partial class EarlyAccessBannerWindow : Window
    {
        private readonly bool fromCustomization;

        public EarlyAccessBannerWindow(double left, double top, bool fromCustomization)
        {
            InitializeComponent();
            this.Left = left;
            this.Top = top;
            this.fromCustomization = fromCustomization;
        }

        private void CloseBanner_Click(object sender, RoutedEventArgs e)
        {
            new IniParser(UtilityClass.GetINETFolderPath() + "\\Common\\Localweb\\General\\Features.ini").Write(this.fromCustomization ? "Customization" : "Center", "1", "Banner");
            Close();
        }
    }
}
