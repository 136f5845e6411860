/*
 * Shows a modal information dialog with a message (optionally in two parts around a link), an
 * optional header and an optional "don't show again" checkbox, then reports the outcome to the
 * caller. Each window constructor builds a GenericMessageBoxVm as its DataContext. The view
 * model's OK command copies the checkbox state onto the window's UserDismissedPrompt and closes
 * the window. The static helpers create the window, force an arrow cursor while it is open, and
 * after ShowDialog returns read either DialogResult or UserDismissedPrompt. The Yes/No helpers
 * hand off to YesNoMessageBox.
 */
using System.Windows;
using System.Windows.Input;
using System.Diagnostics;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using MessageBoxResult = System.Windows.MessageBoxResult;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Garmevo.Interface.App;
using Garmevo.Capabilities.Helper;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System;

namespace EvmeFen.UserMessage
{
    /// <summary>
    /// Interaction logic for GenericMessageBox.xaml
    /// </summary>
    public partial class GenericMessageBox
    {
        /// <summary>
        /// Link variant: the view model gets no header, keeps the checkbox hidden and also receives
        /// the URL and its display text.
        /// </summary>
        public GenericMessageBox(string messagePart1, string messagePart2, string messageUrl,string messageUrlText)
        {
            // The view model is assigned before InitializeComponent so bindings created while the
            // XAML loads already find it; its properties are plain auto-properties, so they must
            // hold their final values by then.
            DataContext = new GenericMessageBoxVm(this,  messagePart1,  messagePart2,  messageUrl, messageUrlText);
            InitializeComponent();    
        }

        public GenericMessageBox(string header, string message, bool hideDontShowCheckBox)
        {
            DataContext = new GenericMessageBoxVm(this, header, message, hideDontShowCheckBox);
            InitializeComponent();
        }

        public GenericMessageBox(string header, string message)
        {
            DataContext = new GenericMessageBoxVm(this, header, message);
            InitializeComponent();
        }

        public GenericMessageBox(string message)
        {
            // A lone message gets an empty header, which HeaderVisibility turns into Hidden, and
            // passing true hides the checkbox.
            DataContext = new GenericMessageBoxVm(this, string.Empty, message,true);
            InitializeComponent();
        }

        /// <summary>
        /// Set only by the OK command from the checkbox; it stays false if the window is closed any
        /// other way.
        /// </summary>
        public bool UserDismissedPrompt { get; set; }
    }

    public class GenericMessageBoxHelper
    {
        public static bool ShowMessage(string messagePart1, string messagePart2, string messageUrl, string messageUrlText)
        {
            var messageBox = new GenericMessageBox(messagePart1, messagePart2, messageUrl, messageUrlText);
            // Arrow overrides any application-wide cursor while the modal is up; ShowDialog
            // blocks, so the reset to null runs only after the dialog closes.
            System.Windows.Input.Mouse.OverrideCursor = Cursors.Arrow;
            messageBox.ShowDialog(true);
            System.Windows.Input.Mouse.OverrideCursor = null;
            // A null DialogResult counts as acknowledged, so the result is true.
            return messageBox.DialogResult ?? true;
        }

        public static bool ShowMessage(string header, string message, bool hideDontShowCheckBox)
        {
            var messageBox = new GenericMessageBox(header, message, hideDontShowCheckBox);
            System.Windows.Input.Mouse.OverrideCursor = Cursors.Arrow;
            messageBox.ShowDialog(true);
            System.Windows.Input.Mouse.OverrideCursor = null;
            // True unless the user ticked the checkbox and pressed OK; for example, ticking it
            // then pressing OK sets UserDismissedPrompt to true and returns false.
            return !messageBox.UserDismissedPrompt;            
        }

        public static bool ShowMessage(string header, string message)
        {
            var messageBox = new GenericMessageBox(header, message);
            System.Windows.Input.Mouse.OverrideCursor = Cursors.Arrow;
            messageBox.ShowDialog(true);
            System.Windows.Input.Mouse.OverrideCursor = null;
            return !messageBox.UserDismissedPrompt;
        }

        public static bool ShowMessage(string message)
        {
            var messageBox = new GenericMessageBox(message);
            System.Windows.Input.Mouse.OverrideCursor = Cursors.Arrow;
            messageBox.ShowDialog(true);
            System.Windows.Input.Mouse.OverrideCursor = null;
            return !messageBox.UserDismissedPrompt;
        }

        /// <summary>
        /// Returns the raw YesNo, so Cancel reaches the caller when the window closes without a
        /// button press.
        /// </summary>
        public static YesNo ShowMessageYesNoCancel(string title, string header, string message, bool showWarningIcon = false, string yesButtonText = "Yes", string noButtonText = "No")
        {
            return YesNoMessageBox.ShowMessageBox(title, header, message, showWarningIcon, yesButtonText, noButtonText);
        }

        public static bool ShowMessageYesNo(string title, string header, string message, bool showWarningIcon = false, string yesButtonText = "Yes", string noButtonText = "No")
        {
            var choice = YesNoMessageBox.ShowMessageBox(title, header, message, showWarningIcon, yesButtonText, noButtonText);
            // No and Cancel both map to false.
            if (choice == YesNo.Yes)
            {
                return true;
            }
            return false;
        }
    }

    public class GenericMessageBoxVm : ViewModelBase
    {
        /// <summary>
        /// Only this constructor creates OpenUrlCommand; the other two leave it null.
        /// </summary>
        public GenericMessageBoxVm(GenericMessageBox parent, string messagePart1, string messagePart2, string messageUrl,string messageUrlText)
        {
            HeaderText = string.Empty;
            ShowDontShowCheckbox = Visibility.Hidden;
            ParentWindow = parent;
            MessagePart1 = messagePart1;
            MessagePart2 = messagePart2;
            Url = messageUrl;
            MessageUrlText = messageUrlText;
            OpenUrlCommand = new DelegateCommand(OnOpenUrlCommand);
            OKButtonCommand = new DelegateCommand(OnOKButtonCommand);
        }

        public GenericMessageBoxVm(GenericMessageBox parent, string header, string message)
        {
            ParentWindow = parent;
            HeaderText = header;
            ShowDontShowCheckbox = Visibility.Hidden;
            MessagePart1 = message;
            OKButtonCommand = new DelegateCommand(OnOKButtonCommand);
        }

        public GenericMessageBoxVm(GenericMessageBox parent, string header, string message, bool hideDontShowCheckBox)
        {
            ParentWindow = parent;
            HeaderText = header;
            // The parameter reads inverted against the property: true gives Hidden, false gives
            // Visible.
            ShowDontShowCheckbox = hideDontShowCheckBox ? Visibility.Hidden : Visibility.Visible;
            MessagePart1 = message;
            OKButtonCommand = new DelegateCommand(OnOKButtonCommand);
        }

        public GenericMessageBox ParentWindow { get; set; }
        public DelegateCommand OpenUrlCommand { get; set; }
        public DelegateCommand OKButtonCommand { get; set; }
        /// <summary>
        /// Read only by OnOKButtonCommand when OK is pressed.
        /// </summary>
        public bool UserCheckedDontShow { get; set; }
        public Visibility ShowDontShowCheckbox { get; set; }
        public string HeaderText { get; set; }
        /// <summary>
        /// Computed from HeaderText on each read, so a null or empty header yields Hidden.
        /// </summary>
        public Visibility HeaderVisibility
        {
            get
            {
                if (!string.IsNullOrEmpty(HeaderText))
                {
                    return Visibility.Visible;
                }
                // Hidden, not Collapsed, so the header still takes up its layout space when empty.
                return Visibility.Hidden;
            }
        }

        public string MessagePart1 { get; set; }
        public string MessagePart2 { get; set; }
        public string MessageUrlText { get; set; }
        public string Url { get; set; }

        private void OnOKButtonCommand()
        {
            // Copied before Close so the helper can read it once ShowDialog returns.
            ParentWindow.UserDismissedPrompt = UserCheckedDontShow;
            ParentWindow.Close();
        }

        private void OnOpenUrlCommand()
        {
            try
            {
                // A null, empty or whitespace Url does nothing.
                if (!string.IsNullOrWhiteSpace(Url))
                {
                    // Any exception from starting the process is caught and ignored, so the dialog
                    // stays open.
                    Process.Start(Url);
                }
            }
            catch (Exception ex)
            {
                // No hard reset or shutdown despite the low probability of occurrence.
            }
        }
    }
}
