/*
 * Shows a modal message box in four layouts and reports the user's answer. Each constructor builds
 * a GenericMessageBoxVm that holds this window, so its OK command can set UserDismissedPrompt and
 * close it. Each GenericMessageBoxHelper.ShowMessage overload forces an arrow cursor while the
 * dialog is open, clears the override afterwards, and reads the answer back from the window.
 */
using System.Windows.Input;
using EvmeFen.Common.Utility;

namespace EvmeFen.UserMessage
{
    /// <summary>
    /// Interaction logic for GenericMessageBox.xaml
    /// </summary>
    public partial class GenericMessageBox
    {
        /// <summary>
        /// In the link layout the view model leaves the header empty, hides the "don't show" box
        /// and adds the URL command.
        /// </summary>
        public GenericMessageBox(string messagePart1, string messagePart2, string messageUrl, string messageUrlText)
        {
            InitializeComponent();

            DataContext = new GenericMessageBoxVm(this, messagePart1, messagePart2, messageUrl, messageUrlText);
        }

        public GenericMessageBox(string header, string message, bool hideDontShowCheckBox)
        {
            InitializeComponent();

            DataContext = new GenericMessageBoxVm(this, header, message, hideDontShowCheckBox);
        }

        public GenericMessageBox(string header, string message)
        {
            InitializeComponent();

            DataContext = new GenericMessageBoxVm(this, header, message);
        }

        public GenericMessageBox(string message)
        {
            InitializeComponent();
            // An empty header hides the header row, and true hides the "don't show" box.
            DataContext = new GenericMessageBoxVm(this, string.Empty, message, true);
        }

        /// <summary>
        /// Whether the user made a selection
        /// </summary>
        public bool UserDismissedPrompt { get; set; }
    }

    public class GenericMessageBoxHelper
    {
        public static bool ShowMessage(string messagePart1, string messagePart2, string messageUrl,
            string messageUrlText)
        {
            GenericMessageBox messageBox = new GenericMessageBox(messagePart1, messagePart2, messageUrl, messageUrlText);
            Mouse.OverrideCursor = Cursors.Arrow;
            UtilityClass.ShowDialog(messageBox);
            Mouse.OverrideCursor = null;
            // A null DialogResult counts as true; the link layout's OK command never sets
            // DialogResult itself.
            return messageBox.DialogResult ?? true;
        }

        public static bool ShowMessage(string header, string message, bool hideDontShowCheckBox)
        {
            GenericMessageBox messageBox = new GenericMessageBox(header, message, hideDontShowCheckBox);
            Mouse.OverrideCursor = Cursors.Arrow;
            UtilityClass.ShowDialog(messageBox);
            Mouse.OverrideCursor = null;
            // OK copies the "don't show" box into UserDismissedPrompt, so this returns false only
            // when the user ticked it and pressed OK; closing any other way returns true.
            return !messageBox.UserDismissedPrompt;
        }

        public static bool ShowMessage(string header, string message)
        {
            GenericMessageBox messageBox = new GenericMessageBox(header, message);
            Mouse.OverrideCursor = Cursors.Arrow;
            UtilityClass.ShowDialog(messageBox);
            Mouse.OverrideCursor = null;
            return !messageBox.UserDismissedPrompt;
        }

        public static bool ShowMessage(string message)
        {
            GenericMessageBox messageBox = new GenericMessageBox(message);
            Mouse.OverrideCursor = Cursors.Arrow;
            UtilityClass.ShowDialog(messageBox);
            Mouse.OverrideCursor = null;
            return !messageBox.UserDismissedPrompt;
        }
    }
}
