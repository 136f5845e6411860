/*
 * Shows a modal migration prompt and returns true only when MigrationMessageVm's OK command set
 * DialogResult to true, which also starts the migration. Cancel sets it to false, and a null
 * DialogResult is read as false.
 */
using System.Windows.Input;
using EvmeFen.Common.Utility;

namespace EvmeFen.UserMessage
{
    /// <summary>
    /// Interaction logic for MigrationMessage.xaml
    /// </summary>
    public partial class MigrationMessage
    {
        public MigrationMessage(string messageHeader, string messagePart1, string messagePart2)
        {
            InitializeComponent();

            DataContext = new MigrationMessageVm(this, messageHeader, messagePart1, messagePart2);
        }
    }

    public class MigrationMessageHelper
    {
        public static bool ShowMessage(string messageHeader, string messagePart1, string messagePart2)
        {
            MigrationMessage messageBox = new MigrationMessage(messageHeader, messagePart1, messagePart2);
            Mouse.OverrideCursor = Cursors.Arrow;
            UtilityClass.ShowDialog(messageBox);
            Mouse.OverrideCursor = null;

            return messageBox.DialogResult??false;
        }
    }
}
