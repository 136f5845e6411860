using System;
using System.Linq;
using System.Windows;

using EO.WebBrowser;

using Intuit.VALRENO.Features.Common.Utility;

using Intuit.Dalvevik.Garmevo.Capabilities.Network;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace Intuit.VALRENO.Features.UserMessage
{
    /// <summary>
    /// ViewModel for the generic user message box window.
    /// </summary>
    public class GenericMessageBoxVm : ViewModelBase
    {

        /// <summary>
        /// Gets and sets the parent window.
        /// </summary>
        public GenericMessageBox ParentWindow { get; set; }

        /// <summary>
        /// Gets and sets an open URL command instance.
        /// </summary>
        public DelegateCommand OpenUrlCommand { get; set; }

        /// <summary>
        /// Gets and sets an OK button command instance.
        /// </summary>
        public DelegateCommand OKButtonCommand { get; set; }

        /// <summary>
        /// Gets or sets a bool which is used as an input from the user if 
        /// he wants to dismiss the message for ever.
        /// </summary>
        public bool UserCheckedDontShow { get; set; }

        /// <summary>
        /// Gets or sets the visibility options for the "Do not show again" checkbox in this message box.
        /// </summary>
        public Visibility ShowDontShowCheckbox { get; set; }

        /// <summary>
        /// Constructor for generic user message box window view model.
        /// </summary>
        /// <param name="parent">The parent window object.</param>
        /// <param name="messagePart1">Pre-hyper link message.</param>
        /// <param name="messagePart2">Post-hyper link message.</param>
        /// <param name="messageUrl">The URL which is used for the hyper link.</param>
        /// <param name="messageUrlText">The hyper link text.</param>
        public GenericMessageBoxVm(GenericMessageBox parent, string messagePart1, string messagePart2, string messageUrl, string messageUrlText) 
        {
            // An empty header makes HeaderVisibility return Hidden, so this overload shows no
            // header line.
            HeaderText = String.Empty;
            // The link form of the box never offers the "do not show again" choice.
            ShowDontShowCheckbox = Visibility.Hidden;

            ParentWindow = parent;

            MessagePart1 = messagePart1;
            MessagePart2 = messagePart2;
            Url = messageUrl;
            MessageUrlText = messageUrlText;

            //Setup commands
            OpenUrlCommand = new DelegateCommand(OnOpenUrlCommand);
            // OpenUrlCommand is set only by this constructor; the header-and-message overload
            // leaves it null.
            OKButtonCommand = new DelegateCommand(OnOKButtonCommand);
        }

        /// <summary>
        /// Constructor for Info message box window view model.
        /// </summary>
        /// <param name="parent">The parent window object.</param>
        /// <param name="header">The header for the message box.</param>
        /// <param name="message">The message to display.</param>        
        public GenericMessageBoxVm(GenericMessageBox parent, string header, string message)
        {
            ParentWindow = parent;
            HeaderText = header;
            // Only the header-and-message form shows the checkbox, so UserCheckedDontShow can only
            // become true here.
            ShowDontShowCheckbox = Visibility.Visible;
            MessagePart1 = message;

            //Setup commands
            OKButtonCommand = new DelegateCommand(OnOKButtonCommand);
        }

        /// <summary>
        /// Gets the visibility options for the header text this message box.
        /// </summary>
        public Visibility HeaderVisibility
        {
            get
            {
                // A null header counts as empty, so both null and "" hide the header.
                if (!String.IsNullOrEmpty(HeaderText))
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Gets and sets the header text.
        /// </summary>
        public string HeaderText { get; set; }

        /// <summary>
        /// Gets and sets the part1 message text.
        /// </summary>
        public string MessagePart1 { get; set; }

        /// <summary>
        /// Gets and sets the part2 message text.
        /// </summary>
        public string MessagePart2 { get; set; }

        /// <summary>
        /// Gets and sets the URL part of the message. This will be the hyper-link.
        /// </summary>
        public string MessageUrlText { get; set; }

        /// <summary>
        /// Gets and sets the URL.
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Gets invoked when the user hits the OK button.
        /// </summary>
        private void OnOKButtonCommand()
        {
            // The checkbox value is copied to the window before it closes, so a caller reading
            // UserDismissedPrompt after the dialog returns sees the final choice.
            ParentWindow.UserDismissedPrompt = UserCheckedDontShow;
            ParentWindow.Close();
        }

        /// <summary>
        /// Gets invoked when client tries to open the URl.
        /// </summary>
        private void OnOpenUrlCommand()
        {
            // The Url is handed to the shell as is, so whatever program the system associates with
            // it opens the link.
            System.Diagnostics.Process.Start(Url);
        }
    }
}
