using EvmeFen.Reports.Models;
using EvmeFen.Reports.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace EvmeFen.Reports.Views
{
    /// <summary>
    /// The expanded panel of a saved report in the reports and graphs center: its description, its
    /// date range and the buttons that open it.
    /// </summary>
    public partial class MemorizedReportDateControl : UserControl
    {
        readonly ReportsAndGraphsCenterVm reportAndGraphVm;

        public MemorizedReportDateControl(ReportsAndGraphsCenterVm reportVm, ReportDetail report)
        {
            this.InitializeComponent();
            this.reportAndGraphVm = reportVm;
            this.DataContext = report;
        }

        private void Customize_Click(object sender, RoutedEventArgs e)
        {
            this.reportAndGraphVm.OnLaunchCustomizeCommand((sender as Button)?.DataContext);
        }

        private void ShowReport_Click(object sender, RoutedEventArgs e)
        {
            this.reportAndGraphVm.OnShowReportCommand((sender as Button)?.DataContext);
        }

        private void ShowGraph_Click(object sender, RoutedEventArgs e)
        {
            this.reportAndGraphVm.OnShowGraphCommand((sender as Button)?.DataContext);
        }

        private void PrimaryComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var report = (sender as ComboBox)?.DataContext as ReportDetail;
            if (report != null)
            {
                this.reportAndGraphVm.UpdateFromAndToText(report, string.Empty);
            }
        }
    }
}
