/*
 * Dialog window that creates its own WebLinksBannerVM as DataContext and closes itself when Escape
 * is pressed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvmeFen.WebLinks.ViewModel;


namespace EvmeFen.WebLinks.Views
{
    /// <summary>
    /// Interaction logic for WebLinksBanner.xaml
    /// </summary>
    public partial class WebLinksBanner : Window
    {
        public WebLinksBanner()
        {
            InitializeComponent();
            WebLinksBannerVM webLinksBannerVM = new WebLinksBannerVM();
            this.DataContext = webLinksBannerVM;

        }

        private void WebLinksBannerDialog_HandleEsc(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only Escape closes the window; every other key is left to normal handling.
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }
    }
}
