/*
 * Shows the sync log viewer as a modal dialog owned by the main application window. A single
 * shared instance does the work: it creates the window for the given log file, registers its
 * native handle with the app manager and calls DimWindow(false) before showing it. When the
 * blocking ShowDialog returns, it reverses both steps.
 */
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Capabilities.Helper;
using EvmeFen.SyncLogViewer.View;
using Garmevo.Interface;
using System.Windows.Interop;

namespace EvmeFen.SyncLogViewer
{

    public class SyncLogViewerHelper
    {
        /// <summary>
        /// Prevents a default instance of the <see cref="SyncLogViewerHelper"/> class from being created.
        /// </summary>
        private SyncLogViewerHelper() 
        {

        }

        /// <summary>
        /// The instance
        /// </summary>
        private static readonly SyncLogViewerHelper syncLogViewerHelper = new SyncLogViewerHelper();

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static SyncLogViewerHelper Instance
        {
            get { return syncLogViewerHelper; }
        }

        public void ShowSyncLogViewerDialog(string syncLogFile) {

            SyncLogViewerWindow syncLogView = new SyncLogViewerWindow(syncLogFile);
            ModalDialogHelper.SetParent(syncLogView, true);

            // The app manager is resolved on every call, by its registered name.
            IQWAppManager qwAppManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            // EnsureHandle creates the native window before it is shown, so a real handle exists
            // to register.
            qwAppManager.SetManagedChildWindow(new WindowInteropHelper(syncLogView).EnsureHandle());
            qwAppManager.DimWindow(false);

            // ShowDialog blocks until the user closes the viewer; only then do the two calls below
            // run.
            syncLogView.ShowDialog();

            qwAppManager.DimWindow(true);
            // Clearing the registration with IntPtr.Zero undoes the SetManagedChildWindow call
            // above.
            qwAppManager.SetManagedChildWindow(System.IntPtr.Zero);

        }
    }
}
