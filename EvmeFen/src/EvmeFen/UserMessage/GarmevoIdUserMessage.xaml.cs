/*
 * Code-behind for the Garmevo ID dialog. It builds a view model from the registered and file ids
 * and gives that model a back-reference to this window so its commands can close it. It also
 * exposes the model's UserDecision for the caller to read after the dialog returns.
 */
namespace EvmeFen.UserMessage
{
    /// <summary>
    /// Interaction logic for GarmevoIdUserMessage.xaml
    /// </summary>
    public partial class GarmevoIdUserMessage 
    {
        public GarmevoIdUserMessage(string registeredUserId, string fileUserId)
        {
            InitializeComponent();
            ViewModel = new GarmevoIdUserMessageVm(registeredUserId, fileUserId) { GarmevoIdUserMessage = this};
            DataContext = ViewModel;
        }

        public GarmevoIdUserMessageVm ViewModel { get; set; }
        public int UserDecision => ViewModel.UserDecision;
    }
}
