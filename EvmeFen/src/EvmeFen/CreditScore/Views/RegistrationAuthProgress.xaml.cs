/*
 * Window code-behind that loads its XAML, then binds to a RegistrationAuthProgressVm built from
 * this window and the mobile number, CPR id and SSN.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace EvmeFen.CreditScore.Views
{
    /// <summary>
    /// Interaction logic for CreditScoreRegistrationAuthProgress.xaml
    /// </summary>
    public partial class RegistrationAuthProgress : Window
    {
        public RegistrationAuthProgress(string mobileNumber, string strCPRId, string strSSN)
        {
            InitializeComponent();
            DataContext = new RegistrationAuthProgressVm(this, mobileNumber, strCPRId, strSSN);
        }
    }
}
