/*
 * Backs the dataset management window. Initialize deserializes the JSON dataset list, flags the
 * current dataset and splits the list by ClientId into Windows and Mac lists, each shown through
 * its own CollectionViewSource on a tab. The selected tab plus that tab's row index pick the
 * target for edit and delete. Both open a modal dialog through DatasetsHelper and, when it reports
 * success, fetch a fresh JSON list from the app manager and run Initialize again. The sort command
 * flips the CreatedAtDate direction on both tabs at once.
 */
using Newtonsoft.Json;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.Datasets;
using EvmeFen.Datasets.Helper;
using EvmeFen.MobileandAlerts;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Input;

namespace EvmeFen.Datasets.Viewmodel
{
    public class DatasetsVm : ViewModelBase
    {
        #region Fields and Properties

        /// <summary>
        /// Replaced on every Initialize; DatasetsWindows and DatasetsMac read the view of whichever
        /// source is current.
        /// </summary>
        private CollectionViewSource datasetsWindows;
        private CollectionViewSource datasetsMac;
        private readonly string userEmailAddress;
        /// <summary>
        /// Row indices use -1 for no selection, the value Initialize assigns to an empty tab.
        /// </summary>
        private int selectedWindowsItemIndex;
        private int selectedMacItemIndex;
        private int selectedTabIndex;

        public DatasetsVm(string datasetsData, ulong currentDatasetId, string userEmailAddress, bool showDatasetId)
        {
            ShowDatasetId = showDatasetId;
            // Both flags start false, so the first sort click sorts ascending.
            Ascending = false;
            AscendingMac = false;
            this.userEmailAddress = userEmailAddress;
            // Commands

            DeleteDatasetCommand = new DelegateCommand(OnDeleteDatasetsCommand, CanExecuteDeleteDataset);
            // Both commands must exist before Initialize runs, because its index assignments call
            // RaiseCanExecuteChanged on them.
            EditDatasetCommand    = new DelegateCommand(OnEditDatasetCommand, CanExecuteEditDataset);
            SortOnLastSyncCommand = new DelegateCommand(OnSortOnLastSyncCommand);
            
            Initialize(datasetsData, currentDatasetId);
            // Column width as a string: "150" when ids are shown, otherwise "0", leaving the
            // column with no width.
            DatasetIdColumnWidth = ShowDatasetId ? "150" : "0";
            SelectedTabIndex = 0;
        }

        /// <summary>
        /// Indicates whether dataset id is to be shown
        /// </summary>
        public bool ShowDatasetId { get; set; }

        /// <summary>
        /// Width of DatasetId Column
        /// </summary>
        public string DatasetIdColumnWidth { get; set; }

        /// <summary>
        /// Gets or sets Dataset List
        /// </summary>
        public List<DatasetModel> Datasets { get; set; }

        public bool Ascending { get; set; }

        public bool AscendingMac { get; set; }

        public string WindowsTabName { get; set; }
        public string MacTabName { get; set; }
        /// <summary>
        /// Gets the views of the Windows and Mac datasets
        /// </summary>
        public ListCollectionView DatasetsWindows => (ListCollectionView)datasetsWindows.View;
        /// <summary>
        /// The cast holds because each source is a List, for which CollectionViewSource supplies a
        /// ListCollectionView.
        /// </summary>
        public ListCollectionView DatasetsMac => (ListCollectionView)datasetsMac.View;

        /// <summary>
        /// Id of Current Dataset
        /// </summary>
        public ulong CurrentDatasetId { get; set; }


        /// <summary>
        /// Changing tab re-queries both commands, since their enablement depends on which tab's
        /// index is read; no change notification is raised for the property itself.
        /// </summary>
        public int SelectedTabIndex
        {
            get
            {
                return selectedTabIndex;
            }
            set
            {
                selectedTabIndex = value;
                EditDatasetCommand.RaiseCanExecuteChanged();
                DeleteDatasetCommand.RaiseCanExecuteChanged();
            }
        }

        public int SelectedWindowsItemIndex
        {
            get
            {
                return selectedWindowsItemIndex;
            }
            set
            {
                selectedWindowsItemIndex = value;
                DeleteDatasetCommand.RaiseCanExecuteChanged();
                EditDatasetCommand.RaiseCanExecuteChanged();
            }
        }

        public int SelectedMacItemIndex
        {
            get
            {
                return selectedMacItemIndex;
            }
            set
            {
                selectedMacItemIndex = value;
                DeleteDatasetCommand.RaiseCanExecuteChanged();
                EditDatasetCommand.RaiseCanExecuteChanged();
            }
        }

        #endregion


        #region Command Properties

        /// <summary>
        /// Gets or Sets Delete Dataset Command
        /// </summary>
        public DelegateCommand DeleteDatasetCommand { get; set; }

        /// <summary>
        /// Gets or Sets Edit Dataset Command
        /// </summary>
        public DelegateCommand EditDatasetCommand { get; set; }

        /// <summary>
        /// Gets or sets sort on Last Sync Date command
        /// </summary>
        public DelegateCommand SortOnLastSyncCommand { get; set; }

        #endregion

        #region Initialize
        private void Initialize(string datasetsData, ulong currentDatasetId)
        {
            // The whole list is replaced on each call, so flags and filename edits from a previous
            // pass do not carry over.
            Datasets = JsonConvert.DeserializeObject<List<DatasetModel>>(datasetsData);
            CurrentDatasetId = currentDatasetId;

            // Initialize collection view source
            var windowsDatasets = new List<DatasetModel>();
            var macDatasets = new List<DatasetModel>();

            foreach (var dataset in Datasets)
            {
                if (dataset.DatasetId == CurrentDatasetId)
                    dataset.IsCurrentFile = true;

                // Case-sensitive substring match, checked for "windows" first: a ClientId
                // containing both words lands on the Windows tab, and one containing neither
                // appears on no tab, though it stays in Datasets.
                if (dataset.ClientId.Contains("windows"))
                {
                    
                    // Windows filenames lose every ".qdf" occurrence, so "Home.qdf" becomes
                    // "Home", and a null name becomes empty; Mac filenames are left as they are.
                    if (string.IsNullOrEmpty(dataset.DataFilename))
                    {
                        dataset.DataFilename = "";
                    }
                    else
                    {
                        dataset.DataFilename = dataset.DataFilename.Replace(".qdf","");
                    }
                    windowsDatasets.Add(dataset);
                }
                else if (dataset.ClientId.Contains("mac"))
                {
                    macDatasets.Add(dataset);
                }
            }

            // New sources start with no sort descriptions while Ascending and AscendingMac keep
            // their values, so after a reload the next sort click continues the toggle from where
            // it was.
            datasetsWindows = new CollectionViewSource { Source = windowsDatasets };
            datasetsMac = new CollectionViewSource { Source = macDatasets };
            // Tab captions carry the item count, e.g. three Windows files give "Garmevo Windows
            // (3)".
            WindowsTabName = "Garmevo Windows" + " (" + windowsDatasets.Count + ")";
            MacTabName = "Garmevo Mac" + " (" + macDatasets.Count + ")";

            // Announces the new tab captions, views and commands so bindings pick up the rebuilt
            // sources.
            RaisePropertyChanged(() => WindowsTabName);
            RaisePropertyChanged(() => MacTabName);
            RaisePropertyChanged(() => DatasetsWindows);
            RaisePropertyChanged(() => DatasetsMac);
            RaisePropertyChanged(() => DeleteDatasetCommand);
            RaisePropertyChanged(() => EditDatasetCommand);
            // Selects the first row of each tab, or -1 when a tab is empty; the setters re-query
            // both commands.
            SelectedWindowsItemIndex = DatasetsWindows.Count > 0 ? 0 : -1;
            SelectedMacItemIndex = DatasetsMac.Count > 0 ? 0 : -1;
        }
        #endregion

        #region Delete Dataset
        private bool CanExecuteDeleteDataset()
        {
            try
            {
                // On an empty tab the index is -1 and GetItemAt throws, which the catch turns into
                // false. Deleting is refused for the dataset that is currently open.
                var selectedDataset = (SelectedTabIndex == 0 ? DatasetsWindows.GetItemAt(SelectedWindowsItemIndex) : DatasetsMac.GetItemAt(SelectedMacItemIndex)) as DatasetModel;
                if (null != selectedDataset)
                {
                    return selectedDataset.DatasetId != CurrentDatasetId;
                }
            }
            catch (System.Exception)
            {
                // Do nothing
            }
            return false;
        }

        private void OnDeleteDatasetsCommand()
        {
            var selectedDataset = (SelectedTabIndex == 0 ? DatasetsWindows.GetItemAt(SelectedWindowsItemIndex) : DatasetsMac.GetItemAt(SelectedMacItemIndex)) as DatasetModel;
            if (null != selectedDataset)
            {
                // True only when the delete dialog closed with a true result; a window closed with
                // no result counts as false.
                var deleteSuccessful = DatasetsHelper.ShowDatasetDeleteDialog(selectedDataset.DatasetId, selectedDataset.DatasetName, userEmailAddress);
                if (deleteSuccessful)
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    // Rebuilding resets both tabs' selection to the first row and keeps the same
                    // current dataset id.
                    var datasets = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").GetDatasetsForManagement();
                    Initialize(datasets, CurrentDatasetId);
                    Mouse.OverrideCursor = null;
                }
            }
        }
        #endregion
        #region EditDataset
        private void OnEditDatasetCommand()
        {
            var selectedDataset = (SelectedTabIndex == 0 ? DatasetsWindows.GetItemAt(SelectedWindowsItemIndex) : DatasetsMac.GetItemAt(SelectedMacItemIndex)) as DatasetModel;
            if (selectedDataset != null )
            {
                // The rename dialog is always opened with ids hidden, whatever ShowDatasetId
                // holds.
                var editionSuccessful =  DatasetsHelper.ShowDatasetRenameDialog(selectedDataset.DatasetId, selectedDataset.DatasetName, selectedDataset.DataFilename, false);
                if (editionSuccessful)
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    var datasets = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").GetDatasetsForManagement();
                    Initialize(datasets, CurrentDatasetId);
                    Mouse.OverrideCursor = null;
                }
            }
        }
        
        #endregion
        /// <summary>
        /// Unlike delete, edit only needs a selected row, so the current dataset can be renamed.
        /// </summary>
        private bool CanExecuteEditDataset()
        {
            if (SelectedTabIndex == 0)
            {
                return SelectedWindowsItemIndex != -1;
            }
            else
            {
                return SelectedMacItemIndex != -1;
            }
        }
        /// <summary>
        /// Each flag records the direction last applied. Example: starting from false, the first
        /// click sorts CreatedAtDate ascending and sets true; the next click sorts descending and
        /// sets false.
        /// </summary>
        private void OnSortOnLastSyncCommand()
        {
            datasetsWindows.SortDescriptions.Clear();
            if (Ascending == true)
            {
                datasetsWindows.SortDescriptions.Add(new SortDescription("CreatedAtDate", ListSortDirection.Descending));
                Ascending = false;
            }
            else
            {
                datasetsWindows.SortDescriptions.Add(new SortDescription("CreatedAtDate", ListSortDirection.Ascending));
                Ascending = true;
            }

            // The Mac tab toggles on its own flag; both flags start false and change together, so
            // the two tabs stay in the same direction.
            datasetsMac.SortDescriptions.Clear();

            if (AscendingMac == true)
            {
                datasetsMac.SortDescriptions.Add(new SortDescription("CreatedAtDate", ListSortDirection.Descending));
                AscendingMac = false;
            }
            else
            {
                datasetsMac.SortDescriptions.Add(new SortDescription("CreatedAtDate", ListSortDirection.Ascending));
                AscendingMac = true;
            }

            RaisePropertyChanged(() => Ascending);
            RaisePropertyChanged(() => AscendingMac);
            RaisePropertyChanged(() => DatasetsWindows);
            RaisePropertyChanged(() => DatasetsMac);
        }

    }
}
