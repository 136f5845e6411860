/*
 * Opens the dataset management, rename and delete windows as modal dialogs, and all of them go
 * through one private ShowDialog routine. That routine registers the window handle with the app
 * manager as its managed child, calls DimWindow(false), parents the window, and blocks in
 * ShowDialog. It then reverses both app manager calls before returning the nullable dialog result,
 * which the public wrappers turn into a bool or discard.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using EvmeFen.Datasets.Views;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Capabilities.Helper;
using Intuit.Dalvevik.Quicken.Interface;
using EvmeFen.Datasets.Viewmodel;
using Intuit.Dalvevik.Quicken.Interface.App;

namespace EvmeFen.Datasets.Helper
{
    public class DatasetsHelper
    {
        public static void ShowDatasetDialog(string datasetsData, ulong currentDatasetId, string userEmailAddress, bool showDatasetId)
        {
            // The management dialog's result is ignored; the window handles its own delete and
            // rename actions.
            ShowDialog(new Datasets.Views.Datasets(datasetsData, currentDatasetId, userEmailAddress, showDatasetId));
        }

        public static void ShowDatasetRenameDialog(string datasetsData)
        {
            // Builds the rename window with its parameterless constructor and discards the dialog
            // result.
            ShowDialog(new DatasetsRename());
        }

        public static bool ShowDatasetRenameDialog(ulong datasetId, string datasetName, string dataFilename, bool showDatasetId)
        {
            // GetValueOrDefault maps a null result (closed without a result) to false, so only an
            // explicit true reports a rename.
            return ShowDialog(new DatasetsRename(datasetId, datasetName, dataFilename, showDatasetId)).GetValueOrDefault();
        }

        public static bool ShowDatasetDeleteDialog(ulong datasetsId, string datasetName, string userEmailAddress)
        {
            // Comparing the nullable result with true also treats null as false.
            return ShowDialog(new DatasetsDelete(datasetsId, datasetName, userEmailAddress)) == true;
        }

        private static bool? ShowDialog(Window windowToShow)
        {
            IQWAppManager agent = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
            // The handle is created before ShowDialog, so it is valid although the window has not yet been shown.
            agent.SetManagedChildWindow(new WindowInteropHelper(windowToShow).EnsureHandle());
            agent.DimWindow(false);

            ModalDialogHelper.SetParent(windowToShow);
            // Blocks until the window closes; the app manager calls below run only after that.
            bool? result = windowToShow.ShowDialog();

            agent.DimWindow(true);
            // Clears the managed child registration by passing a zero handle, so the closed
            // window's handle is no longer referenced.
            agent.SetManagedChildWindow(IntPtr.Zero);

            return result;
        }
    }
}
