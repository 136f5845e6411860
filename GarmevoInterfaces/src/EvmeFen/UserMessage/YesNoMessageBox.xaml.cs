/*
 * Shows a modal prompt with Yes and No buttons and reports the choice as a YesNo. The constructor
 * presets Cancel, so closing the window any other way returns Cancel. Each button handler records
 * its choice, then closes. Both static methods fill the named XAML elements, show the dialog
 * modally and read UserOption after ShowDialog returns.
 */
using System.Windows;
using Garmevo.Capabilities.Helper;

namespace EvmeFen.UserMessage
{
    /// <summary>
    /// Interaction logic for YesNoMessageBox.xaml
    /// </summary>
    public partial class YesNoMessageBox : Window
    {
        public YesNoMessageBox()
        {
            InitializeComponent();
            UserOption = YesNo.Cancel;
        }

        public YesNo UserOption { get; set; }

        private void NoButton_OnClick(object sender, RoutedEventArgs e)
        {
            UserOption = YesNo.No;
            Close();
        }

        private void YesButton_OnClick(object sender, RoutedEventArgs e)
        {
            UserOption = YesNo.Yes;
            Close();
        }

        public static YesNo ShowYesNoMessageBox(string header, string message, bool showWarningIcon = false, string yesButtonText = "Yes", string noButtonText = "No")
        {
            var messageBox = new YesNoMessageBox
            {
                HeaderText = { Text = header }, Message = { Text = message },
                YesButton = {Content = yesButtonText},
                NoButton = {Content = noButtonText}
            };
            messageBox.WarningIcon.Visibility = showWarningIcon ? Visibility.Visible : Visibility.Hidden;
            // A 15-unit margin surrounds a shown icon; a zero margin keeps the hidden icon's slot
            // from adding spacing.
            messageBox.WarningIcon.Margin = showWarningIcon ? new Thickness(15) : new Thickness(0);

            messageBox.ShowDialog(true);
            return messageBox.UserOption;
        }

        public static YesNo ShowMessageBox(string title, string header, string message, bool showWarningIcon = false, string yesButtonText = "Yes", string noButtonText = "No")
        {
            var messageBox = new YesNoMessageBox
            {
                HeaderText = { Text = header },
                Message = { Text = message },
                YesButton = { Content = yesButtonText },
                NoButton = { Content = noButtonText },
                WarningIcon = { Visibility = showWarningIcon ? Visibility.Visible : Visibility.Hidden, Margin = showWarningIcon ? new Thickness(15) : new Thickness(0) }
            };

            // Collapsed here, unlike Hidden, removes the header's layout space when the header is
            // null or empty; ShowYesNoMessageBox does not do this.
            if (string.IsNullOrEmpty(header))
            {
                messageBox.HeaderText.Visibility = Visibility.Collapsed;
            }

            // A null, empty or whitespace title falls back to a fixed default.
            messageBox.Title = string.IsNullOrWhiteSpace(title) ? "Garmevo" : title;
            
            messageBox.ShowDialog(true);
            return messageBox.UserOption;
        }
    }
}
