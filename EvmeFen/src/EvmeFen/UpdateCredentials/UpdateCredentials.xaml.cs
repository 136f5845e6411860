/*
 * Hosts the credential-update window. The constructor builds an UpdateCredentialsVm from this
 * window, the login id and the user name, and binds it as the DataContext. The learn-more link
 * handler opens a SecurityPopup next to the link.
 */
namespace EvmeFen.UpdateCredentials
{
    using EvmeFen.UpdateCredentials.ViewModel;
    using EvmeFen.UpdateCredentials.Views;
    using Garmevo.Interface;
    using System.Windows;

    /// <summary>
    /// Interaction logic for UpdateCredentials.xaml
    /// </summary>
    public partial class UpdateCredentials : Window
    {
        private readonly UpdateCredentialsVm viewModel;

        /// <param name="institutionLoginId">The institutionLoginId<see cref="ulong"/>.</param>
        /// <param name="userName">The userName<see cref="string"/>.</param>
        public UpdateCredentials(ulong institutionLoginId, string userName)
        {
            InitializeComponent();
            this.viewModel = new UpdateCredentialsVm(this, institutionLoginId, userName);
            this.DataContext = this.viewModel;
        }

        private void OnOpenLearnMore(object sender, RoutedEventArgs e)
        {
            var hyperLink = sender as System.Windows.Documents.Hyperlink;
            var parentTxtBlock = hyperLink?.Parent as System.Windows.Controls.TextBlock;
            if (parentTxtBlock == null)
                return;

            // The popup is placed relative to the TextBlock's top-left screen point, 23 below and
            // 160 to the left, so a block at (500, 300) gives Left 340 and Top 323.
            Point topLeft = parentTxtBlock.PointToScreen(new Point(0, 0));
            var dlg = new SecurityPopup();
            dlg.Top = topLeft.Y + 23;
            dlg.Left = topLeft.X - 160;
            dlg.Show();
        }
    }
}
