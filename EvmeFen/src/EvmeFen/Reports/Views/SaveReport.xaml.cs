/*
 * Code-behind of the save-report dialog, whose view model is built from the constructor arguments
 * and a reference back to this window. Opening a folder-content entry by double-click, Enter or
 * Space selects the folder-list entry with the same name, and each new folder selection is
 * scrolled into view. Up and Down are swallowed on the folder selector, clicking the
 * advanced-settings text acts as the button, and height changes keep the window vertically
 * centred.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvmeFen.Reports.Models;
using EvmeFen.Reports.ViewModels;
using Garmevo.Interface.Controls;
using ListViewItem = EvmeFen.Reports.ViewModels.ListViewItem;

namespace EvmeFen.Reports.Views
{
    public partial class SaveReport
    {
        public SaveReport(string defaultRepName, int reportUpdates, string saveReportDlgSettings, SaveReportDialogData saveReportDialogData, bool saveHistory)
        {
            InitializeComponent();
            DataContext = new SaveReportVM(this, defaultRepName, reportUpdates, saveReportDlgSettings, saveReportDialogData, saveHistory);
        }

        private void FolderContent_DoubleClick(System.Object sender, MouseButtonEventArgs e)
        {
            ChangeFolderSelection();
        }
        private void FolderContent_PreviewKeyDown(System.Object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Space)
            {
                ChangeFolderSelection();
            }
        }

        private void ChangeFolderSelection()
        {
            ListViewItem listViewItem = (ListViewItem)FolderContent.SelectedItem;
            if (listViewItem == null)
            {
                return;
            }
            int index = 0;
            Boolean foundList = false;
            //# Get index of the destination folder in currently bound ViewFolders list
            //# This is required to set the FE folder list view selection, which in turn would drill down to the target folder contents
            foreach (var item in Folders.Items)
            {
                // Matches by name only and stops at the first hit, so duplicate names resolve to
                // the earliest entry.
                if (((ListViewItem)item).FolderOrRepName == listViewItem.FolderOrRepName)
                {
                    foundList = true;
                    break;
                }
                index++;
            }
            // With no match the folder selection is left unchanged.
            if (!foundList)
            {
                return;
            }

            Folders.SelectedIndex = index;
        }

        private void FolderSelector_PreviewKeyDown(System.Object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                // Marking Up and Down handled stops the arrow keys from changing the selector's
                // selection.
                e.Handled = true;
                return;
            }
        }

        private void AdvancedSettingsText_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Raising Click only notifies its handlers, so the bound command is run explicitly on
            // the next line.
            ShowAdvancedSettings.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            ShowAdvancedSettings.Command.Execute(ShowAdvancedSettings.CommandParameter);
        }

        private void Folders_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Folders.ScrollIntoView(Folders.SelectedItem);
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.HeightChanged)
            {
                // Shifts Top by half the height change so the centre stays put: growing from 400
                // to 500 moves the window up by 50.
                this.Top += (e.PreviousSize.Height - e.NewSize.Height) / 2;
            }
        }
    }
}
