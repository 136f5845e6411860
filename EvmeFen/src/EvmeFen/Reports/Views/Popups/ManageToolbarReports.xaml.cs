/*
 * Window for toolbar reports, bound to the shared view model instance from the helper. Its only
 * code passes mouse-wheel scrolling from the list to the enclosing ScrollViewer.
 */
using EvmeFen.Reports.Helpers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;

namespace EvmeFen.Reports.Views.Popups {
    /// <summary>
    /// Interaction logic for ManageToolbarReports.xaml
    /// </summary>
    public partial class ManageToolbarReports : Window {
        public ManageToolbarReports() {
            InitializeComponent();
            DataContext = ReportsAndGraphsCenterHelper.Instance.ReportsAndGraphsCenterVmInstance;
        }

        /// <summary>
        /// Marks the event handled and shifts the ancestor ScrollViewer against the delta; a Delta
        /// of -120 raises the offset by 120.
        /// </summary>
        private void RadListBox_PreviewMouseWheel(object sender, MouseWheelEventArgs args) {
            args.Handled = true;
            var sv = MemorizedReportsList.ParentOfType<ScrollViewer>();
            sv.ScrollToVerticalOffset(sv.VerticalOffset - args.Delta);
        }
    }
}
