/*
 * Builds the updated-flow sign-in page, binding the same view model type as the info page and
 * filling user id, data file name and availability text from the shared session at construction.
 */
using EvmeFen.EasyConnect.ViewModel;
using System.Windows.Controls;

namespace EvmeFen.EasyConnect.Views
{
    /// <summary>
    /// Interaction logic for EasyConnectMobileSignInQR.xaml
    /// </summary>
    public partial class EasyConnectMobileSignInQR : Page
    {
        public EasyConnectMobileSignInQR()
        {
            this.InitializeComponent();
            this.DataContext = new EasyConnectMobileSignInInfoVm();
            GarmevoUserId.Text = EasyConnectHelper.SessionInfo.CloudUserId;
            GarmevoDataFileName.Text = EasyConnectHelper.SessionInfo.CloudDataFile;
            // AvailabilityText defaults to an empty string in ShowEasyConnectDialog.
            EasyConnectFeatureAvailability.Text = EasyConnectHelper.SessionInfo.AvailabilityText;
        }
    }
}
