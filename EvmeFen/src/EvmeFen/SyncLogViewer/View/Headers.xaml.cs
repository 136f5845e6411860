/*
 * Window showing one log entry's collected header lines as plain text.
 */
using System.Windows;

namespace EvmeFen.SyncLogViewer.View
{
    /// <summary>
    /// Interaction logic for headers.xaml
    /// </summary>
    public partial class Headers : Window
    {
        public Headers(Model.LogData logData)
        {
            InitializeComponent();
            Header.Text = logData.Header;
        }
    }
}
