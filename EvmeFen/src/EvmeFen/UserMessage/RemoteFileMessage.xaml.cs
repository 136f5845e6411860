/*
 * Code-behind for the remote-file notice. It builds a RemoteFileMessageVm that points back at this
 * window and exposes that model's continue decision and don't-show flag for
 * RemoteFileMessageHelper.
 */
namespace EvmeFen.UserMessage
{
    /// <summary>
    /// Interaction logic for RemoteFileMessage.xaml
    /// </summary>
    public sealed partial class RemoteFileMessage
    {
        public RemoteFileMessage()
        {
            InitializeComponent();
            ViewModel = new RemoteFileMessageVm() {RemoteFileMessage = this};
            DataContext = ViewModel;
        }

        public RemoteFileMessageVm ViewModel { get; set; }
        public bool UserDecision => ViewModel.UserDecision;

        public bool DoNotShowMsgAgain => ViewModel.DoNotShowThisMsgAgain;
    }
}
