using System.ComponentModel;
using System.Windows;

namespace EvmeFen.FamilyEnterpriseManagement.Views
{
    /// <summary>
    /// Interaction logic for ConfirmEntitiesTurnOnMessage.xaml
    /// </summary>
    public partial class ConfirmEntitiesTurnOnMessage : Window
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfirmEntitiesTurnOnMessage"/> class.
        /// </summary>
        public ConfirmEntitiesTurnOnMessage()
        {
            InitializeComponent();
            this.Closing += this.OnClosing;
        }

        /// <summary>
        /// Handles the turn on accounts click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnTurnOnClick(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a modal window also closes it, so no explicit Close call is
            // needed.
            this.DialogResult = true;
        }

        /// <summary>
        /// Handles the cancel click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Closing from the title bar sets no result, so it is treated as a cancel and ShowDialog
        /// returns false, never null.
        /// </summary>
        private void OnClosing(object sender, CancelEventArgs e)
        {
            if (this.DialogResult == null)
            {
                this.DialogResult = false;
            }
        }
    }
}
