/*
 * Opens the migration dialogs modally over the host application window. Each show method builds a
 * WPF window, sets its parent through ModalDialogHelper, resolves the app manager from IoC and
 * hands it the window's native handle. It then calls DimWindow with false before the blocking
 * ShowDialog and with true after it. The single shared instance keeps the progress window in
 * UploadProgressWindow, so the progress view model can close that window from its own commands.
 */
using System.Windows;
using EvmeFen.Migration.ViewModel;
using EvmeFen.Migration.Model;
using Intuit.Dalvevik.Quicken.Interface;
using EvmeFen.Migration.Views;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using System.Windows.Interop;
using Garmevo.Capabilities.Helper;
using System;
using EvmeFen.Migration.Resources;

namespace EvmeFen.Migration.Helpers
{
    public class MigrationQuickenHelper
    {
        /// <summary>
        /// Created once during static initialization. The private constructor makes Instance the
        /// only way to reach it.
        /// </summary>
        private static readonly MigrationQuickenHelper migrationQuickenHelper = new MigrationQuickenHelper();

        #region Private methods

        /// <summary>
        /// Private Constructor
        /// </summary>
        private MigrationQuickenHelper()
        {
        }

        #endregion

        #region public methods

        /// <summary>
        /// Public singleton instance
        /// </summary>
        public static MigrationQuickenHelper Instance
        {
            get
            {
                return migrationQuickenHelper;
            }
        }

        /// <summary>
        /// Set by ShowMigrationProgressDialog and read by DocMigrationUpdateProgressPageVm to close
        /// the window. It is null until the first progress dialog is shown.
        /// </summary>
        public Window UploadProgressWindow
        {
            get; set;
        }

        /// <summary>
        /// on Show Migration Dialog
        /// </summary>
        public void ShowMigrationDialog()
        {
            DocMigrationDialog objdocMigrationDialog = new DocMigrationDialog();
            ModalDialogHelper.SetParent(objdocMigrationDialog);

            IQWAppManager qwApplicationManager = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
            // EnsureHandle creates the native handle before ShowDialog runs, so the app manager
            // receives a valid handle while the window is still hidden.
            qwApplicationManager.SetManagedChildWindow(new WindowInteropHelper(objdocMigrationDialog).EnsureHandle());
            qwApplicationManager.DimWindow(false);
            // ShowDialog blocks until the dialog closes, so the second DimWindow call and the
            // handle reset run only after the user dismisses it.
            objdocMigrationDialog.ShowDialog();
            qwApplicationManager.DimWindow(true);
            qwApplicationManager.SetManagedChildWindow(IntPtr.Zero);
        }

        /// <summary>
        /// On Show Migration progress Dialog
        /// </summary>
        /// <param name="parent">parent view model</param>
        public void ShowMigrationProgressDialog(ViewModelBase parent, uint iNoOfDocToUpload, int selectedAccIndex, int selectedPeriodIndex)
        {
            UploadProgressWindow = new DocMigrationProgressDialog(parent, iNoOfDocToUpload, selectedAccIndex, selectedPeriodIndex);

            ModalDialogHelper.SetParent(UploadProgressWindow);

            IQWAppManager qwApplicationManager = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");

            qwApplicationManager.SetManagedChildWindow(new WindowInteropHelper(UploadProgressWindow).EnsureHandle());
            qwApplicationManager.DimWindow(false);
            // Blocks until the stop or close command of the progress view model closes this
            // window; OnUploadButtonClick in DocMigrationDialogVm resumes after that.
            UploadProgressWindow.ShowDialog();
            qwApplicationManager.DimWindow(true);
        }
        #endregion
    }
}
