using System.Windows;

namespace EvmeFen.AccountsList.View
{
    /// <summary>
    /// Asks the user to confirm resetting the order (ResetMode) or closing with unsaved changes (CancelMode);
    /// DialogResult is true for yes and false for no or a closed window.
    /// </summary>
    public partial class ResetConfirmation : Window
    {
        public const int ResetMode = 0;
        public const int CancelMode = 1;

        public ResetConfirmation(int mode, int fontSize)
        {
            this.InitializeComponent();
            this.FontSize = fontSize;
            if (mode == CancelMode)
            {
                this.MessageText.Text = "Close without saving your changes?";
                this.YesButton.Content = "Close";
                this.NoButton.Content = "Keep editing";
            }
            else
            {
                this.MessageText.Text = "Reset the order of your accounts?";
                this.YesButton.Content = "Reset";
                this.NoButton.Content = "Cancel";
            }
        }

        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void NoButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
