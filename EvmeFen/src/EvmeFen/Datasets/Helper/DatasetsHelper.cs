/*
 * Opens the dataset list, rename and delete windows as modal dialogs. Each public method builds
 * its window and passes it to ShowDialog, which registers the window's handle with the app
 * manager, calls DimWindow with false, blocks until the dialog closes and then reverses both
 * calls. The methods that return bool turn a null dialog result into false.
 */
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Capabilities.Helper;
using EvmeFen.Datasets.Views;
using Garmevo.Interface;
using System;
using System.Windows;
using System.Windows.Interop;

namespace EvmeFen.Datasets.Helper
{
    public class DatasetsHelper
    {
        #region Public Methods
        public static void ShowDatasetDialog(string datasetsData, ulong currentDatasetId, string userEmailAddress, bool showDatasetId)
        {
            ShowDialog(new Views.Datasets(datasetsData, currentDatasetId, userEmailAddress, showDatasetId));
        }

        public static void ShowDatasetRenameDialog(string datasetsData)
        {
            ShowDialog(new DatasetsRename());
        }

        public static bool ShowDatasetRenameDialog(ulong datasetId, string datasetName, string dataFilename, bool showDatasetId)
        {
            return ShowDialog(new DatasetsRename(datasetId, datasetName, dataFilename, showDatasetId)).GetValueOrDefault();
        }

        public static bool ShowDatasetDeleteDialog(ulong datasetsId, string datasetName, string userEmailAddress)
        {
            return ShowDialog(new DatasetsDelete(datasetsId, datasetName, userEmailAddress)).GetValueOrDefault();
        }

        #endregion

        #region Internal Methods

        private static bool? ShowDialog(Window windowToShow)
        {
            var qwApp = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            // EnsureHandle creates the native handle before the window is shown, so the app
            // manager can record it up front.
            qwApp.SetManagedChildWindow(new WindowInteropHelper(windowToShow).EnsureHandle());
            qwApp.DimWindow(false);

            ModalDialogHelper.SetParent(windowToShow, true);
            var diagResult = windowToShow.ShowDialog();
            // Undoes the setup in reverse order once the user has closed the dialog.
            qwApp.DimWindow(true);
            qwApp.SetManagedChildWindow(IntPtr.Zero);

            return diagResult;
        }

        #endregion
    }
}
