using System.Windows;

namespace EvmeFen.Reports.Views.Popups
{
    /// <summary>
    /// Shown by the Save report dialog when the report name is left blank; the dialog stays open
    /// for the name to be entered.
    /// </summary>
    public partial class BlankField : Window
    {
        public BlankField()
        {
            InitializeComponent();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
