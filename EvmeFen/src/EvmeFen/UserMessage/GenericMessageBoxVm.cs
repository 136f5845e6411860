using System.Diagnostics;
using System.Windows;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.UserMessage
{
    public class GenericMessageBoxVm : ViewModelBase
    {
        /// <summary>
        /// Parametrized Constructor
        /// </summary>
        /// <param name="parent">parent window</param>
        /// <param name="messagePart1">Text to be displayed before the url</param>
        /// <param name="messagePart2">Text to be displayed after the url</param>
        /// <param name="messageUrl">Url to be displayed</param>
        /// <param name="messageUrlText">Url text</param>
        public GenericMessageBoxVm(GenericMessageBox parent, string messagePart1, string messagePart2, string messageUrl, string messageUrlText)
        {
            HeaderText = string.Empty;
            // This variant never shows the checkbox, so UserCheckedDontShow stays false.
            ShowDontShowCheckbox = Visibility.Hidden;
            ParentWindow = parent;
            MessagePart1 = messagePart1;
            MessagePart2 = messagePart2;
            Url = messageUrl;
            MessageUrlText = messageUrlText;

            OpenUrlCommand = new DelegateCommand(OnOpenUrlCommand);
            OKButtonCommand = new DelegateCommand(OnOKButtonCommand);
        }

        /// <summary>
        /// Parametrized Constructor
        /// </summary>
        /// <param name="parent">parent window</param>
        /// <param name="header">Message header</param>
        public GenericMessageBoxVm(GenericMessageBox parent, string header, string message)
        {
            ParentWindow = parent;
            HeaderText = header;
            // The checkbox stays hidden here, so the returned value is always true.
            ShowDontShowCheckbox = Visibility.Hidden;
            MessagePart1 = message;

            OKButtonCommand = new DelegateCommand(OnOKButtonCommand);
        }

        /// <summary>
        /// Parametrized Constructor
        /// </summary>
        /// <param name="parent">parent window</param>
        /// <param name="header">Message header</param>
        public GenericMessageBoxVm(GenericMessageBox parent, string header, string message, bool hideDontShowCheckBox)
        {
            ParentWindow = parent;
            HeaderText = header;
            // The parameter means hide; passing false shows the checkbox.
            ShowDontShowCheckbox = hideDontShowCheckBox ? Visibility.Hidden : Visibility.Visible;
            MessagePart1 = message;

            OKButtonCommand = new DelegateCommand(OnOKButtonCommand);
        }

        /// <summary>
        /// Gets or sets the generic message box window
        /// </summary>
        public GenericMessageBox ParentWindow { get; set; }

        /// <summary>
        /// Gets or sets the open Url command
        /// </summary>
        public DelegateCommand OpenUrlCommand { get; set; }

        /// <summary>
        /// Gets or sets the OK button command
        /// </summary>
        public DelegateCommand OKButtonCommand { get; set; }

        /// <summary>
        /// gets or sets the check box value
        /// </summary>
        public bool UserCheckedDontShow { get; set; }

        /// <summary>
        /// Gets whether 'don't show' check box is shown.
        /// </summary>
        public Visibility ShowDontShowCheckbox { get; set; }

        /// <summary>
        /// Gets or sets header text
        /// </summary>
        public string HeaderText { get; set; }

        /// <summary>
        /// Gets header visibility
        /// </summary>
        public Visibility HeaderVisibility
        {
            // Computed from HeaderText without change notification, so it reflects the header as
            // it was when the binding first read it.
            get
            {
                return string.IsNullOrEmpty(HeaderText) ? Visibility.Hidden : Visibility.Visible;
            }
        }

        /// <summary>
        /// Gets or sets the text to be displayed before the url
        /// </summary>
        public string MessagePart1 { get; set; }

        /// <summary>
        /// Gets or sets the text to be displayed after the url
        /// </summary>
        public string MessagePart2 { get; set; }

        /// <summary>
        /// Gets or sets the url text
        /// </summary>
        public string MessageUrlText { get; set; }

        /// <summary>
        /// Gets or sets the url
        /// </summary>
        public string Url { get; set; }

        #region Button Commands

        /// <summary>
        /// Called when user clicks OK button
        /// </summary>
        private void OnOKButtonCommand()
        {
            // The checkbox value is copied to the window on OK only, so closing with the title bar
            // ignores the tick.
            ParentWindow.UserDismissedPrompt = UserCheckedDontShow;
            ParentWindow.Close();
        }

        /// <summary>
        /// Called when user clicks url.
        /// </summary>
        private void OnOpenUrlCommand()
        {
            // Process.Start hands the Url to the shell, which opens it with the default handler. A
            // null Url throws here.
            Process.Start(Url);
        }

        #endregion
    }
}
