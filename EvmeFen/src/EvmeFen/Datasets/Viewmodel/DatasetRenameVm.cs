/*
 * Backs the rename dialog: every assignment to DatasetName runs DatasetNameValidator, built for
 * this dataset id, and the save command is enabled only while the validator returns an empty
 * message. Saving sends the new name to the app manager and closes the window with a true dialog
 * result, which DatasetsHelper.ShowDatasetRenameDialog passes back to its caller. After that it
 * updates the cloud account name.
 */
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.Datasets;
using EvmeFen.Datasets.Views;
using EvmeFen.MobileandAlerts;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Garmevo.Interface.Validation;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace EvmeFen.Datasets.Viewmodel
{
    public class DatasetRenameVm : ViewModelBase
    {
        private string datasetName;

        public DatasetRenameVm(ulong datasetId, string datasetName, string dataFilename, DatasetsRename datasetsRename, bool showDatasetId)
        {
            IsBusy = true;
            // The validator and the save command must both exist before DatasetName is assigned,
            // because that setter validates and re-queries the command.
            DatasetNameValidator = new DatasetNameValidator(datasetId);
            IsBusy = false;

            SaveDatasetNameCommand = new DelegateCommand(OnSaveDatasetNameCommand, CanExecuteSaveDatasetName);

            ShowDatasetId = showDatasetId;
            DatasetRenameWindow = datasetsRename;
            DatasetId = datasetId;
            DatasetName = datasetName;
            DataFilename = dataFilename;
            // Initialize validation

            PropertyValidators.Add(new PropertyValidator<DatasetRenameVm>(this, "DatasetName", new List<Func<DatasetRenameVm, string>> { ValidateDatasetName }, "DatasetName"));
        }
        #region Properties

        private DatasetNameValidator DatasetNameValidator { get; set; }
        private DatasetsRename DatasetRenameWindow { get; set; }

        public bool ShowDatasetId { get; set; }

        public string DataFilename { get; set; }

        public bool IsBusy { get; set; }

        public string DatasetName
        {
            get
            {
                return datasetName;
            }

            set
            {
                datasetName = value;
                var errMessage = ValidateDatasetName();
                // IsDatasetNameValid is true when the validator returned a message, that is when
                // the name has an error; CanExecuteSaveDatasetName reads it that way, so an empty
                // message enables saving.
                IsDatasetNameValid = (errMessage.Length > 0);
        
                RaisePropertyChanged(() => IsDatasetNameValid);
                RaisePropertyChanged(() => DatasetName);
                SaveDatasetNameCommand.RaiseCanExecuteChanged();
            }
        }

        public ulong DatasetId { get; set; }

        #endregion

        #region Command Properties
        public DelegateCommand SaveDatasetNameCommand { get; set; }
        #endregion

        #region Methods
        public bool IsDatasetNameValid { get; set; } = false;

        private void OnSaveDatasetNameCommand()
        {
            // The wait cursor is shown while the app manager update call runs and is cleared
            // before the dialog closes.
            Mouse.OverrideCursor = Cursors.Wait;
            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").UpdateDatasetInfo(DatasetId, DatasetName);
            Mouse.OverrideCursor = null;
            // A true result is what the dataset list uses to decide whether to reload.
            DatasetRenameWindow.DialogResult = true;
            DatasetRenameWindow.Close();
            MobileandAlertsHelper.Instance.SetCloudAccountName(DatasetName);
        }

        private bool CanExecuteSaveDatasetName()
        {
            if (IsDatasetNameValid) return false;
            return true;
        }

        public string ValidateDatasetName()
        {
            return DatasetNameValidator.ValidateDatasetName(DatasetName);
        }

        /// <summary>
        /// Static form matching Func&lt;DatasetRenameVm, string&gt;, the shape PropertyValidator
        /// takes.
        /// </summary>
        public static string ValidateDatasetName(DatasetRenameVm datasetRenameVm)
        {
            return datasetRenameVm.ValidateDatasetName();
        }
        #endregion
    }
}
