/*
 * Error-message window code-behind that loads its XAML, then binds to a VerificationErrorMessageVm
 * built from this window, the CPR id, SSN, last four mobile digits, title and text.
 */
using System.Windows;
using System.Windows.Controls;

using Garmevo.Interface;

namespace EvmeFen.CreditScore.Views
{
    /// <summary>
    /// Interaction logic for CreditScoreVerificationErrorMessage.xaml
    /// </summary>
    public partial class VerificationErrorMessage : Window
    {
        public VerificationErrorMessage(Window parentWnd, string strCPRId, string ssn, string strMobileLast4Digit, string title, string text)
        {
            InitializeComponent();
            DataContext = new VerificationErrorMessageVm(this, strCPRId, ssn, strMobileLast4Digit, title, text);
        }
    }
}
