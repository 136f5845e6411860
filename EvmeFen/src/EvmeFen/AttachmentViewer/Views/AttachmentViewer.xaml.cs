using System.Windows;
using EvmeFen.AttachmentViewer.ViewModel;

namespace EvmeFen.AttachmentViewer.Views
{
    /// <summary>
    /// The attachment window of one transaction, opened by AttachmentViewerHelper.ShowAttachmentViewerDialog.
    /// </summary>
    public partial class AttachmentViewer : Window
    {
        private readonly AttachmentViewerVm attachmentViewerVm;

        public AttachmentViewer(ulong qid, ushort hAcct)
        {
            InitializeComponent();
            attachmentViewerVm = new AttachmentViewerVm(this, qid, hAcct);
            DataContext = attachmentViewerVm;
            refreshAttachments();
        }

        /// <summary>
        /// Asks the app manager for the transaction's attachments again and shows what it returns.
        /// </summary>
        public void refreshAttachments()
        {
            string attachments = string.Empty;
            attachmentViewerVm.GetAttachments(ref attachments);
            AttachmentsText.Text = attachments;
        }
    }
}
