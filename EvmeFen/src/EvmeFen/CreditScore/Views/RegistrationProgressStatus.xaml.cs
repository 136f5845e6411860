using System.Windows;

namespace EvmeFen.CreditScore.Views
{
    /// <summary>
    /// Progress dialog shown while the registration is polled; it closes itself when the poll ends.
    /// </summary>
    public partial class RegistrationProgressStatus : Window
    {
        public RegistrationProgressStatus(string strCPRId, string strSSN)
        {
            InitializeComponent();
            DataContext = new RegistrationProgressStatusVm(this, strCPRId, strSSN);
        }
    }
}
