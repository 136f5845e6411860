/*
 * Shows the app store QR code for the chosen platform and region. Utility.IsCanadaVersion selects
 * the ca or us image folder, and SessionInfo.IsIosSelected selects the app store or play store
 * image within it, giving four possible images. The choice is made once in the constructor, so the
 * platform must already be in the session when the page is built; the wizard builds a new instance
 * on each visit, so changing the platform and returning updates the image.
 */
namespace EvmeFen.EasyConnect.Views
{
    using EvmeFen.AddAccount.Utility;
    using System.Windows.Controls;
    using System.Windows.Media;
    using EvmeFen.EasyConnect.ViewModel;

    /// <summary>
    /// app store QR code screen
    /// </summary>
    public partial class EasyConnectQRScanScreen : Page
    {
        /// <summary>
        /// Initializes a new instance of the EasyConnectQRScanScreen class
        /// </summary>
        public EasyConnectQRScanScreen()
        {
            this.InitializeComponent();

            ImageSource qrBitMap;
            if (Utility.IsCanadaVersion())
            {
                // IsIosSelected defaults to true in SessionInformation, so an untouched session
                // shows the app store image.
                if (EasyConnectHelper.SessionInfo.IsIosSelected)
                {
                    qrBitMap = new System.Windows.Media.Imaging.BitmapImage(
                        new System.Uri(@"..\Resources\Images\ca\appstoreQR.png", System.UriKind.Relative));
                }
                else
                {
                    qrBitMap = new System.Windows.Media.Imaging.BitmapImage(
                        new System.Uri(@"..\Resources\Images\ca\playstoreQR.png", System.UriKind.Relative));
                }
            }
            else
            {
                if (EasyConnectHelper.SessionInfo.IsIosSelected)
                {
                    qrBitMap = new System.Windows.Media.Imaging.BitmapImage(
                        new System.Uri(@"..\Resources\Images\us\appstoreQR.png", System.UriKind.Relative));
                }
                else
                {
                    qrBitMap = new System.Windows.Media.Imaging.BitmapImage(
                        new System.Uri(@"..\Resources\Images\us\playstoreQR.png", System.UriKind.Relative));
                }
            }
            // Both branches of each condition assign qrBitMap, so it is always set before use
            // here.
            this.qrCodeImage.Source = qrBitMap;
        }
    }
}
