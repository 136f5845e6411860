/*
 * View model for QBPWarningMessageBox, holding the header and two message parts plus commands for
 * OK and for opening a fixed web page. OK copies the don't-show checkbox state onto the parent
 * window before closing it, and QBPWarningMessageBoxHelper then inverts that into its return
 * value.
 */
using System.Diagnostics;
using System.Windows;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.UserMessage
{
    public class QBPWarningMessageBoxVm : ViewModelBase
    {
        public QBPWarningMessageBoxVm(QBPWarningMessageBox parent, string messageHeader, string messagePart1, string messagePart2)
        {
            HeaderText = messageHeader;
            ParentWindow = parent;
            MessagePart1 = messagePart1;
            MessagePart2 = messagePart2;
            OpenUrlCommand = new DelegateCommand(OnOpenUrlCommand);
            OKButtonCommand = new DelegateCommand(OnOKButtonCommand);

            OKButtonCommand = new DelegateCommand(OnOKButtonCommand);
        }

        public QBPWarningMessageBox ParentWindow { get; set; }
        public DelegateCommand OpenUrlCommand { get; set; }
        public DelegateCommand OKButtonCommand { get; set; }
        public bool UserCheckedDontShow { get; set; }
        public Visibility ShowDontShowCheckbox { get; set; }
        public string HeaderText { get; set; }
        /// <summary>
        /// A null or empty header gives Hidden rather than Collapsed, so the header keeps its space
        /// in the layout.
        /// </summary>
        public Visibility HeaderVisibility => !string.IsNullOrEmpty(HeaderText) ? Visibility.Visible : Visibility.Hidden;

        public string MessagePart1 { get; set; }
        public string MessagePart2 { get; set; }
        public string MessageUrlText { get; set; }
        public string Url { get; set; }

        private void OnOKButtonCommand()
        {
            // Example: with the checkbox ticked, UserDismissedPrompt becomes true and the helper
            // returns false; with it clear, the helper returns true.
            ParentWindow.UserDismissedPrompt = UserCheckedDontShow;
            ParentWindow.Close();
        }

        /// <summary>
        /// Opens the bill pay feature page
        /// </summary>
        private void OnOpenUrlCommand()
        {
            // Hands the fixed address string to the shell to open.
            Process.Start("www.vendor.example/billpayd");
        }
    }
}
