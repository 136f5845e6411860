/*
 * Builds a window that shows the Header text of the LogData passed to its constructor.
 */
using EvmeFen.SyncLogViewer.Model;
using System.Windows;

namespace EvmeFen.SyncLogViewer.View
{
    /// <summary>
    /// Interaction logic for Headers.xaml
    /// </summary>
    public partial class Headers : Window
    {
        public Headers(LogData logData)
        {
            InitializeComponent();
            Header.Text = logData.Header;
        }
    }
}
