using System.Windows;

namespace EvmeFen.CreditScore.Views
{
    /// <summary>
    /// Asks the user to confirm leaving the verification; DialogResult is true on Yes.
    /// </summary>
    public partial class RegistrationConfirmationMessage : Window
    {
        public RegistrationConfirmationMessage()
        {
            InitializeComponent();
        }

        private void OnYesButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
