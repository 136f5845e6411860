/*
 * Code-behind for the sync log viewer window. It creates the view model for the file passed in,
 * and its handlers load or append log files. They track the grid's selected entry and show its
 * request and response as indented JSON. Other handlers open, copy or filter by that entry.
 * Filtering and the entry lists live in SyncLogParserViewModel. The window keeps only
 * selectedLogData, which grid selection sets and the other handlers read.
 */
using EvmeFen.SyncLogViewer.Model;
using EvmeFen.SyncLogViewer.ViewModel;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace EvmeFen.SyncLogViewer.View
{
   
    public partial class SyncLogViewerWindow : Window
    {
        SyncLogParserViewModel SyncLogParserViewModel { get; set; }
        public SyncLogViewerWindow(string syncLogFile)
        {
            InitializeComponent();

            SyncLogParserViewModel = new SyncLogParserViewModel(syncLogFile);

            SelectedFileName.Text = syncLogFile;
            this.DataContext = SyncLogParserViewModel;
        }

        private void DataGridLoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.DetailsVisibility = Visibility.Collapsed;
        }

        private LogData selectedLogData;
        /// <summary>
        /// Clears both payload boxes first, then fills each from its one-line payload,
        /// re-serialized with indentation through Json.NET. A payload that is not valid JSON throws
        /// into the empty catch, which can leave the request shown and the response empty. A change
        /// with no added item also throws at AddedItems[0], before selectedLogData is assigned, so
        /// the previous entry stays selected.
        /// </summary>
        private void OnDataGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Load the Request Payload and the Response Payload
                apiRequest.Text = "";
                apiResponse.Text = "";
                selectedLogData = e.AddedItems[0] as LogData;
                if (!string.IsNullOrWhiteSpace(selectedLogData.Request))
                {
                    dynamic requestJson = JsonConvert.DeserializeObject(selectedLogData.Request);
                    apiRequest.Text = JsonConvert.SerializeObject(requestJson, Formatting.Indented);
                }
                if (!string.IsNullOrWhiteSpace(selectedLogData.Response))
                {
                    dynamic responseJson = JsonConvert.DeserializeObject(selectedLogData.Response);
                    apiResponse.Text = JsonConvert.SerializeObject(responseJson, Formatting.Indented);
                }
            }
            catch (Exception)
            {
            }
        }

        private void OpenFileCommand(object sender, RoutedEventArgs e)
        {
            OpenFileDialog fileDialog = new OpenFileDialog();

            if (fileDialog.ShowDialog(this).Value)
            {
                SelectedFileName.Text = fileDialog.FileName;
                // Replaces all loaded entries with the chosen file's entries and resets the
                // criteria to 0, then clears the search text and both payload views.
                SyncLogParserViewModel.ParseLogFile(fileDialog.FileName);

                SearchBox.Clear();
                apiRequest.Clear();
                apiResponse.Clear();
            }
        }

        private void AppendFileCommand(object sender, RoutedEventArgs e)
        {
            OpenFileDialog fileDialog = new OpenFileDialog();

            if (fileDialog.ShowDialog(this).Value)
            {
                // After appending, the label shows only the last file chosen, while entries from
                // earlier files stay loaded.
                SelectedFileName.Text = fileDialog.FileName;
                // Passing false keeps the current criteria selection and does not clear first, so
                // the parsed file's entries are added to the loaded ones.
                SyncLogParserViewModel.ParseLogFile(fileDialog.FileName, false);
            }
        }

        private void StatsCommand(object sender, RoutedEventArgs e)
        {
            if (selectedLogData != null)
            {
                // Does nothing until an entry has been selected. The Headers dialog is owned by
                // this window and shown with ShowDialog.
                Headers header = new Headers(selectedLogData) { Owner = this };
                header.ShowDialog();
            }
        }

        private void ClearFilterCommand(object sender, RoutedEventArgs e)
        {
            // Emptying TextValue restores the full list. Setting the criteria to 0 then reapplies
            // the filter for that value with the emptied text.
            SyncLogParserViewModel.TextValue = string.Empty;
            SyncLogParserViewModel.SearchCriteriaSelection = 0;
        }

        /// <summary>
        /// Filters by the selected entry's Url, or by its Method when the grid's current cell is in
        /// the column whose SortMemberPath is "Method". Both use whole-token matching.
        /// </summary>
        private void ApplyApiFilter(object sender, RoutedEventArgs e)
        {
            if (selectedLogData != null)
            {
                SearchCriteria criteria = SearchCriteria.Url;
                DataGridCellInfo cellInfo = ApiHeaderGrid.CurrentCell;
                string searchText = selectedLogData.Url;
                if (cellInfo.Column.SortMemberPath == "Method")
                {
                    criteria = SearchCriteria.Method;
                    searchText = selectedLogData.Method;
                }

                // apply filter
                SyncLogParserViewModel.TextValue = searchText;
                SyncLogParserViewModel.ApplyFilter(criteria, searchText);
            }
        }

        private void ShowDetailsCommand(object sender, MouseButtonEventArgs e)
        {
            if (selectedLogData != null)
            {
                Headers header = new Headers(selectedLogData) { Owner = this };
                header.ShowDialog();
            }
        }

        private void CopyToClipBoard(object sender, RoutedEventArgs e)
        {
            if (selectedLogData != null)
            {
                // Copies the entry in the text layout built by LogData.ToString.
                Clipboard.SetText(selectedLogData.ToString());
            }
        }
    }
}
