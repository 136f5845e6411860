/*
 * Error-message window code-behind that loads its XAML, then binds to a RegistrationErrorMessageVm
 * built from this window, the CPR id, SSN, title and text.
 */
using System.Windows;
using System.Windows.Controls;

using Garmevo.Interface;

namespace EvmeFen.CreditScore.Views
{
    /// <summary>
    /// Interaction logic for CreditScoreRegistrationErrorMessage.xaml
    /// </summary>
    public partial class RegistrationErrorMessage : Window
    {
        public RegistrationErrorMessage(Window parentWnd, string strCPRId, string ssn, string title, string text)
        {
            InitializeComponent();
            DataContext = new RegistrationErrorMessageVm(this, strCPRId, ssn, title, text);
        }
    }
}
