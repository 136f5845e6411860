/*
 * Code-behind for the scheduled-transaction notice. It wires a SchTxnBalOffMsgVm back to this
 * window and exposes that model's continue decision and don't-show flag for SchTxnBalOffMsgHelper.
 */
namespace EvmeFen.UserMessage
{
    /// <summary>
    /// Interaction logic for SchTxnBalOffMsg.xaml
    /// </summary>
    public sealed partial class SchTxnBalOffMsg
    {
        public SchTxnBalOffMsg()
        {
            InitializeComponent();
            ViewModel = new SchTxnBalOffMsgVm() { SchTxnBalOffMsg = this};
            DataContext = ViewModel;
        }

        public SchTxnBalOffMsgVm ViewModel { get; set; }
        public bool UserDecision => ViewModel.UserDecision;

        public bool DoNotShowMsgAgain => ViewModel.DoNotShowThisMsgAgain;
    }
}
