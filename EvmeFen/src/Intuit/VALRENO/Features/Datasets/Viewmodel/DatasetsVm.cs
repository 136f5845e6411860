/*
 * View model for the dataset management window. It deserializes a JSON list of datasets, marks the
 * one whose id matches the open dataset, and splits the rest into Windows and Mac tabs by
 * ClientId, each shown through its own CollectionViewSource. Tab and row selection changes
 * re-evaluate the edit and delete commands. Edit requires a selected row, and delete also requires
 * that the row is not the current dataset. After a confirmed rename or delete in the modal dialogs
 * from DatasetsHelper, the list is fetched again from the app manager and rebuilt through
 * Initialize. A sort command toggles each tab's CreatedAtDate sort direction.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Data;
using System.Windows.Input;
using EvmeFen.Datasets.Helper;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.Datasets;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Newtonsoft.Json;

namespace EvmeFen.Datasets.Viewmodel
{
    public class DatasetsVm : ViewModelBase
    {
        #region Constructors

        public DatasetsVm(string datasetsData, ulong currentDatasetId, string userEmailAddress, bool showDatasetId)
        {
            ShowDatasetId = showDatasetId;
            // Both flags start false, so the first sort command sorts each tab ascending.
            Ascending = false;
            AscendingMac = false;
            this.userEmailAddress = userEmailAddress;
            // The commands must exist before Initialize, because it sets the selection indexes
            // whose setters call RaiseCanExecuteChanged on them.
            DeleteDatasetCommand = new DelegateCommand(OnDeleteDatasetsCommand, CanExecuteDeleteDataset);
            EditDatasetCommand = new DelegateCommand(OnEditDatasetCommand, CanExecuteEditDataset);
            SortOnLastSyncCommand = new DelegateCommand(OnSortOnLastSyncCommand);
            Initialize(datasetsData, currentDatasetId);
            // The width is held as text; "0" collapses the dataset id column when ids are hidden.
            DatasetIdColumnWidth = ShowDatasetId ? "150" : "0";
            // Starts on the Windows tab; the setter re-evaluates both commands for that tab.
            SelectedTabIndex = 0;
        }

        #endregion

        #region Properties

        public bool ShowDatasetId { get; set; }
        public string DatasetIdColumnWidth { get; set; }
        /// <summary>
        /// Holds every deserialized entry, including any whose ClientId matches neither tab.
        /// </summary>
        public System.Collections.Generic.List<DatasetModel> Datasets { get; set; }
        public bool Ascending { get; set; }
        public bool AscendingMac { get; set; }
        public string WindowsTabName { get; set; }
        public string MacTabName { get; set; }

        /// <summary>
        /// The view is cast to ListCollectionView because WPF creates that view type for a List
        /// source.
        /// </summary>
        public ListCollectionView DatasetsWindows
        {
            get { return (ListCollectionView)datasetsWindows.View; }
        }

        public ListCollectionView DatasetsMac
        {
            get { return (ListCollectionView)datasetsMac.View; }
        }

        public ulong CurrentDatasetId { get; set; }

        /// <summary>
        /// This setter raises no property-change notification; it only re-evaluates the commands,
        /// since their target depends on the active tab.
        /// </summary>
        public int SelectedTabIndex
        {
            get { return selectedTabIndex; }
            set
            {
                selectedTabIndex = value;
                EditDatasetCommand.RaiseCanExecuteChanged();
                DeleteDatasetCommand.RaiseCanExecuteChanged();
            }
        }

        public int SelectedWindowsItemIndex
        {
            get { return selectedWindowsItemIndex; }
            set
            {
                selectedWindowsItemIndex = value;
                DeleteDatasetCommand.RaiseCanExecuteChanged();
                EditDatasetCommand.RaiseCanExecuteChanged();
            }
        }

        public int SelectedMacItemIndex
        {
            get { return selectedMacItemIndex; }
            set
            {
                selectedMacItemIndex = value;
                DeleteDatasetCommand.RaiseCanExecuteChanged();
                EditDatasetCommand.RaiseCanExecuteChanged();
            }
        }

        public DelegateCommand DeleteDatasetCommand { get; set; }

        public DelegateCommand EditDatasetCommand { get; set; }

        public DelegateCommand SortOnLastSyncCommand { get; set; }

        #endregion

        #region Methods

        private void Initialize(string datasetsData, ulong currentDatasetId)
        {
            Datasets = JsonConvert.DeserializeObject<System.Collections.Generic.List<DatasetModel>>(datasetsData);

            CurrentDatasetId = currentDatasetId;

            System.Collections.Generic.List<DatasetModel> ObviLiosDatasets = new System.Collections.Generic.List<DatasetModel>();
            System.Collections.Generic.List<DatasetModel> QuickenMacDatasets = new System.Collections.Generic.List<DatasetModel>();
            foreach (DatasetModel m in Datasets)
            {
                // The comparison uses CurrentDatasetId, which has just been assigned above, so the
                // flag follows the dataset that is open now.
                if (m.DatasetId == CurrentDatasetId)
                {
                    m.IsCurrentFile = true;
                }
                // The substring test is case-sensitive and checks "windows" first, so a ClientId
                // containing both words goes to the Windows tab, and one containing neither
                // appears in no tab.
                if (m.ClientId.Contains("windows"))
                {
                    // Replace removes every ".qdf" in the name, for example "Home.qdf" becomes
                    // "Home"; only Windows entries are changed.
                    m.DataFilename = m.DataFilename.Replace(".qdf", "");
                    ObviLiosDatasets.Add(m);
                }
                else if (m.ClientId.Contains("mac"))
                {
                    QuickenMacDatasets.Add(m);
                }
            }

            // New CollectionViewSource objects are built on each call, so earlier sort
            // descriptions are dropped while the Ascending flags keep their values.
            datasetsWindows = new CollectionViewSource { Source = ObviLiosDatasets };
            datasetsMac = new CollectionViewSource { Source = QuickenMacDatasets };
            // The tab labels include the entry counts, for example three Windows datasets give
            // "Quicken Windows (3)".
            WindowsTabName = "Quicken Windows (" + ObviLiosDatasets.Count + ")";
            MacTabName = "Quicken Mac (" + QuickenMacDatasets.Count + ")";
            RaisePropertyChanged(() => WindowsTabName);
            RaisePropertyChanged(() => MacTabName);
            RaisePropertyChanged(() => DatasetsWindows);
            RaisePropertyChanged(() => DatasetsMac);
            RaisePropertyChanged(() => DeleteDatasetCommand);
            RaisePropertyChanged(() => EditDatasetCommand);

            // Selects the first row of each tab, or -1 when the tab is empty, which leaves Edit
            // disabled for that tab.
            SelectedWindowsItemIndex = DatasetsWindows.Count > 0 ? 0 : -1;
            SelectedMacItemIndex = DatasetsMac.Count > 0 ? 0 : -1;
        }

        private bool CanExecuteDeleteDataset()
        {
            try
            {
                // With an index of -1, GetItemAt throws; the empty catch turns that into false, so
                // an empty tab disables Delete.
                DatasetModel datasetModel = (SelectedTabIndex == 0 ? DatasetsWindows.GetItemAt(SelectedWindowsItemIndex) : DatasetsMac.GetItemAt(SelectedMacItemIndex)) as DatasetModel;
                if (datasetModel != null)
                {
                    // The dataset that is currently open can never be deleted from this list.
                    return (datasetModel.DatasetId != CurrentDatasetId);
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        private void OnDeleteDatasetsCommand()
        {
            // Any non-zero tab index is read as the Mac tab.
            DatasetModel datasetModel = (SelectedTabIndex == 0 ? DatasetsWindows.GetItemAt(SelectedWindowsItemIndex) : DatasetsMac.GetItemAt(SelectedMacItemIndex)) as DatasetModel;
            if (datasetModel != null)
            {
                if (DatasetsHelper.ShowDatasetDeleteDialog(datasetModel.DatasetId, datasetModel.DatasetName, userEmailAddress))
                {
                    Mouse.OverrideCursor = Cursors.Wait;

                    string datasetsData = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager")
                        .GetDatasetsForManagement();
                    // Reloading rebuilds both views and resets the selection to the first row of
                    // each tab.
                    Initialize(datasetsData, CurrentDatasetId);

                    Mouse.OverrideCursor = null;
                }
            }
        }

        private void OnEditDatasetCommand()
        {
            DatasetModel datasetModel = (SelectedTabIndex == 0 ? DatasetsWindows.GetItemAt(SelectedWindowsItemIndex) : DatasetsMac.GetItemAt(SelectedMacItemIndex)) as DatasetModel;
            if (datasetModel != null)
            {
                // The rename dialog is always opened with the dataset id hidden, whatever
                // ShowDatasetId holds.
                if (DatasetsHelper.ShowDatasetRenameDialog(datasetModel.DatasetId, datasetModel.DatasetName, datasetModel.DataFilename, false))
                {
                    Mouse.OverrideCursor = Cursors.Wait;

                    string datasetsData = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager")
                        .GetDatasetsForManagement();
                    Initialize(datasetsData, CurrentDatasetId);

                    Mouse.OverrideCursor = null;
                }
            }
        }

        private bool CanExecuteEditDataset()
        {
            // Edit needs only a selected row; unlike Delete, the current dataset can be renamed.
            if (SelectedTabIndex == 0)
            {
                return SelectedWindowsItemIndex != -1;
            }
            else
            {
                return SelectedMacItemIndex != -1;
            }
        }

        private void OnSortOnLastSyncCommand()
        {
            // Each call flips the direction for both tabs on CreatedAtDate independently: the
            // first call sorts ascending, the second descending, and so on.
            datasetsWindows.SortDescriptions.Clear();
            if (Ascending)
            {
                datasetsWindows.SortDescriptions.Add(new SortDescription("CreatedAtDate", ListSortDirection.Descending));
                Ascending = false;
            }
            else
            {
                datasetsWindows.SortDescriptions.Add(new SortDescription("CreatedAtDate", ListSortDirection.Ascending));
                Ascending = true;
            }

            datasetsMac.SortDescriptions.Clear();
            if (AscendingMac)
            {
                datasetsMac.SortDescriptions.Add(new SortDescription("CreatedAtDate", ListSortDirection.Descending));
                AscendingMac = false;
            }
            else
            {
                datasetsMac.SortDescriptions.Add(new SortDescription("CreatedAtDate", ListSortDirection.Ascending));
                AscendingMac = true;
            }

            // Re-raises the flags and both views so bound controls pick up the new sort.
            RaisePropertyChanged(() => Ascending);
            RaisePropertyChanged(() => AscendingMac);
            RaisePropertyChanged(() => DatasetsWindows);
            RaisePropertyChanged(() => DatasetsMac);
        }

        #endregion

        #region Private Fields

        private CollectionViewSource datasetsWindows;
        private CollectionViewSource datasetsMac;
        private readonly string userEmailAddress;
        private int selectedWindowsItemIndex;
        private int selectedMacItemIndex;
        private int selectedTabIndex;

        #endregion
    }
}
