/*
 * View model for the dataset delete confirmation dialog. Its header is formatted from the dataset
 * name, and the delete command stays disabled until the user types "yes", because each change to
 * the confirmation text re-evaluates the command. Running the command sets the window's dialog
 * result to true and asks the app manager to delete the dataset by its id.
 */
using System;
using System.Windows;
using EvmeFen.Common.Resources;
using EvmeFen.Datasets.Helper;
using EvmeFen.Datasets.Views;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.Datasets;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;

namespace EvmeFen.Datasets.Viewmodel
{
    public class DatasetsDeleteVm : ViewModelBase
    {
        // Constructors
        public DatasetsDeleteVm(ulong datasetId, string datasetName, string userEmailAddress, DatasetsDelete parentWindow)
        {
            this.parentWindow = parentWindow;
            this.datasetId = datasetId;
            DeleteDialogHeader = string.Format(FeaturesCommon.DatasetDeleteHeader, datasetName);   
            // The command is created before DeleteConfirmationText is assigned, because that
            // setter calls RaiseCanExecuteChanged on it.
            DeleteDatasetCommand = new DelegateCommand(OnDeleteDataset, CanDeleteDataset);
            // Starting with empty text keeps the command disabled until the user types.
            DeleteConfirmationText = string.Empty;
            UserEmailAddress = userEmailAddress;
        }

        // Properties
        public string DeleteDialogHeader { get; set; }
        public DelegateCommand DeleteDatasetCommand { get; set; }
        public string DeleteConfirmationText
        {
            get { return deleteConfirmationText; }
            set
            {
                deleteConfirmationText = value;
                DeleteDatasetCommand.RaiseCanExecuteChanged();
            }
        }

        public string UserEmailAddress { get; set; }

        private void OnDeleteDataset()
        {
            // For a window shown with ShowDialog, setting DialogResult closes it, and
            // ShowDatasetDeleteDialog then returns true; the delete request follows from the same
            // handler.
            parentWindow.DialogResult = true;
            IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager").DeleteDataset(datasetId);
        }

        private bool CanDeleteDataset()
        {
            // The match ignores case under the current culture, so "Yes" and "YES" enable deletion
            // while "y" or "yes " do not.
            return DeleteConfirmationText.Equals("yes", StringComparison.CurrentCultureIgnoreCase);
        }

        // Private Fields
        private readonly ulong datasetId;
        private string deleteConfirmationText;
        private readonly DatasetsDelete parentWindow;
    }
}
