namespace EvmeFen.EasyConnect.Views
{
    using System.Windows.Controls;
    using EvmeFen.EasyConnect.ViewModel;

    /// <summary>
    /// The page the mobile app scans to sign in: the session's refresh token as QR text, with the
    /// cloud user and data file.
    /// </summary>
    public partial class EasyConnectScanToSignIn : Page
    {
        public EasyConnectScanToSignIn()
        {
            this.InitializeComponent();
            this.DataContext = new EasyConnectMobileSignInInfoVm();
            GarmevoUserId.Text = EasyConnectHelper.SessionInfo.CloudUserId;
            GarmevoDataFileName.Text = EasyConnectHelper.SessionInfo.CloudDataFile;
        }
    }
}
