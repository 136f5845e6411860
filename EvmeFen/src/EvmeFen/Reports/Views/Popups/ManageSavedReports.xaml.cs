/*
 * Manages memorized reports grouped into folders. It works on the one view model the helper
 * instance provides, which is also the window's DataContext. Folder-expander and per-folder
 * report-list events record the current folder or report in that view model and switch the Move
 * To, Edit, Rename and Delete buttons. Menu and button handlers pass the current folder or report
 * to view model operations, and only when those return true does UpdateView reselect an item and
 * refresh every folder's selection. The handlers treat a non-null SelectedMemorizedFolder as "a
 * folder is selected" and a null one as "a report is selected".
 */
using EvmeFen.Reports.Helpers;
using EvmeFen.Reports.Models;
using EvmeFen.Reports.ViewModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;

namespace EvmeFen.Reports.Views.Popups {
    /// <summary>
    /// Interaction logic for ManageSavedReports.xaml
    /// </summary>
    public partial class ManageSavedReports : Window {
        /// <summary>
        /// Shared view model, also set as DataContext, so the XAML bindings and this code-behind
        /// read and write the same object.
        /// </summary>
        ReportsAndGraphsCenterVm ReportsAndGraphsVM;
        public ManageSavedReports() {
            InitializeComponent();

            // Taken from the helper's instance rather than newly created, so this window acts on
            // the same object the helper hands out elsewhere.
            ReportsAndGraphsVM = ReportsAndGraphsCenterHelper.Instance.ReportsAndGraphsCenterVmInstance;
            DataContext = ReportsAndGraphsVM;
            // Start by disabling the button
            MoveToButton.IsEnabled = false;
            EditButton.IsEnabled = false;
            // Rename and Delete start enabled; MemorizedReportsList_Loaded turns them off again
            // when there are no folders.
            RenameButton.IsEnabled = true;
            DeleteButton.IsEnabled = true;
        }

        /// <summary>
        /// With at least one entry in MemorizedReports, the list selects its first item; with none,
        /// all four action buttons are disabled.
        /// </summary>
        private void MemorizedReportsList_Loaded(object sender, RoutedEventArgs e) {
            // Set the first item to selected
            if (ReportsAndGraphsVM.MemorizedReports.Count > 0) {
                MemorizedReportsList.SelectedIndex = 0;
                MemorizedReportsList.ScrollIntoView(0);
            } else {
                // Disable buttons if there are no items
                MoveToButton.IsEnabled = false;
                EditButton.IsEnabled = false;
                DeleteButton.IsEnabled = false;
                RenameButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// SelectedMemorizedFolderIndex is compared with FolderID, so it holds a folder ID, not a
        /// list position. Only a true result from the view model triggers UpdateView with no
        /// argument, which selects the first folder.
        /// </summary>
        private void DeleteMenuItem_Click(object sender, RoutedEventArgs e) {
            ReportDetail selectedReport = ReportsAndGraphsVM.MemorizedReports.FirstOrDefault(x => x.FolderID == ReportsAndGraphsVM.SelectedMemorizedFolderIndex).SelectedReport;
            if (selectedReport != null) {
                bool deleted = ReportsAndGraphsVM.OnDeleteSavedReport(selectedReport);
                if (deleted) {
                    UpdateView();
                }
            }
        }

        /// <summary>
        /// After a successful edit, the report is looked up again in the view model's collections,
        /// and that fresh entry is what gets selected.
        /// </summary>
        private void EditMenuItem_Click(object sender, RoutedEventArgs e) {
            ReportFolder folder = ReportsAndGraphsVM.MemorizedReports.FirstOrDefault(x => x.FolderID == ReportsAndGraphsVM.SelectedMemorizedFolderIndex);
            ReportDetail selectedReport = folder.SelectedReport;
            if (selectedReport != null) {
                bool updated = ReportsAndGraphsVM.OnEditSavedReport(selectedReport);
                if (updated) {
                    // Select the item that was edited
                    ReportDetail updatedSelection = ReportsAndGraphsVM.MemorizedReports.FirstOrDefault(x => x.FolderID == selectedReport.ReportFolderID).ReportDetails.FirstOrDefault(y => y.ReportIndex == selectedReport.ReportIndex);
                    UpdateView(updatedSelection);
                }
            }
        }

        /// <summary>
        /// Passes the pre-move object to UpdateView, which searches every folder by ReportName. The
        /// selection therefore lands in the first folder that holds that name after the move.
        /// </summary>
        private void MoveToMenuItem_Click(object sender, RoutedEventArgs e) {
            ReportDetail selectedReport = ReportsAndGraphsVM.MemorizedReports.FirstOrDefault(x => x.FolderID == ReportsAndGraphsVM.SelectedMemorizedFolderIndex).SelectedReport;
            if (selectedReport != null) {
                bool updated = ReportsAndGraphsVM.OnMoveToSavedReport(selectedReport);
                if (updated) {
                    // Select the item that was moved
                    UpdateView(selectedReport);
                }
            }
        }

        /// <summary>
        /// Passes the folder whose FolderID matches SelectedMemorizedFolderIndex to the view
        /// model's new-folder operation.
        /// </summary>
        private void NewFolderMenuItem_Click(object sender, RoutedEventArgs e) {
            ReportFolder selectedFolder = ReportsAndGraphsVM.MemorizedReports.FirstOrDefault(x => x.FolderID == ReportsAndGraphsVM.SelectedMemorizedFolderIndex);
            bool updated = ReportsAndGraphsVM.OnNewSavedReportFolder(selectedFolder);
        }

        /// <summary>
        /// Runs only in folder mode. On success, UpdateView() makes the first folder in
        /// MemorizedReports the selected one and sets the buttons for it.
        /// </summary>
        private void DeleteFolderMenuItem_Click(object sender, RoutedEventArgs e) {
            if (ReportsAndGraphsVM.SelectedMemorizedFolder != null) {
                bool deleted = ReportsAndGraphsVM.OnDeleteFolderSavedReport(ReportsAndGraphsVM.SelectedMemorizedFolder);
                if (deleted) {
                    UpdateView();
                }
            }
        }

        /// <summary>
        /// After a rename, the folder is fetched again by FolderID. UpdateView then makes it the
        /// selected folder and clears the report index in every folder.
        /// </summary>
        private void RenameFolderMenuItem_Click(object sender, RoutedEventArgs e) {
            ReportFolder selectedFolder = ReportsAndGraphsVM.MemorizedReports.FirstOrDefault(x => x.FolderID == ReportsAndGraphsVM.SelectedMemorizedFolderIndex);
            bool updated = ReportsAndGraphsVM.OnRenameSavedReportFolder(selectedFolder);
            if (updated) {
                UpdateView(ReportsAndGraphsVM.MemorizedReports.FirstOrDefault(x => x.FolderID == selectedFolder.FolderID));
            }
        }

        /// <summary>
        /// A single Delete button serves both modes: a non-null SelectedMemorizedFolder routes to
        /// folder deletion, otherwise the current folder's selected report is deleted.
        /// </summary>
        private void DeleteButton_Click(object sender, RoutedEventArgs e) {
            if (ReportsAndGraphsVM.SelectedMemorizedFolder != null) {
                DeleteFolderMenuItem_Click(sender, e);
            } else {
                DeleteMenuItem_Click(sender, e);
            }
        }

        private void Done_Click(object sender, RoutedEventArgs e) {
            Close();
        }

        /// <summary>
        /// A ReportFolder DataContext on the expander means a folder was clicked; anything else is
        /// handled as a click on a report inside it. For folders, Rename and Delete are enabled
        /// only when NotMySavedReportFolder is true.
        /// </summary>
        private void radExpander_GotMouseCapture(object sender, MouseEventArgs e) {
            // A folder was selected
            ReportFolder selectedReport = ((FrameworkElement)(sender as RadExpander)).DataContext as ReportFolder;
            if (selectedReport != null) {
                ReportsAndGraphsVM.SelectedMemorizedFolder = selectedReport;
                // Disable the 'move to' button
                MoveToButton.IsEnabled = false;
                // Disable 'Edit' button
                EditButton.IsEnabled = false;
                if (selectedReport.NotMySavedReportFolder) {
                    RenameButton.IsEnabled = true;
                    DeleteButton.IsEnabled = true;
                } else {
                    DeleteButton.IsEnabled = false;
                    RenameButton.IsEnabled = false;
                }
                // Every folder's report index is reset to -1 first, and only then is
                // UpdateSelectedReport called on each folder.
                ReportsAndGraphsVM.MemorizedReports.ToList().ForEach(s => s.SelectedMemorizedReportIndex = -1);
                ReportsAndGraphsVM.MemorizedReports.ToList().ForEach(s => s.UpdateSelectedReport());
            } // Otherwise a report was selected
            else {
                // Clearing SelectedMemorizedFolder puts the window in report mode, which
                // DeleteButton_Click relies on to pick report deletion.
                ReportsAndGraphsVM.SelectedMemorizedFolder = null;
                // Enable the 'move to' button
                MoveToButton.IsEnabled = true;
                // Enable the 'Edit' button
                EditButton.IsEnabled = true;
                DeleteButton.IsEnabled = true;
                RenameButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// Marking the routed event handled keeps this selection change from bubbling to the outer
        /// list. The list's DataContext supplies the owning folder. A null SelectedItem sends
        /// UpdateButtonStatus down its folder branch.
        /// </summary>
        private void ReportList_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            e.Handled = true;
            ReportDetail report = (sender as RadListBox).SelectedItem as ReportDetail;
            ReportFolder folder = ((FrameworkElement)(sender as RadListBox)).DataContext as ReportFolder;
            UpdateButtonStatus(folder, report);
        }

        /// <summary>
        /// Handles three cases. A ReportFolder becomes the selected folder and all report indexes
        /// are cleared. A ReportDetail is located by name and selected inside its folder. Null
        /// selects the first folder. Every case ends by refreshing each folder's selected report.
        /// </summary>
        private void UpdateView(object selected = null) {
            if (selected != null) {
                // Deselect all report lists
                ReportFolder selectedFolder = selected as ReportFolder;
                if (selectedFolder != null) {
                    ReportsAndGraphsVM.SelectedMemorizedFolder = selectedFolder;
                    ReportsAndGraphsVM.MemorizedReports.ToList().ForEach(s => s.SelectedMemorizedReportIndex = -1);
                }

                ReportDetail selectedReport = selected as ReportDetail;
                if (selectedReport != null) {
                    ReportDetail unFilteredMatch = null;
                    foreach (ReportFolder reportFolder in ReportsAndGraphsVM.MemorizedReports) {
                        // Matching is by ReportName, so when two folders hold reports with the
                        // same name, the first folder in MemorizedReports wins. If nothing
                        // matches, the passed object is used and SelectedMemorizedFolderIndex
                        // stays unchanged.
                        unFilteredMatch = reportFolder.ReportDetails.FirstOrDefault(x => x.ReportName == selectedReport.ReportName);
                        if (unFilteredMatch != null) {
                            ReportsAndGraphsVM.SelectedMemorizedFolderIndex = unFilteredMatch.ReportFolderID;
                            break;
                        }
                    }
                    if (unFilteredMatch == null) {
                        unFilteredMatch = selectedReport;
                    }
                    ReportFolder folder = ReportsAndGraphsVM.MemorizedReports.FirstOrDefault(x => x.FolderID == ReportsAndGraphsVM.SelectedMemorizedFolderIndex);
                    // ReportIndex is used as a position within the folder. For example, in a
                    // folder of 3 reports, ReportIndex 3 fails this check, so nothing is selected
                    // or expanded.
                    if (folder != null && unFilteredMatch.ReportIndex < folder.ReportDetails.Count()) {
                        folder.SelectedReport = unFilteredMatch;
                        folder.SelectedMemorizedReportIndex = unFilteredMatch.ReportIndex;
                        folder.IsFolderExpanded = true;
                        UpdateButtonStatus(folder, unFilteredMatch);
                    }
                    // Clears the report index in every other folder, or in all folders when no
                    // folder matched the ID.
                    ReportsAndGraphsVM.MemorizedReports.Where(x => folder == null || x.FolderID != folder.FolderID).ToList().ForEach(s => s.SelectedMemorizedReportIndex = -1);
                }
            } else {
                // Select the first folder with no report
                ReportsAndGraphsVM.SelectedMemorizedFolder = ReportsAndGraphsVM.MemorizedReports.FirstOrDefault();
                // When MemorizedReports is empty, the selected folder becomes null and
                // UpdateButtonStatus disables all four buttons.
                UpdateButtonStatus(ReportsAndGraphsVM.SelectedMemorizedFolder);
            }
            // Runs after all indexes are set, so each folder refreshes from its final index.
            ReportsAndGraphsVM.MemorizedReports.ToList().ForEach(s => s.UpdateSelectedReport());
        }

        /// <summary>
        /// With a report, this enters report mode: it clears SelectedMemorizedFolder, records the
        /// folder's ID, keeps only this folder's report index, and enables Move To, Edit and
        /// Delete. A non-null folder is required here. Without a report, Rename and Delete follow
        /// the folder's NotMySavedReportFolder flag, and a null folder disables both.
        /// </summary>
        private void UpdateButtonStatus(ReportFolder folder, ReportDetail report = null) {
            if (report != null) {
                ReportsAndGraphsVM.SelectedMemorizedFolder = null;
                ReportsAndGraphsVM.SelectedMemorizedFolderIndex = folder.FolderID;
                folder.SelectedReport = report;
                ReportsAndGraphsVM.MemorizedReports.Where(x => x.FolderID != folder.FolderID).ToList().ForEach(s => s.SelectedMemorizedReportIndex = -1);
                ReportsAndGraphsVM.MemorizedReports.ToList().ForEach(s => s.UpdateSelectedReport());
                // Enable the 'move to' button
                MoveToButton.IsEnabled = true;
                // Enable the 'Edit' button
                EditButton.IsEnabled = true;
                DeleteButton.IsEnabled = true;
                RenameButton.IsEnabled = false;
            } else {
                // Disable the 'move to' button
                MoveToButton.IsEnabled = false;
                // Disable the 'Edit' button
                EditButton.IsEnabled = false;
                if (folder != null && folder.NotMySavedReportFolder) {
                    RenameButton.IsEnabled = true;
                    DeleteButton.IsEnabled = true;
                } else {
                    DeleteButton.IsEnabled = false;
                    RenameButton.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// The list marks the wheel event handled and scrolls its ancestor ScrollViewer instead.
        /// Delta is positive when the wheel rolls up, so a Delta of 120 lowers the offset by 120
        /// and moves the view up.
        /// </summary>
        private void MemorizedReportsList_PreviewMouseWheel(object sender, MouseWheelEventArgs args) {
            args.Handled = true;
            var sv = MemorizedReportsList.ParentOfType<ScrollViewer>();
            sv.ScrollToVerticalOffset(sv.VerticalOffset - args.Delta);
        }
    }
}
