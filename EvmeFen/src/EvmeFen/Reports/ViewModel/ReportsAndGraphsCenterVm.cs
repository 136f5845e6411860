using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using EvmeFen.Reports.ViewModels;
using EvmeFen.Reports.Helpers;
using EvmeFen.Reports.Models;
using EvmeFen.Reports.Views.Popups;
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

        /// <summary>
        /// Asks the user to confirm, then asks the host to delete the saved report; the saved
        /// reports are read again when it did.
        /// </summary>
        public bool OnDeleteSavedReport(ReportDetail report)
        {
            if (ReportMessageBox.ShowMessageBox(ReportUtility.StringConstants.DeleteReportMeassge) != OkCancelEnum.Ok)
            {
                return false;
            }

            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            return appManager != null && appManager.DeleteSavedReport(report.ReportFolderID, report.ReportIndex) && ReloadMemorizedReports(appManager);
        }

        /// <summary>
        /// Lets the host edit the saved report; the saved reports are read again when it changed.
        /// </summary>
        public bool OnEditSavedReport(ReportDetail report)
        {
            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            return appManager != null && appManager.EditSavedReport(report.ReportFolderID, report.ReportIndex) && ReloadMemorizedReports(appManager);
        }

        /// <summary>
        /// Lets the host move the saved report to another folder; the saved reports are read again
        /// when it moved.
        /// </summary>
        public bool OnMoveToSavedReport(ReportDetail report)
        {
            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            return appManager != null && appManager.MoveSavedReport(report.ReportFolderID, report.ReportIndex) && ReloadMemorizedReports(appManager);
        }

        /// <summary>
        /// Asks the user to confirm deleting a folder the user made with the reports it holds, then
        /// asks the host; "My saved reports" is not deleted.
        /// </summary>
        public bool OnDeleteFolderSavedReport(object folder)
        {
            var reportFolder = folder as ReportFolder;
            if (reportFolder == null || !reportFolder.NotMySavedReportFolder)
            {
                return false;
            }

            string message = string.Format(ReportUtility.StringConstants.DeleteFolderMeassge, reportFolder.ReportDetails.Count);
            if (ReportMessageBox.ShowMessageBox(message) != OkCancelEnum.Ok)
            {
                return false;
            }

            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            return appManager != null && appManager.DeleteReportFolder(reportFolder.FolderID) && ReloadMemorizedReports(appManager);
        }

        /// <summary>
        /// Opens the entry as a report with the date choices made in its expanded panel.
        /// </summary>
        public void OnShowReportCommand(object detail)
        {
            var report = detail as ReportDetail;
            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            if (report != null && appManager != null)
            {
                appManager.ShowReportFromCenter(report.ReportId, report.MenuId, report.ReportFolderID, report.ReportIndex, GetDateChoices(report));
            }
        }

        /// <summary>
        /// Opens the entry as a graph with the date choices made in its expanded panel.
        /// </summary>
        public void OnShowGraphCommand(object detail)
        {
            var report = detail as ReportDetail;
            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            if (report != null && appManager != null)
            {
                appManager.ShowGraphFromCenter(report.ReportId, report.MenuId, report.ReportFolderID, report.ReportIndex, GetDateChoices(report));
            }
        }

        /// <summary>
        /// Opens the entry's customization with the date choices made in its expanded panel.
        /// </summary>
        public void OnLaunchCustomizeCommand(object detail)
        {
            var report = detail as ReportDetail;
            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            if (report != null && appManager != null)
            {
                appManager.CustomizeReportFromCenter(report.ReportId, report.MenuId, report.ReportFolderID, report.ReportIndex, GetDateChoices(report));
            }
        }

        /// <summary>
        /// The date choices of an entry as DateType JSON; empty while the entry was never expanded,
        /// so the host keeps the entry's own dates.
        /// </summary>
        private static string GetDateChoices(ReportDetail report)
        {
            if (report.PrimaryDateDetails == null)
            {
                return string.Empty;
            }

            bool customPrimary = report.ShowCustomDatePanel == Visibility.Visible;
            bool customCompare = report.ShowCompareCustomDatePanel == Visibility.Visible;
            var dateType = new DateType
            {
                SelectedPrimaryIndex = report.PrimaryDateSelectedIndex,
                SelectedPrimarySubIndex = report.PrimarySubDateSelectedIndex,
                SelectedSecondaryIndex = report.SecondaryDateSelectedIndex,
                SelectedSecondarySubIndex = report.SecondarySubDateSelectedIndex,
                SelectedSecondaryIndexOffSet = report.SelectedSecondaryIndexOffSet,
                DtPrimaryStart = customPrimary ? ReportUtility.DateStringInfo.GetStringFromDate(report.FromCustomDateValue) : report.FromText,
                DtPrimaryEnd = customPrimary ? ReportUtility.DateStringInfo.GetStringFromDate(report.ToCustomDateValue) : report.ToText,
                DtSecondaryStart = customCompare ? ReportUtility.DateStringInfo.GetStringFromDate(report.SecondaryFromCustomDateValue) : report.SecondaryFromText,
                DtSecondaryEnd = customCompare ? ReportUtility.DateStringInfo.GetStringFromDate(report.SecondaryToCustomDateValue) : report.SecondaryToText,
                IsReportTypeAverage = report.IsReportTypeAverage,
                EasyReportSelectedIndex = report.EasySelectedIndex,
            };
            return JsonConvert.SerializeObject(dateType);
        }

        /// <summary>
        /// Fills an expanded entry from the host: its date ranges, payees, categories and
        /// securities, the date panels its date type shows, and the saved selections (an index
        /// past its list falls back to the first range).
        /// </summary>
        public void OnExpanedReportDetail(ReportDetail detail)
        {
            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            if (detail == null || appManager == null)
            {
                return;
            }

            detail.IsReportExpanded = true;
            string entryData = appManager.GetReportCenterEntryData(detail.ReportId, detail.MenuId, detail.ReportFolderID, detail.ReportIndex);
            CustomDataForReportsAndGraphCenter data = string.IsNullOrEmpty(entryData) ? null : JsonConvert.DeserializeObject<CustomDataForReportsAndGraphCenter>(entryData);
            if (data == null)
            {
                return;
            }

            DateType dateType = data.DateTypeDetails ?? new DateType();
            detail.IsReportTypeAverage = dateType.IsReportTypeAverage;
            detail.showPrimaryDateRange = dateType.ShowPrimaryDateType;
            detail.showCompareDateRange = dateType.ShowCompareDateType;
            detail.showTaxDateRange = dateType.ShowTaxDateType;
            detail.showAsOfDateRange = dateType.ShowAsOfDateType;
            detail.showEasyDateRange = dateType.ShowEasyAnswerEnabled;
            detail.ShowEasyPayeePanel = dateType.ShowEasyPayeeDateType;
            detail.ShowCategoryPanel = dateType.ShowEasyCategoryDateType;
            detail.ShowSecurityPanel = dateType.ShowEasySecurityDateType;
            detail.PrimaryComboLabel = dateType.IsTaxReport ? "Tax yea_r:" : "Date _Range:";
            detail.AsOfText = dateType.AsOfReportLabelText;
            detail.EasySelectedIndex = dateType.EasyReportSelectedIndex;
            detail.PayeeNames = data.Payees;
            detail.Categories = data.Categories;
            detail.Securities = data.Securities;

            detail.PrimaryDateDetails = data.DatePrimaryDateRangeStrings ?? new List<DatePrimaryDateRangeString>();
            detail.PrimaryDateDetailsNames = new ObservableCollection<object>(detail.PrimaryDateDetails.Select(range => (object)range.Value));
            detail.AverageDateSecondaryDateRangeStrings = data.DateSecondaryDateRangeStrings ?? new List<DateSecondaryDateRangeString>();
            int primaryIndex = dateType.SelectedPrimaryIndex;
            detail.PrimaryDateSelectedIndex = primaryIndex >= 0 && primaryIndex < detail.PrimaryDateDetails.Count ? primaryIndex : 0;
            SetSecondaryDateDetails(detail, detail.PrimaryDateSelectedIndex);
            int secondaryIndex = dateType.SelectedSecondaryIndex;
            detail.SecondaryDateSelectedIndex = secondaryIndex >= 0 && secondaryIndex < detail.SecondaryDateDetails.Count ? secondaryIndex : 0;
            detail.SelectedSecondaryIndexOffSet = dateType.SelectedSecondaryIndexOffSet;

            FillSubDateInformation(detail);
            detail.PrimarySubDateSelectedIndex = dateType.SelectedPrimarySubIndex;
            detail.SecondarySubDateSelectedIndex = dateType.SelectedSecondarySubIndex;
            UpdateFromAndToText(detail, string.Empty);
            UpdateCompareFromAndToText(detail, string.Empty, -1, 0);
            detail.UpdatePropertyChanges();
        }

        /// <summary>
        /// The compare ranges of an entry; an average report keeps only those of the given primary
        /// range.
        /// </summary>
        private static void SetSecondaryDateDetails(ReportDetail report, int primaryIndex)
        {
            report.SecondaryDateDetails = report.AverageDateSecondaryDateRangeStrings
                .Where(range => !report.IsReportTypeAverage || range.PrimaryAvgIndex == primaryIndex).ToList();
            report.SecondaryDateDetailsNames = new ObservableCollection<object>(report.SecondaryDateDetails.Select(range => (object)range.Value));
        }

        /// <summary>
        /// Refills an average report's compare ranges after its primary range changed.
        /// </summary>
        public void FillCompareDateInformation(ReportDetail report)
        {
            SetSecondaryDateDetails(report, report.PrimaryDateSelectedIndex);
            if (report.SecondaryDateSelectedIndex >= report.SecondaryDateDetails.Count)
            {
                report.SecondaryDateSelectedIndex = 0;
            }

            report.UpdatePropertyChanges();
            UpdateCompareFromAndToText(report, string.Empty, report.SecondaryDateSelectedIndex, report.PrimaryDateSelectedIndex);
        }

        /// <summary>
        /// The sub-ranges (days, months, quarters, years) of the selected primary and compare
        /// ranges; a range without sub-ranges leaves its list empty.
        /// </summary>
        public void FillSubDateInformation(ReportDetail report)
        {
            List<string> primarySub = ShowPrimarySubDateRage(report) ? ReportUtility.DateStringInfo.GetSubDateDetails(report.PrimaryDateDetails[report.PrimaryDateSelectedIndex].Value) : null;
            List<string> compareSub = ShowCompareSubDateRage(report) ? ReportUtility.DateStringInfo.GetSubDateDetails(report.SecondaryDateDetails[report.SecondaryDateSelectedIndex].Value) : null;
            report.PrimarySubDateRange = new ObservableCollection<object>(primarySub ?? new List<string>());
            report.CompareSubDateRange = new ObservableCollection<object>(compareSub ?? new List<string>());
            report.UpdateSubDateChanges();
        }

        /// <summary>
        /// The from/to text of the selected primary range: its preset dates when dateValue is
        /// empty, else the dates of the chosen sub-range.
        /// </summary>
        public void UpdateFromAndToText(ReportDetail report, string dateValue)
        {
            if (report.PrimaryDateDetails != null && report.PrimaryDateSelectedIndex >= 0 && report.PrimaryDateSelectedIndex < report.PrimaryDateDetails.Count)
            {
                DatePrimaryDateRangeString value = report.PrimaryDateDetails[report.PrimaryDateSelectedIndex];
                if (string.IsNullOrEmpty(dateValue))
                {
                    report.FromText = value.StartDate;
                    report.ToText = value.EndDate;
                }
                else
                {
                    string fromText, toText;
                    ReportUtility.DateStringInfo.GetFromAndToString(value.Value, out fromText, out toText, dateValue);
                    report.FromText = fromText;
                    report.ToText = toText;
                }
            }
        }

        /// <summary>
        /// The from/to text of the selected compare range. selectedAverageReportIndex -1 keeps
        /// the compare list; else an average report's list is refilled for the primary index
        /// passed.
        /// </summary>
        public void UpdateCompareFromAndToText(ReportDetail report, string dateValue, int selectedAverageReportIndex, int selectedAverageReportPrimaryIndex)
        {
            if (report.SecondaryDateDetails == null)
            {
                return;
            }

            if (report.IsReportTypeAverage && selectedAverageReportIndex != -1)
            {
                SetSecondaryDateDetails(report, selectedAverageReportPrimaryIndex);
                report.UpdatePropertyChanges();
            }

            if (report.SecondaryDateSelectedIndex >= 0 && report.SecondaryDateSelectedIndex < report.SecondaryDateDetails.Count)
            {
                DateSecondaryDateRangeString value = report.SecondaryDateDetails[report.SecondaryDateSelectedIndex];
                if (string.IsNullOrEmpty(dateValue))
                {
                    report.SecondaryFromText = value.StartDate;
                    report.SecondaryToText = value.EndDate;
                }
                else
                {
                    string fromText, toText;
                    ReportUtility.DateStringInfo.GetFromAndToString(value.Value, out fromText, out toText, dateValue);
                    report.SecondaryFromText = fromText;
                    report.SecondaryToText = toText;
                }
            }
        }

        /// <summary>
        /// Only the periodic ranges past the first entry have sub-ranges.
        /// </summary>
        public bool ShowPrimarySubDateRage(ReportDetail report)
        {
            return report.PrimaryDateDetails != null && report.PrimaryDateSelectedIndex > 0 && report.PrimaryDateSelectedIndex < report.PrimaryDateDetails.Count
                && IsPeriodicRange(report.PrimaryDateDetails[report.PrimaryDateSelectedIndex].Value);
        }

        public bool ShowCompareSubDateRage(ReportDetail report)
        {
            return report.SecondaryDateDetails != null && report.SecondaryDateSelectedIndex > 0 && report.SecondaryDateSelectedIndex < report.SecondaryDateDetails.Count
                && IsPeriodicRange(report.SecondaryDateDetails[report.SecondaryDateSelectedIndex].Value);
        }

        public bool ShowPrimaryCustomDateRage(ReportDetail report)
        {
            return report.PrimaryDateDetails != null && report.PrimaryDateSelectedIndex > 0 && report.PrimaryDateSelectedIndex < report.PrimaryDateDetails.Count
                && ReportUtility.DateStringInfo.CanShowCustomDates(report.PrimaryDateDetails[report.PrimaryDateSelectedIndex].Value);
        }

        public bool ShowCompareCustomDateRage(ReportDetail report)
        {
            return report.SecondaryDateDetails != null && report.SecondaryDateSelectedIndex > 0 && report.SecondaryDateSelectedIndex < report.SecondaryDateDetails.Count
                && ReportUtility.DateStringInfo.CanShowCustomDates(report.SecondaryDateDetails[report.SecondaryDateSelectedIndex].Value);
        }

        private static bool IsPeriodicRange(string value)
        {
            return value == "Daily" || value == "Monthly" || value == "Quarterly" || value == "Yearly";
        }

        /// <summary>
        /// Tells the host which entries are expanded, so the center opens them so next time.
        /// </summary>
        public void SaveExpandedData()
        {
            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            if (appManager == null)
            {
                return;
            }

            var expanded = new ReportsData
            {
                StandardReportData = GetExpandedData(StandardReports),
                MemorizedReportData = GetExpandedData(MemorizedReports),
            };
            appManager.SaveReportCenterExpandedData(JsonConvert.SerializeObject(expanded));
        }

        private static List<ReportData> GetExpandedData(IEnumerable<ReportFolder> folders)
        {
            return folders.SelectMany(folder => folder.ReportDetails).Select(report => new ReportData
            {
                BucketID = report.ReportFolderID,
                GroupID = report.ReportGroupID,
                ReportIndex = report.ReportIndex,
                ReportId = report.ReportId,
                MenuId = report.MenuId,
                Name = report.ReportName,
                Expanded = report.IsReportExpanded,
            }).ToList();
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
                    NotMySavedReportFolder = first.BucketName != ReportUtility.StringConstants.MySavedReports,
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
