/*
 * View model for the dataset rename dialog, holding the dataset id, its name and file name and the
 * owning window. Every assignment to DatasetName runs the DatasetNameValidator, stores whether a
 * message came back, notifies bindings and re-evaluates the save command, so saving is possible
 * only while the validator returns empty text. Saving asks the app manager to update the dataset,
 * closes the window with a true result and passes the new name on as the cloud account name. The
 * same check is also registered as a property validator for DatasetName.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using EvmeFen.Datasets.Helper;
using EvmeFen.Datasets.Views;
using EvmeFen.MobileandAlerts;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.Datasets;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Garmevo.Interface.Validation;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;

namespace EvmeFen.Datasets.Viewmodel
{
    public class DatasetRenameVm : ViewModelBase
    {
        #region Constructors

        public DatasetRenameVm(ulong datasetId, string datasetName, string dataFilename, DatasetsRename datasetsRename, bool showDatasetId)
        {
            // IsBusy is a plain auto-property, so these two assignments raise no notification
            // around the validator construction.
            IsBusy = true;
            // The validator must exist before DatasetName is assigned below, because that setter
            // runs validation.
            DatasetNameValidator = new DatasetNameValidator(datasetId);
            IsBusy = false;
            // The command must be created before DatasetName is assigned, because that setter
            // calls RaiseCanExecuteChanged on it.
            SaveDatasetNameCommand = new DelegateCommand(OnSaveDatasetNameCommand, CanExecuteSaveDatasetName);
            ShowDatasetId = showDatasetId;
            DatasetRenameWindow = datasetsRename;
            DatasetId = datasetId;
            DatasetName = datasetName;
            DataFilename = dataFilename;
            // Registers the static ValidateDatasetName overload, which fits the
            // Func<DatasetRenameVm, string> shape, as the DatasetName validator.
            PropertyValidators.Add(new PropertyValidator<DatasetRenameVm>(this, "DatasetName", new List<Func<DatasetRenameVm, string>>
                                                             {
                                                                 ValidateDatasetName,
                                                             }, "DatasetName"));
        }

        #endregion

        #region Properties

        private DatasetNameValidator DatasetNameValidator { get; set; }

        private DatasetsRename DatasetRenameWindow { get; set; }

        public bool ShowDatasetId { get; set; }
        public string DataFilename { get; set; }

        private string datasetName;
        public string DatasetName
        {
            get
            {
                return datasetName;
            }
            set
            {
                datasetName = value;
                var validationResult = ValidateDatasetName();
                // IsDatasetNameValid is true when the validator returns any text, for example a
                // message, and false for an empty string; CanExecuteSaveDatasetName negates it.
                IsDatasetNameValid = validationResult.Length > 0 ? true : false;
                RaisePropertyChanged(() => IsDatasetNameValid);
                RaisePropertyChanged(() => DatasetName);
                SaveDatasetNameCommand.RaiseCanExecuteChanged();
            }
        }

        public bool IsBusy { get; set; }
        public ulong DatasetId { get; set; }
        public DelegateCommand SaveDatasetNameCommand { get; set; }
        public bool IsDatasetNameValid { get; set; }

        #endregion

        #region Methods

        private void OnSaveDatasetNameCommand()
        {
            // Shows the wait cursor while the app manager updates the dataset synchronously, then
            // restores it.
            Mouse.OverrideCursor = Cursors.Wait;
            IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager").UpdateDatasetInfo(DatasetId, DatasetName);
            Mouse.OverrideCursor = null;
            // The true result is what ShowDatasetRenameDialog reports back to the dataset list,
            // which then reloads; the cloud account name is updated after the window has closed.
            DatasetRenameWindow.DialogResult = true;
            DatasetRenameWindow.Close();
            MobileandAlertsHelper.Instance.SetCloudAccountName(DatasetName);
        }

        private bool CanExecuteSaveDatasetName()
        {
            return !IsDatasetNameValid;
        }

        public string ValidateDatasetName()
        {
            return DatasetNameValidator.ValidateDatasetName(DatasetName);
        }

        /// <summary>
        /// Static bridge so the validator list can call the instance check on a given view model.
        /// </summary>
        public static string ValidateDatasetName(DatasetRenameVm datasetRenameVm)
        {
            return datasetRenameVm.ValidateDatasetName();
        }

        #endregion
    }
}
