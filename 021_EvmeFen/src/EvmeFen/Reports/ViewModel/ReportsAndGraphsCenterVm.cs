using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using EvmeFen.Reports.Models;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Newtonsoft.Json;

namespace EvmeFen.Reports.ViewModel
{
    /// <summary>
    /// View model of the reports and graphs center and of its Manage saved reports and Manage
    /// toolbar reports dialogs: the standard reports and the saved reports, each grouped in
    /// folders by the bucket the host puts them in.
    /// </summary>
    public class ReportsAndGraphsCenterVm : ViewModelBase
    {
        /// <summary>
        /// The folder every saved report goes to unless the user made another; it can be neither
        /// renamed nor deleted.
        /// </summary>
        public const string MySavedReportsFolderName = "My saved reports";

        private ReportFolder selectedMemorizedFolder;
        private int selectedMemorizedFolderIndex;

        public ReportsAndGraphsCenterVm()
        {
            StandardReports = new ObservableCollection<ReportFolder>();
            MemorizedReports = new ObservableCollection<ReportFolder>();
        }

        public ObservableCollection<ReportFolder> StandardReports { get; set; }

        public ObservableCollection<ReportFolder> MemorizedReports { get; set; }

        /// <summary>
        /// The host menu the center was opened from.
        /// </summary>
        public uint MenuId { get; set; }

        public bool IsComboBoxDropDownOpen { get; set; }

        public ReportFolder SelectedMemorizedFolder
        {
            get { return selectedMemorizedFolder; }
            set
            {
                selectedMemorizedFolder = value;
                RaisePropertyChanged(nameof(SelectedMemorizedFolder));
            }
        }

        /// <summary>
        /// FolderID of the folder whose report is selected.
        /// </summary>
        public int SelectedMemorizedFolderIndex
        {
            get { return selectedMemorizedFolderIndex; }
            set
            {
                selectedMemorizedFolderIndex = value;
                RaisePropertyChanged(nameof(SelectedMemorizedFolderIndex));
            }
        }

        /// <summary>
        /// Fills the folders from the host's JSON (standard and saved report lists); a list the
        /// JSON leaves out stays empty.
        /// </summary>
        public void SetReportsData(string reportsData, uint menuId)
        {
            MenuId = menuId;
            ReportsData data = string.IsNullOrEmpty(reportsData) ? null : JsonConvert.DeserializeObject<ReportsData>(reportsData);
            StandardReports = BuildFolders(data?.StandardReportData);
            MemorizedReports = BuildFolders(data?.MemorizedReportData);
            RaisePropertyChanged(nameof(StandardReports));
            RaisePropertyChanged(nameof(MemorizedReports));
        }

        /// <summary>
        /// Asks the host for a new saved reports folder; the saved reports are read again when it
        /// made one.
        /// </summary>
        public bool OnNewSavedReportFolder(object folder)
        {
            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            return appManager != null && appManager.NewReportFolder(0, false) && ReloadMemorizedReports(appManager);
        }

        /// <summary>
        /// Asks the host to rename a folder the user made; "My saved reports" is not renamed.
        /// </summary>
        public bool OnRenameSavedReportFolder(object folder)
        {
            var reportFolder = folder as ReportFolder;
            if (reportFolder == null || !reportFolder.NotMySavedReportFolder)
            {
                return false;
            }

            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            return appManager != null && appManager.NewReportFolder(reportFolder.FolderID, true) && ReloadMemorizedReports(appManager);
        }

        private bool ReloadMemorizedReports(IQWAppManager appManager)
        {
            string savedReports = appManager.GetReportAndGraphData(true);
            MemorizedReports data = string.IsNullOrEmpty(savedReports) ? null : JsonConvert.DeserializeObject<MemorizedReports>(savedReports);
            MemorizedReports = BuildFolders(data?.MemorizedReportData);
            RaisePropertyChanged(nameof(MemorizedReports));
            return true;
        }

        /// <summary>
        /// One folder per bucket, in the host's order. A folder entry without a report name (an
        /// empty folder) makes the folder but no report. A folder shown whole in the toolbar
        /// locks its reports' own check boxes.
        /// </summary>
        private static ObservableCollection<ReportFolder> BuildFolders(List<ReportData> reports)
        {
            var folders = new ObservableCollection<ReportFolder>();
            if (reports == null)
            {
                return folders;
            }

            foreach (IGrouping<int, ReportData> bucket in reports.GroupBy(report => report.BucketID))
            {
                ReportData first = bucket.First();
                var folder = new ReportFolder
                {
                    ReportFolderName = first.BucketName,
                    FolderID = first.BucketID,
                    GroupID = first.GroupID,
                    NotMySavedReportFolder = first.BucketName != MySavedReportsFolderName,
                    IsFolderShowInToolbar = first.FolderShowInToolbar,
                    IsFolderCheckboxEnabled = true,
                };

                foreach (ReportData report in bucket.Where(report => !string.IsNullOrWhiteSpace(report.Name)))
                {
                    folder.ReportDetails.Add(new ReportDetail
                    {
                        ReportName = report.Name,
                        Description = report.Description,
                        ReportGroupID = report.GroupID,
                        ReportFolderID = report.BucketID,
                        ReportIndex = report.ReportIndex,
                        ReportId = report.ReportId,
                        MenuId = report.MenuId,
                        ShowReportIcon = report.HasReport,
                        ShowGraphIcon = report.HasGraph,
                        IsReportExpanded = report.Expanded,
                        IsShowInToolbar = report.ShowInToobar || report.FolderShowInToolbar,
                        IsReportCheckboxEnabled = !report.FolderShowInToolbar,
                    });
                }

                folders.Add(folder);
            }

            return folders;
        }
    }
}
