/*
 * A WPF dialog that shows one of several email-related messages and returns the user's answer
 * through DialogResult. The constructor binds the window to its own properties, stores the address
 * and message type, and sets the owner. It then passes the type to UpdateInfoControls, which
 * leaves one message grid visible and fills the custom text properties. The Yes button returns
 * true, while the Close button and the Escape key return false.
 */
using System.Windows;
using System.Windows.Input;

namespace EvmeFen.NotificationManager.NotificationPreview.Views
{
    /// <summary>
    /// Interaction logic for EmailMessage.xaml
    /// </summary>
    public partial class EmailMessage : Window
    {
        #region Enums

        /// <summary>
        /// Chooses which message grid stays visible; the two custom values share one grid and
        /// differ only in the text they load.
        /// </summary>
        public enum MessageType
        {
            InfoMessage,
            WariningMessage,
            CustomMessage,
            CustomMessage1
        }

        #endregion

        #region Constructors

        public EmailMessage(MessageType msgType, string emailAddress,Window parentWindow)
        {
            InitializeComponent();
            // XAML bindings resolve against this window's own properties rather than a separate
            // view model.
            this.DataContext = this;
            this.UserEmailAddress = emailAddress;
            this.UserMessageType = msgType;
            this.Owner = parentWindow;
            // Must run after UserEmailAddress is set, because the CustomMessage case copies that
            // address into CustomErrorMessage1.
            UpdateInfoControls(msgType);
        }

        #endregion

        #region Properties

        public string UserEmailAddress { get; set; }

        public MessageType UserMessageType { get; set; }

        public string CustomErrorMessage { get; set; }

        public string CustomErrorMessage1 { get; set; }

        public string CustomErrorMessage2 { get; set; }

        #endregion

        #region Private Methods

        /// <summary>
        /// Each case collapses the grids that do not belong to the type, so only one stays visible;
        /// for example, InfoMessage leaves only InformationMessageGrid.
        /// </summary>
        private void UpdateInfoControls(MessageType msgType)
        {
            switch (msgType)
            {
                case MessageType.InfoMessage:
                {
                    WarningMessageGrid.Visibility = Visibility.Collapsed;
                    CustomMessageGrid.Visibility = Visibility.Collapsed;
                    break;
                }
                case MessageType.WariningMessage:
                {
                    CustomMessageGrid.Visibility = Visibility.Collapsed;
                    InformationMessageGrid.Visibility = Visibility.Collapsed;                    
                    break;
                }
                case MessageType.CustomMessage:
                case MessageType.CustomMessage1:
                {
                    WarningMessageGrid.Visibility = Visibility.Collapsed;
                    InformationMessageGrid.Visibility = Visibility.Collapsed;

                    if (msgType is MessageType.CustomMessage)
                    {
                        this.CustomErrorMessage = EvmeFen.NotificationManager.NotificationPreview.Resource.NotificationPreviewResource.EmailVerificationCustomMsg;
                        this.CustomErrorMessage1 = this.UserEmailAddress;
                        this.CustomErrorMessage2 = EvmeFen.NotificationManager.NotificationPreview.Resource.NotificationPreviewResource.EmailVerificationCustomMsg2;
                    }
                    else if (msgType is MessageType.CustomMessage1)
                    {
                        // CustomErrorMessage2 is not assigned here, so for CustomMessage1 it keeps
                        // any earlier value, null on a new window.
                        this.CustomErrorMessage = EvmeFen.NotificationManager.NotificationPreview.Resource.NotificationPreviewResource.EmailUnverifiedSelectionMsg;
                        this.CustomErrorMessage1 = EvmeFen.NotificationManager.NotificationPreview.Resource.NotificationPreviewResource.EmailUnverifiedSelectionMsg1;
                    }

                    break;
                }
            }
        }

        #endregion

        #region Events Methods

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult needs the window to have been opened with ShowDialog.
            DialogResult = false;
            this.Close();
        }

        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            this.Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Null sender and args are passed because CloseButton_Click reads neither.
                CloseButton_Click(null, null);
            }
        }

        #endregion
    }
}
