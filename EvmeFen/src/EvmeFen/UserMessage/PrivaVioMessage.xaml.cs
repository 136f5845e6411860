/*
 * Code-behind for a continue-or-cancel message window that reuses SchTxnBalOffMsgVm, assigning
 * itself to that model's SchTxnBalOffMsg property so the model's commands close this window.
 * PrivaVioMessageHelper reads UserDecision and DoNotShowMsgAgain afterwards.
 */
using System.Diagnostics;
using System.Windows.Navigation;

namespace EvmeFen.UserMessage
{
    /// <summary>
    /// Interaction logic for PrivaVioMessage.xaml
    /// </summary>
    public sealed partial class PrivaVioMessage
    {
        public PrivaVioMessage()
        {
            InitializeComponent();
            ViewModel = new SchTxnBalOffMsgVm() { SchTxnBalOffMsg = this};
            DataContext = ViewModel;
        }

        public SchTxnBalOffMsgVm ViewModel { get; set; }
        public bool UserDecision => ViewModel.UserDecision;

        public bool DoNotShowMsgAgain => ViewModel.DoNotShowThisMsgAgain;

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(e.Uri.ToString());
        }
    }
}
