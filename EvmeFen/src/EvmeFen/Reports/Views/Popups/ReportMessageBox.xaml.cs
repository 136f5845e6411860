/*
 * Modal two-button message box whose texts, icon and result live in ReportMessageBoxVm.
 * ShowMessageBox fills the message lines, picks the icon and button captions, shows the window
 * through UtilityClass.ShowDialog, and returns the UserSelection that the button handlers store
 * before closing.
 */
using EvmeFen.Common.Utility;
using EvmeFen.Reports.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace EvmeFen.Reports.Views.Popups {
    /// <summary>
    /// Interaction logic for ReportMessageBox.xaml
    /// </summary>
    public partial class ReportMessageBox : Window {
        public ReportMessageBoxVm MessageBoxVm;
        public ReportMessageBox() {
            // The view model is created and set as DataContext before InitializeComponent, so
            // bindings find it while the XAML loads.
            MessageBoxVm = new ReportMessageBoxVm();
            DataContext = MessageBoxVm;
            InitializeComponent();
        }

        private void OkButtonClick(object sender, RoutedEventArgs e) {
            // UserSelection is set before Close so that ShowMessageBox reads it once the dialog
            // returns.
            MessageBoxVm.UserSelection = OkCancelEnum.Ok;
            Close();
        }
        private void CancelButtonClick(object sender, RoutedEventArgs e) {
            MessageBoxVm.UserSelection = OkCancelEnum.Cancel;
            Close();
        }

        public static OkCancelEnum ShowMessageBox(string message, string subMessage = "", MessageBoxImage boxImage = MessageBoxImage.Exclamation, MessageBoxButton messageBoxButton = MessageBoxButton.OKCancel) {
            ReportMessageBox messageBox = new ReportMessageBox() {
                MessageText = { Text = message },
                MessageSubText = { Text = subMessage }
            };
            // Only Question gets the help icon; every other MessageBoxImage value shows the
            // warning icon.
            switch (boxImage) {
                case MessageBoxImage.Question:
                    messageBox.MessageBoxVm.MessageBoxImage = new BitmapImage(new Uri("/EvmeFen;component/Reports/Resources/Images/HelpNormal.png", UriKind.Relative));
                    break;
                case MessageBoxImage.Exclamation:
                default:
                    messageBox.MessageBoxVm.MessageBoxImage = new BitmapImage(new Uri("/EvmeFen;component/Reports/Resources/Images/Warning.png", UriKind.Relative));
                    break;
            }
            // Only YesNo changes the captions to Yes and No. OK, OKCancel and YesNoCancel all get
            // Ok and Cancel, and two buttons are shown in every case.
            if (messageBoxButton != MessageBoxButton.YesNo) {
                messageBox.MessageBoxVm.OkText = "Ok";
                messageBox.MessageBoxVm.CancelText = "Cancel";
            }
            else {
                messageBox.MessageBoxVm.OkText = "Yes";
                messageBox.MessageBoxVm.CancelText = "No";
            }
            // Called once the image and both captions have been assigned.
            messageBox.MessageBoxVm.UpdateProperties();
            UtilityClass.ShowDialog(messageBox);
            // If the window closes without either button, this returns whatever value
            // UserSelection started with.
            return messageBox.MessageBoxVm.UserSelection;
        }
    }
}
