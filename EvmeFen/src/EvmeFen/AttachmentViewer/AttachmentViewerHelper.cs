/*
 * Opens the attachment viewer dialog for a qid and account handle, remembering the last viewer so
 * refresh-only calls reload its attachments instead.
 */
using System.Windows;
using System.Windows.Threading;
using EvmeFen.AttachmentViewer.Views;
using EvmeFen.Common.Utility;
using Garmevo.Interface;

namespace EvmeFen.AttachmentViewer
{
    public class AttachmentViewerHelper
    {
        #region Singleton-Stuff

        public static AttachmentViewerHelper Instance { get; } = new AttachmentViewerHelper();
        private AttachmentViewerHelper() {}

        #endregion

        /// <summary>
        /// Replaced on each non-refresh call; nothing here clears it after the dialog closes.
        /// </summary>
        private static Views.AttachmentViewer m_AttachmentViewer = null;

        public static  void ShowAttachmentViewerDialog(ulong qid, ushort hAcct, bool bRefreshOnly)
        {
           // Refresh-only ignores qid and hAcct, and does nothing if no viewer was opened yet.
           if(bRefreshOnly)
            {
                if(m_AttachmentViewer != null)
                    m_AttachmentViewer.refreshAttachments();
            }
            else
            {
                m_AttachmentViewer = new Views.AttachmentViewer(qid, hAcct);
                UtilityClass.ShowDialog(m_AttachmentViewer);
            }
        }
    }
}
