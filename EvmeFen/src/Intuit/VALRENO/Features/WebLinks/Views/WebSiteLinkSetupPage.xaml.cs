/*
 * Window that passes its data object and itself to a new WebSiteLinkSetupPageVM, set as
 * DataContext, so the view model holds a reference to its parent window.
 */
using System.Windows;
using System.Windows.Controls;
using EvmeFen.WebLinks.ViewModel;

namespace EvmeFen.WebLinks.Views
{
    /// <summary>
    /// Interaction logic for WebSiteLinkSetupPage.xaml
    /// </summary>
    public partial class WebSiteLinkSetupPage : Window
    {
        public WebSiteLinkSetupPage(object data)
        {
            InitializeComponent();
            this.DataContext = new WebSiteLinkSetupPageVM(data, this);
        }
    }
}
