/*
 * Confirmation window for skipping all notifications. The constructor flag picks a message that
 * also mentions the mandatory bill pay migration, and the skip button closes the window with
 * DialogResult true.
 */
using System.Windows;

namespace ObviLio.Views
{
    /// <summary>
    /// Interaction logic for AlertsSkipAllMessage.xaml
    /// </summary>
    public partial class AlertsSkipAllMessage : Window
    {
        public AlertsSkipAllMessage(bool showBillPayMessage)
        {
            InitializeComponent();
            this.messageBlock.Text = (showBillPayMessage)
                ? "Skip all notifications (except Quicken Bill Pay migration, which is mandatory) and dismiss this window.\nIf you use any of these features, we recommend you complete the actions."
                : "Skip all notifications and dismiss this window.\nIf you use any of these features, we recommend you complete the actions.";
        }

        private void OnSkipAll(object sender, RoutedEventArgs e)
        {
            // ShowDialog returns true only through this handler; any other way of closing the
            // window leaves the result false.
            this.DialogResult = true;
            this.Close();
        }
    }
}
