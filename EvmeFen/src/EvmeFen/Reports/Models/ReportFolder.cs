/*
 * Holds one folder of ReportDetail entries and a command that pushes the folder's toolbar flag
 * down to them. The handler acts on the folder passed as its parameter, not necessarily this
 * instance, and ignores other parameter types.
 */
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System.Collections.ObjectModel;
using System.Linq;
using Garmevo.Interface.App;

namespace EvmeFen.Reports.Models
{
    public class ReportFolder : ViewModelBase
    {
        public ReportFolder()
        {
            NotMySavedReportFolder = true;
            ReportDetails = new ObservableCollection<ReportDetail>();
            FolderCheckedCommand = new DelegateCommand<object>(OnFolderCheckedCommand);
            // Starts at -1 rather than 0, so it does not point at the first entry.
            SelectedMemorizedReportIndex = -1;
        }

        public string ReportFolderName { get; set; }
        public int FolderID { get; set; } 

        public int GroupID { get; set; }
        public ObservableCollection<ReportDetail> ReportDetails { get; set; }
        public bool IsFolderExpanded { get; set; }
        public ReportDetail SelectedReport { get; set; }
        
        public int SelectedMemorizedReportIndex { get; set; }
        public bool NotMySavedReportFolder { get; set; }
        public bool IsFolderShowInToolbar { get; set; }
        public bool IsFolderCheckboxEnabled { get; set; }

        public DelegateCommand<object> FolderCheckedCommand { get; set; }

        /// <summary>
        /// SelectedReport and SelectedMemorizedReportIndex are auto-properties, so callers assign
        /// them and then call this to notify.
        /// </summary>
        public void UpdateSelectedReport()
        {
            RaisePropertyChanged("SelectedReport");
            RaisePropertyChanged("SelectedMemorizedReportIndex");
        }

        private void OnFolderCheckedCommand(object parameter)
        {
            if (!(parameter is ReportFolder item)) return;

            var reports = item.ReportDetails.ToList();
            reports.ForEach(x =>
            {
                x.IsShowInToolbar = item.IsFolderShowInToolbar;
                // Example: a folder flag of true gives each report IsShowInToolbar true and a
                // disabled checkbox; false re-enables them.
                x.IsReportCheckboxEnabled = !item.IsFolderShowInToolbar;
            });
        }
    }
}
