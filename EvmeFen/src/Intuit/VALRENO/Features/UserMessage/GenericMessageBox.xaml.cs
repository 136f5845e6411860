/*
 * Shows a modal message window in two forms: two text parts with a link, or a header with a
 * message. Each form hands the window itself to its view model. The helpers force an arrow cursor
 * while the dialog is up and clear the override afterwards, but they report different results: the
 * link form returns DialogResult, and the header form returns the inverse of UserDismissedPrompt.
 */
using Intuit.VALRENO.Features.Common;
using Intuit.VALRENO.Features.Common.Utility;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System.Windows;
using System.Windows.Input;

namespace Intuit.VALRENO.Features.UserMessage
{
    /// <summary>
    /// Interaction logic for GenericMessageBox.xaml
    /// </summary>
    public partial class GenericMessageBox : Window
    {
        /// <summary>
        /// Read only by the header-and-message helper: true here makes it return false.
        /// </summary>
        public bool UserDismissedPrompt { get; set; }

        public GenericMessageBox(string messagePart1, string messagePart2, string messageUrl, string messageUrlText)
        {
            InitializeComponent();
            this.DataContext = new GenericMessageBoxVm(this, messagePart1, messagePart2, messageUrl, messageUrlText);
        }

        public GenericMessageBox(string header, string message)
        {
            InitializeComponent();
            this.DataContext = new GenericMessageBoxVm(this, header, message);
        }
    }

    public class GenericMessageBoxHelper
    {
        public static bool ShowMessage(string messagePart1, string messagePart2, string messageUrl, string messageUrlText)
        {
            GenericMessageBox genericMessageBox = new GenericMessageBox(messagePart1, messagePart2, messageUrl, messageUrlText);
            Mouse.OverrideCursor = Cursors.Arrow;
            UtilityClass.ShowDialog(genericMessageBox);
            Mouse.OverrideCursor = null;
            // A null DialogResult, as when the window closes without one being set, counts as
            // true.
            return (genericMessageBox.DialogResult == null) ? true : (bool)genericMessageBox.DialogResult;
        }

        public static bool ShowMessage(string header, string message)
        {
            GenericMessageBox genericMessageBox = new GenericMessageBox(header, message);
            Mouse.OverrideCursor = Cursors.Arrow;
            UtilityClass.ShowDialog(genericMessageBox);
            Mouse.OverrideCursor = null;
            return !genericMessageBox.UserDismissedPrompt;
        }
    }
}
