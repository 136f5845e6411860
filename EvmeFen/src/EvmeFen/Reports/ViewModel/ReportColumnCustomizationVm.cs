/*
 * Lets the user reorder the columns of a report, or reset them, while keeping the report model and
 * the on-screen list in step. The list shown (ColumnDetail) holds the same DisplayColumnString
 * objects as the model's DisplayColumnStrings. A swap or reset is made in the model list first and
 * then copied into a fresh collection for the view. ColumnDetailBackup holds separate copies taken
 * at construction, and IsModified compares against them. After each reset or move, DoUpdateReport
 * sends the whole report model as JSON to the app manager so the report is redrawn.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.Reports.Models;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.Reports.ViewModel
{
    internal class ReportColumnCustomizationVm : ViewModelBase
    {

        /// <summary>
        /// reportModel is assigned first because Initialize reads its MiscellaneousData to build
        /// the commands' data and both lists.
        /// </summary>
        public ReportColumnCustomizationVm(string columnCustomData, ReportModel reportData)
        {
            reportModel = reportData;
            Initialize();
        }

        public ObservableCollection<DisplayColumnString> ColumnDetail { get; set; }
        /// <summary>
        /// Snapshot of each column's Index, IsSelected and ColumnName taken in Initialize. Nothing
        /// in this class changes it afterwards, so it stays the baseline that IsModified compares
        /// against.
        /// </summary>
        public Collection<DisplayColumnString> ColumnDetailBackup { get; set; }
        public ReportModel reportModel { get; set; }
        public DelegateCommand ResetColumnCommand { get; set; }
        public DelegateCommand MoveDownColumnCommand { get; set; }
        public DelegateCommand MoveUpColumnCommand { get; set; }

        int columnsOptionsSelectedIndex;
        public int ColumnsOptionsSelectedIndex
        {
            get
            {
                return columnsOptionsSelectedIndex;
            }

            set
            {
                columnsOptionsSelectedIndex = value;
                RaisePropertyChanged("ColumnsOptionsSelectedIndex");
            }
        }

        int columnsReOrderSelectedIndex;
        /// <summary>
        /// Row selected in the reorder list. The move commands read it as the row to move and then
        /// set it to that row's new position.
        /// </summary>
        public int ColumnsReOrderSelectedIndex
        {
            get
            {
                return columnsReOrderSelectedIndex;
            }

            set
            {
                columnsReOrderSelectedIndex = value;
                RaisePropertyChanged("ColumnsReOrderSelectedIndex");
            }
        }

        bool showColumnReorder = false;
        /// <summary>
        /// Set in Initialize from the first AdditionalReportDataValue; it stays false when that
        /// collection is empty.
        /// </summary>
        public bool ShowColumnReorder
        {
            get
            {
                return showColumnReorder;
            }

            set
            {
                showColumnReorder = value;
                RaisePropertyChanged("ShowColumnReorder");
            }
        }

        /// <summary>
        /// Replaces the current column order with the defaults. Each default entry is copied into a
        /// new DisplayColumnString that goes into both the model list and the new view collection,
        /// so the two share the same objects again.
        /// </summary>
        private void OnResetColumnCommand()
        {
            if (ColumnDetail != null)
            {
                ColumnDetail.Clear();
            }

            // A missing DisplayColumnStrings list is created here; the list is emptied even when
            // no defaults exist, which leaves zero columns.
            if (reportModel.ReportData.MiscellaneousData.DisplayColumnStrings == null)
            {
                reportModel.ReportData.MiscellaneousData.DisplayColumnStrings = new List<DisplayColumnString>();
            }
            reportModel.ReportData.MiscellaneousData.DisplayColumnStrings.Clear();

            if (reportModel.ReportData.MiscellaneousData.DisplayDefaultColumnStrings != null)
            {
                ColumnDetail = new ObservableCollection<DisplayColumnString>();

                foreach (DisplayDefaultColumnString ddCs in reportModel.ReportData.MiscellaneousData.DisplayDefaultColumnStrings)
                {
                    DisplayColumnString ddColumStr = new DisplayColumnString();

                    ddColumStr.Index = ddCs.Index;
                    ddColumStr.ColumnName = ddCs.ColumnName;
                    ddColumStr.IsSelected = ddCs.IsSelected;

                    reportModel.ReportData.MiscellaneousData.DisplayColumnStrings.Add(ddColumStr);

                    ColumnDetail.Add(ddColumStr);
                }
            }

            // Points the selection at the first row of the rebuilt list.
            ColumnsReOrderSelectedIndex = 0;

            RaisePropertyChanged("ColumnDetail");

            // Pushes the reset order to the report at once, just as the move commands do.
            DoUpdateReport();
        }

        private void OnMoveUpColumnCommand()
        {
            // Row 0 has nothing above it, and -1 (nothing selected) also fails this test, so
            // neither changes anything.
            if (ColumnsReOrderSelectedIndex > 0)
            {
                int Index = ColumnsReOrderSelectedIndex;

                MiscellaneousData ReMiscData = reportModel.ReportData.MiscellaneousData;

                if (ColumnDetail != null)
                {
                    ColumnDetail.Clear();
                }

                // The swap is made in the model list, and then every entry is copied into this new
                // collection. Raising ColumnDetail makes the view rebind to the new order.
                ColumnDetail = new ObservableCollection<DisplayColumnString>();

                List<DisplayColumnString> ReColumnStr = ReMiscData.DisplayColumnStrings;

                // Example: with columns [A, B, C, D] and row 2 selected, C and B trade places to
                // give [A, C, B, D], and the selection moves to row 1. The columns' own Index
                // values are not renumbered.
                DisplayColumnString swapColumnStr = ReColumnStr[Index - 1];

                ReColumnStr[Index - 1] = ReColumnStr[Index];

                ReColumnStr[Index] = swapColumnStr;

                foreach (DisplayColumnString ReColumnStrings in ReMiscData.DisplayColumnStrings)
                {
                    ColumnDetail.Add(ReColumnStrings);
                }

                // Keeps the moved column selected, so repeated clicks keep moving the same column.
                ColumnsReOrderSelectedIndex = Index - 1;

                RaisePropertyChanged("ColumnDetail");

                DoUpdateReport();
            }
        }

        private void OnMoveDownColumnCommand()
        {
            if ((ColumnDetail != null) && (ColumnDetail.Count != 0))
            {
                int Index = ColumnsReOrderSelectedIndex;
                // The last row has no row below it, and -1 means nothing is selected, so both
                // cases leave the order unchanged.
                if ((Index < ColumnDetail.Count - 1) && (Index >= 0))
                {
                    if (ColumnDetail != null)
                    {
                        ColumnDetail.Clear();
                    }

                    ColumnDetail = new ObservableCollection<DisplayColumnString>();

                    List<DisplayColumnString> ReColumnStr = reportModel.ReportData.MiscellaneousData.DisplayColumnStrings;

                    // Example: [A, B, C, D] with row 1 selected becomes [A, C, B, D], and the
                    // selection goes to row 2.
                    DisplayColumnString swapColumnStr = ReColumnStr[Index];

                    ReColumnStr[Index] = ReColumnStr[Index + 1];

                    ReColumnStr[Index + 1] = swapColumnStr;

                    foreach (DisplayColumnString ReColumnStrings in reportModel.ReportData.MiscellaneousData.DisplayColumnStrings)
                    {
                        ColumnDetail.Add(ReColumnStrings);
                    }

                    ColumnsReOrderSelectedIndex = Index + 1;

                    RaisePropertyChanged("ColumnDetail");

                    DoUpdateReport();
                }
            }
        }

        /// <summary>
        /// Creates the three commands and fills ColumnDetail with the model's own column objects,
        /// so IsSelected changes made through the view land directly in the model.
        /// </summary>
        public void Initialize()
        {
            ResetColumnCommand = new DelegateCommand(OnResetColumnCommand);
            MoveDownColumnCommand = new DelegateCommand(OnMoveDownColumnCommand);
            MoveUpColumnCommand = new DelegateCommand(OnMoveUpColumnCommand);

            ColumnDetail = new ObservableCollection<DisplayColumnString>();
            ColumnDetailBackup = new System.Collections.ObjectModel.Collection<DisplayColumnString>();

            if (reportModel.ReportData.MiscellaneousData.DisplayColumnStrings != null)
            {
                foreach (DisplayColumnString ddCs in reportModel.ReportData.MiscellaneousData.DisplayColumnStrings)
                {
                    ColumnDetail.Add(ddCs);

                    // The backup uses new objects, so later edits to the shared column objects do
                    // not reach it.
                    DisplayColumnString ddColumStrBack = new DisplayColumnString();

                    ddColumStrBack.Index = ddCs.Index;
                    ddColumStrBack.IsSelected = ddCs.IsSelected;
                    ddColumStrBack.ColumnName = ddCs.ColumnName.Clone().ToString();

                    ColumnDetailBackup.Add(ddColumStrBack);
                }
            }

            // Only the first AdditionalReportDataValue is read, because the loop stops after one
            // pass.
            foreach (AdditionalReportDataValue additionalReportDataValue in reportModel.ReportData.MiscellaneousData.AdditionalReportDataValue)
            {
                ShowColumnReorder = additionalReportDataValue.ShowColumnReorder;
                break;
            }
        }

        /// <summary>
        /// Serializes the entire reportModel, including the current DisplayColumnStrings order, and
        /// hands it to the app manager. If the resolve gives null, nothing is sent.
        /// </summary>
        public void DoUpdateReport()
        {
            IQWAppManager reportPluginDll = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            reportPluginDll?.UpdateColumnCustomizationsInReport(JsonConvert.SerializeObject(reportModel));
        }

        /// <summary>
        /// Compares position by position, so a move is detected through a changed Index at that
        /// slot; a differing column count counts as a change.
        /// </summary>
        public bool IsModified()
        {
            // A reset can change the count, for example when the defaults hold more or fewer
            // columns than were first loaded.
            if (ColumnDetail.Count != ColumnDetailBackup.Count)
            {
                return true;
            }

            for (int i = 0; i < ColumnDetail.Count; i++)
            {
                // Example: after column B (Index 1) is moved above A (Index 0), slot 0 holds Index
                // 1 against the backup's 0, so this returns true. Moving it back restores the
                // match and gives false.
                if ((ColumnDetail[i].Index != ColumnDetailBackup[i].Index) ||
                    (ColumnDetail[i].ColumnName.CompareTo(ColumnDetailBackup[i].ColumnName) != 0) ||
                    (ColumnDetail[i].IsSelected != ColumnDetailBackup[i].IsSelected))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
