namespace EvmeFen.EasyConnect.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using EvmeFen.EasyConnect.ViewModel;
    using EvmeFen.EasyConnect.Resources;

    /// <summary>
    /// mobile OS selection screen
    /// </summary>
    public partial class EasyConnectOsSelectionScreen : Page
    {
        /// <summary>
        /// Instance of OS Selection Screen View Model
        /// </summary>
        private readonly EasyConnectOsSelectionScreenVm easyConnectOsSelectionScreenVm;

        /// <summary>
        /// Initializes a new instance of the EasyConnectOsSelectionScreen class
        /// </summary>
        public EasyConnectOsSelectionScreen()
        {
            this.InitializeComponent();
            this.easyConnectOsSelectionScreenVm = new EasyConnectOsSelectionScreenVm();
            this.DataContext = this.easyConnectOsSelectionScreenVm;

            // In sign-in mode the device prompt text is swapped and the step heading is hidden,
            // leaving its space in place.
            if (EasyConnectHelper.SessionInfo.SignInOnly)
            {
                this.DeviceTypeText.Text = EasyConnectResource.OSSelectionTextSignIn;
                this.HeadingStepOne.Visibility = Visibility.Hidden;
            }

        }

        /// <summary>
        /// set os selection for i Os device
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event args</param>
        private void IOSButton_Click(object sender, RoutedEventArgs e)
        {
            // Only the view model is set here; whether the other platform's flag is cleared and
            // SessionInfo updated depends on the view model setter.
            this.easyConnectOsSelectionScreenVm.IosSelected = true;
        }

        /// <summary>
        /// set os selection for android device
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event args</param>
        private void AndroidButton_Click(object sender, RoutedEventArgs e)
        {
            // Same as iOS: the page relies on the view model to store the choice where the QR
            // screen and token request read it.
            this.easyConnectOsSelectionScreenVm.AndroidSelected = true;
        }
    }
}
