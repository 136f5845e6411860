/*
 * Code-behind for the warning dialog that hands itself and the three texts to
 * QBPWarningMessageBoxVm, whose OK command writes UserDismissedPrompt before closing.
 */
namespace EvmeFen.UserMessage
{
    /// <summary>
    /// Interaction logic for QBPWarningMessageBox.xaml
    /// </summary>
    public partial class QBPWarningMessageBox 
    {
        public QBPWarningMessageBox(string messageHeader, string messagePart1, string messagePart2)
        {
            InitializeComponent();
            DataContext = new QBPWarningMessageBoxVm(this, messageHeader, messagePart1, messagePart2);
        }

        public bool UserDismissedPrompt { get; set; }
    }
}
