using System.Windows;

namespace EvmeFen.AddAccount.Views
{
    /// <summary>
    /// Lets the user choose the simple or the complete investing view for a new investment account. The
    /// choice goes to the session; closing without Next leaves IsConfirmed false.
    /// </summary>
    public partial class InvestingAccount : Window
    {
        public InvestingAccount(bool showOnlySimpleInvesting)
        {
            this.InitializeComponent();
            if (showOnlySimpleInvesting)
            {
                this.CompleteViewRadio.Visibility = Visibility.Collapsed;
            }
            else if (!AddAccountHelper.SessionInfo.IsInvestingSimpleViewType)
            {
                this.CompleteViewRadio.IsChecked = true;
            }
        }

        public bool IsConfirmed { get; private set; }

        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            AddAccountHelper.SessionInfo.IsInvestingSimpleViewType = this.SimpleViewRadio.IsChecked == true;
            this.IsConfirmed = true;
            this.Close();
        }
    }
}
