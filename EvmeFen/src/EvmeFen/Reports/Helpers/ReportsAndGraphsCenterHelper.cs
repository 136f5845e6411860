using System;
using EvmeFen.Reports.Models;
using EvmeFen.Reports.ViewModel;
using EvmeFen.Reports.Views;
using EvmeFen.Reports.Views.Popups;
using Newtonsoft.Json;
using Garmevo.Capabilities.Helper;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;

namespace EvmeFen.Reports.Helpers
{
    /// <summary>
    /// Entry of the reports feature for the host bridge: holds the view model of the reports and
    /// graphs center while one is open, and shows the Manage toolbar reports dialog.
    /// </summary>
    public class ReportsAndGraphsCenterHelper
    {
        private static readonly ReportsAndGraphsCenterHelper instance = new ReportsAndGraphsCenterHelper();

        private ReportsAndGraphsCenterHelper()
        {
        }

        public static ReportsAndGraphsCenterHelper Instance => instance;

        /// <summary>
        /// The view model of the open center; the Manage saved reports and Manage toolbar reports
        /// dialogs work on it. Null when no center is open.
        /// </summary>
        public ReportsAndGraphsCenterVm ReportsAndGraphsCenterVmInstance { get; set; }

        /// <summary>
        /// Shows the Manage toolbar reports dialog over the saved reports the host holds. When no
        /// center is open, a view model is made for the dialog and dropped when it closes.
        /// </summary>
        public void DisplayManageToolbarReport()
        {
            bool ownViewModel = ReportsAndGraphsCenterVmInstance == null;
            try
            {
                if (ownViewModel)
                {
                    IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                    var viewModel = new ReportsAndGraphsCenterVm();
                    viewModel.SetReportsData(appManager?.GetReportAndGraphData(true), 0);
                    ReportsAndGraphsCenterVmInstance = viewModel;
                }

                var window = new ManageToolbarReports();
                ModalDialogHelper.SetParent(window, true);
                window.ShowDialog();
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport")?.LogData("Exception in ReportsAndGraphsCenterHelper::DisplayManageToolbarReport - " + ex.Message, logType.Error);
            }
            finally
            {
                if (ownViewModel)
                {
                    ReportsAndGraphsCenterVmInstance = null;
                }
            }
        }

        /// <summary>
        /// Shows the report customization dialog over the report the host sends as JSON. Returns
        /// the customized report as JSON when the user confirmed it, else an empty string (cancel,
        /// switch back to the classic view, or a failure).
        /// </summary>
        public string ShowReportCustomization(string reportCustomData)
        {
            try
            {
                ReportModel reportModel = JsonConvert.DeserializeObject<ReportModel>(reportCustomData);
                var window = new ReportCustomization(reportModel);
                ModalDialogHelper.SetParent(window, true);
                window.ShowDialog();
                return window.ReturnValue == 1 ? JsonConvert.SerializeObject(reportModel) : string.Empty;
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport")?.LogData("Exception in ReportsAndGraphsCenterHelper::ShowReportCustomization - " + ex.Message, logType.Error);
                return string.Empty;
            }
        }

        /// <summary>
        /// Called when the center is unloaded: its view model is let go.
        /// </summary>
        public void CloseReportsAndGraphCenter()
        {
            ReportsAndGraphsCenterVmInstance = null;
        }
    }
}
