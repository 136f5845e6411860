namespace EvmeFen.GarmevoNps.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using ViewModel;

    /// <summary>
    /// Interaction logic for the Feedback Dialog
    /// </summary>
    public partial class NpsFeedbackDialog
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NpsFeedbackDialog"/> class.
        /// </summary>
        public NpsFeedbackDialog()
        {
            InitializeComponent();
            // The view model gets this window so its commands can close it.
            this.DataContext = new NpsFeedbackDialogVm(this);
        }

        /// <summary>
        /// Moves the focus to the next control from the feedback textbox
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void NpsFeedbackDialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Moves focus off the window itself to its first focusable control once the layout is
            // loaded.
            MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }
    }
}
