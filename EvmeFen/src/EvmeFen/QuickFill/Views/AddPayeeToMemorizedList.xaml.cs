using System.Windows;

namespace EvmeFen.QuickFill.Views
{
    /// <summary>
    /// The Add Payee To Memorized Transaction List dialog. DailogResultCode is what the host gets
    /// back: the dialog codes of the native host, 1 (OK) or 2 (Cancel, also for a close).
    /// </summary>
    public partial class AddPayeeToMemorizedList : Window
    {
        public AddPayeeToMemorizedList()
        {
            InitializeComponent();
            DailogResultCode = 2;
        }

        public int DailogResultCode { get; private set; }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DailogResultCode = 1;
            Close();
        }
    }
}
