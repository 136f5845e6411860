using System.Windows;

namespace EvmeFen.CreditScore.Views
{
    /// <summary>
    /// Success message; its view model closes it after a few seconds.
    /// </summary>
    public partial class RegistrationSuccessMessage : Window
    {
        public RegistrationSuccessMessage()
        {
            InitializeComponent();
            DataContext = new RegistrationSuccessMessageVm(this);
        }
    }
}
