using EvmeFen.SyncLogViewer.View;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Capabilities.Helper;
using Intuit.Dalvevik.Quicken.Interface;
using System;
using System.Windows;
using System.Windows.Interop;

namespace EvmeFen.SyncLogViewer
{
    /// <summary>
    /// This class is used to handle any sync log viewer dialog related requests
    /// </summary>
    public class SyncLogViewerHelper
    {
        /// <summary>
        /// Instance of the Dialog Hlepers
        /// </summary>
        private static readonly SyncLogViewerHelper syncLogViewerHelper = new SyncLogViewerHelper();
        /// <summary>
        /// Constructor for the DialogHelper, Always remeber its a singleton
        /// </summary>
        private SyncLogViewerHelper()
        {

        }
        /// <summary>
        /// Property to access the SyncLogViewer helper
        /// </summary>
        public static SyncLogViewerHelper Instance
        {
            get
            {
                return SyncLogViewerHelper.syncLogViewerHelper;
            }
        }

        /// <summary>
        /// Function to show SyncLogViewer dialog.
        /// </summary>
        public void ShowSyncLogViewerDialog(string syncLogFile)
        {
            SyncLogViewerWindow syncLogViewerWindow = new SyncLogViewerWindow(syncLogFile);
            // The parent is set before the handle is taken; the managed child handle is cleared
            // after the dialog closes, so the host stops tracking a window that is gone.
            ModalDialogHelper.SetParent(syncLogViewerWindow);
            IQWAppManager qwAppManagerCap = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
            qwAppManagerCap.SetManagedChildWindow(new WindowInteropHelper(syncLogViewerWindow).EnsureHandle());
            qwAppManagerCap.DimWindow(false);
            syncLogViewerWindow.ShowDialog();
            qwAppManagerCap.DimWindow(true);
            qwAppManagerCap.SetManagedChildWindow(IntPtr.Zero);
        }
    }
}
