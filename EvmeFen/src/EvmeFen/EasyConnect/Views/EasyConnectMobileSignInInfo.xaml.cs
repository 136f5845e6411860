namespace EvmeFen.EasyConnect.Views
{
    using System.Windows.Controls;
    using EvmeFen.EasyConnect.ViewModel;

    /// <summary>
    /// mobile sign in information screen
    /// </summary>
    public partial class EasyConnectMobileSignInInfo : Page
    {
        /// <summary>
        /// easy connect mobile sign in info view model
        /// </summary>
        private readonly EasyConnectMobileSignInInfoVm easyConnectMobileSignInInfoVm;

        /// <summary>
        /// Initializes a new instance of the EasyConnectMobileSignInInfo class
        /// </summary>
        public EasyConnectMobileSignInInfo()
        {
            this.InitializeComponent();
            // The view model is made here, so each visit to this page gets a fresh one.
            this.easyConnectMobileSignInInfoVm = new EasyConnectMobileSignInInfoVm();
            this.DataContext = this.easyConnectMobileSignInInfoVm;
            // Shows whatever SessionInfo holds when the page is built; null values leave the text
            // blocks empty.
            GarmevoUserId.Text = EasyConnectHelper.SessionInfo.CloudUserId;
            GarmevoDataFileName.Text = EasyConnectHelper.SessionInfo.CloudDataFile;
        }
    }
}
