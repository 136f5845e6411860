/*
 * Generic modal yes/no prompt. ShowYesNoMessageBox fills the named header, message and button
 * elements, shows or hides the warning icon, shows the window modally and returns UserOption. The
 * two button handlers set that option and close the window.
 */
using System.Windows;
using EvmeFen.Common.Utility;

namespace EvmeFen.UserMessage
{
    /// <summary>
    /// Interaction logic for YesNoMessageBox.xaml
    /// </summary>
    public partial class YesNoMessageBox 
    {
        public YesNoMessageBox()
        {
            InitializeComponent();
            // Defaults to No, so closing the window without pressing a button returns No.
            UserOption = YesNo.No;
        }

        public YesNo UserOption { get; set; }

        #region Event Handlers

        private void NoButton_OnClick(object sender, RoutedEventArgs e)
        {
            UserOption = YesNo.No;
            Close();
        }

        private void YesButton_OnClick(object sender, RoutedEventArgs e)
        {
            UserOption = YesNo.Yes;
            Close();
        }

        #endregion

        #region ExternalFunctions to call from outside the class

        /// <summary>
        ///     This is a shell function to call the YesNoMessageBox from outside the class
        /// </summary>
        /// <param name="header"></param>
        /// <param name="message"></param>
        /// <param name="showWarningIcon"></param>
        /// <param name="yesButtonText"></param>
        /// <param name="noButtonText"></param>
        /// <returns>YesNo (enum)</returns>
        public static YesNo ShowYesNoMessageBox(string header, string message, bool showWarningIcon = false,
            string yesButtonText = "Yes", string noButtonText = "No")
        {
            // The nested initializers set properties on the existing XAML elements rather than
            // replacing them; they run after the constructor, so InitializeComponent has already
            // created those elements.
            var ynWin = new YesNoMessageBox
            {
                HeaderText = {Text = header},
                Message = {Text = message},
                YesButton = {Content = yesButtonText},
                NoButton = {Content = noButtonText}
            };
            ynWin.WarningIcon.Visibility = showWarningIcon ? Visibility.Visible : Visibility.Hidden;
            // A hidden icon still takes layout space, so its margin drops to 0; when shown, it
            // gets 15 on each side.
            ynWin.WarningIcon.Margin = showWarningIcon ? new Thickness(15) : new Thickness(0);
            UtilityClass.ShowDialog(ynWin);

            return ynWin.UserOption;
        }

        #endregion
    }
}
