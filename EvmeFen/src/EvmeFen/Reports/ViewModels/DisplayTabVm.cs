using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using EvmeFen.Reports.Models;
using EvmeFen.Reports.Models.CustomTabData;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.Reports.ViewModels
{
    /// <summary>
    /// Display tab: the report title, the row, subtotal, column, interval, sort, organization and
    /// currency choices (bound to the report's DisplayData by each option's Index), and the order
    /// and check of the report columns.
    /// </summary>
    public class DisplayTabVm : ViewModelBase
    {
        private int columnsReOrderSelectedIndex;

        public DisplayTabVm(ReportCustomizationVm reportCustomizationVm)
        {
            ReportCustomizationVm = reportCustomizationVm;
            MiscellaneousData = reportCustomizationVm.ReportModel.ReportData.MiscellaneousData;
            DisplayData = reportCustomizationVm.CustomData.DisplayData;

            ResetColumnCommand = new DelegateCommand(OnResetColumnCommand);
            MoveUpColumnCommand = new DelegateCommand(OnMoveUpColumnCommand);
            MoveDownColumnCommand = new DelegateCommand(OnMoveDownColumnCommand);
            FillColumns();
        }

        public ReportCustomizationVm ReportCustomizationVm { get; set; }

        public MiscellaneousData MiscellaneousData { get; set; }

        public DisplayData DisplayData { get; set; }

        public ObservableCollection<DisplayColumnString> ColumnDetail { get; set; }

        public DelegateCommand ResetColumnCommand { get; set; }

        public DelegateCommand MoveUpColumnCommand { get; set; }

        public DelegateCommand MoveDownColumnCommand { get; set; }

        public Visibility ShowBudgetItem => DisplayData != null && DisplayData.ShowBudgetList ? Visibility.Visible : Visibility.Collapsed;

        public int ColumnsReOrderSelectedIndex
        {
            get { return columnsReOrderSelectedIndex; }
            set
            {
                columnsReOrderSelectedIndex = value;
                RaisePropertyChanged(nameof(ColumnsReOrderSelectedIndex));
            }
        }

        public void SaveData()
        {
        }

        private void FillColumns()
        {
            ColumnDetail = new ObservableCollection<DisplayColumnString>(MiscellaneousData.DisplayColumnStrings ?? new List<DisplayColumnString>());
            RaisePropertyChanged(nameof(ColumnDetail));
        }

        /// <summary>
        /// Puts back the default columns, in their default order and check state.
        /// </summary>
        private void OnResetColumnCommand()
        {
            if (MiscellaneousData.DisplayDefaultColumnStrings == null)
            {
                return;
            }

            MiscellaneousData.DisplayColumnStrings = new List<DisplayColumnString>();
            foreach (DisplayDefaultColumnString defaultColumn in MiscellaneousData.DisplayDefaultColumnStrings)
            {
                MiscellaneousData.DisplayColumnStrings.Add(new DisplayColumnString { Index = defaultColumn.Index, ColumnName = defaultColumn.ColumnName, IsSelected = defaultColumn.IsSelected });
            }

            FillColumns();
            ColumnsReOrderSelectedIndex = 0;
        }

        private void OnMoveUpColumnCommand()
        {
            MoveColumn(ColumnsReOrderSelectedIndex, ColumnsReOrderSelectedIndex - 1);
        }

        private void OnMoveDownColumnCommand()
        {
            MoveColumn(ColumnsReOrderSelectedIndex, ColumnsReOrderSelectedIndex + 1);
        }

        /// <summary>
        /// Swaps the selected column with its neighbour in the report's column list; the
        /// selection follows the moved column. Nothing moves past either end.
        /// </summary>
        private void MoveColumn(int from, int to)
        {
            List<DisplayColumnString> columns = MiscellaneousData.DisplayColumnStrings;
            if (columns == null || from < 0 || to < 0 || from >= columns.Count || to >= columns.Count)
            {
                return;
            }

            DisplayColumnString moved = columns[from];
            columns[from] = columns[to];
            columns[to] = moved;

            FillColumns();
            ColumnsReOrderSelectedIndex = to;
        }
    }
}
