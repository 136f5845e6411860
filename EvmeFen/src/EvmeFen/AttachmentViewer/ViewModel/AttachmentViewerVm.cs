/*
 * Forwards attachment actions for one record, identified by the qid and account handle given to
 * the constructor, to an app manager resolved from the IoC container. Each Do method sends a
 * Commands code, a string passed by ref, and those two ids to HandleCommand, then stores the
 * integer result. GetAttachments is the only call that also drives the view: it switches the three
 * bound visibility properties between the attachment grid and the zero-state panel. The help
 * command opens a help topic, and the split-button command only raises MainSplitButtonClicked so
 * the view can react.
 */
using System;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Interface;
using Garmevo.Interface.App;
using System.Windows;

namespace EvmeFen.AttachmentViewer.ViewModel
{
    /// <summary>
    /// View model for the attachment window; its visibility properties raise change notifications
    /// so bindings follow GetAttachments.
    /// </summary>
    internal class AttachmentViewerVm : ViewModelBase
    {
        public DelegateCommand HelpCommand { get; set; }
        public DelegateCommand AddSplitButtonMainCommand { get; set; }
        /// <summary>
        /// Raised with no arguments when the main part of the add split button is pressed; nothing
        /// happens when no handler is attached.
        /// </summary>
        public event MainSplitButtonClickEvent MainSplitButtonClicked;

        readonly Window parentWindow;

        /// <summary>
        /// Written by the add calls and by GetAttachments, which also returns it and uses it to
        /// pick the visible panel.
        /// </summary>
        int numAttachmentsAdded;
        /// <summary>
        /// Holds the result of the latest delete, export, view, upload, scanner or message command.
        /// </summary>
        int iRes;

        /// <summary>
        /// Both ids are fixed at construction and sent with every HandleCommand call, so one
        /// instance always acts on the same record.
        /// </summary>
        ulong tQid;
        ushort hAccount;

        Visibility zeroStateVisibility;
        public Visibility ZeroStateVisibility
        {
            get
            {
                return zeroStateVisibility;
            }
            set
            {
                zeroStateVisibility = value;
                RaisePropertyChanged(() => ZeroStateVisibility);
            }
        }

        Visibility gridVisibility;
        public Visibility GridVisibility
        {
            get
            {
                return gridVisibility;
            }
            set
            {
                gridVisibility = value;
                RaisePropertyChanged(() => GridVisibility);
            }
        }

        Visibility textBlockVisibility;
        public Visibility TextBlockVisibility
        {
            get
            {
                return textBlockVisibility;
            }
            set
            {
                textBlockVisibility = value;
                RaisePropertyChanged(() => TextBlockVisibility);
            }
        }

        /// <summary>
        /// The integer value of each member is the command code sent to HandleCommand, counting up
        /// from 0 (ADD_ATTACHMENT) to 9 (PROCESS_MESSAGE), so reordering or inserting members
        /// changes which command the host runs.
        /// </summary>
        enum Commands
        {
            ADD_ATTACHMENT = 0,
            ADD_FROM_CLIPBOARD,
            GET_ATTACHMENTS,
            DELETE_ATTACHMENT_CLOUD,
            DELETE_ATTACHMENT_BOTH,
            EXPORT_ATTACHMENT,
            VIEW_ATTACHMENT,
            UPLOAD_TO_CLOUD,
            ADD_FROM_SCANNER,
            PROCESS_MESSAGE
        };

        public AttachmentViewerVm(Window parentWindow, UInt64 qid, ushort hAcct)
        {
            this.parentWindow = parentWindow;
            this.tQid = qid;
            this.hAccount = hAcct;
            // Sets the backing fields directly, so no change notification is raised; the start
            // state matches the no-attachments branch of GetAttachments until that call reports a
            // positive count.
            zeroStateVisibility = System.Windows.Visibility.Visible;
            gridVisibility = System.Windows.Visibility.Collapsed;
            textBlockVisibility = System.Windows.Visibility.Hidden;
            
            HelpCommand = new DelegateCommand(OnHelpCommand);

            AddSplitButtonMainCommand = new Intuit.Dalvevik.Quicken.Interface.Commanding.DelegateCommand(OnAddSplitButtonMainCommand);
        }

        private const int IDH_FINANCES_HOWDOI_AttachImages = 44199;
        /// <summary>
        /// Passes the fixed help id to OpenHelp; if no app manager resolves, the null-conditional
        /// call does nothing.
        /// </summary>
        void OnHelpCommand()
        {

            var appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            appManager?.OpenHelp(IDH_FINANCES_HOWDOI_AttachImages);

        }

        void OnAddSplitButtonMainCommand()
        {
            MainSplitButtonClicked?.Invoke();
        }

        /// <summary>
        /// The file name is passed by value, so anything HandleCommand writes back through the ref
        /// argument is discarded here.
        /// </summary>
        public void DoAddAttachment(string fileName)
        {
            this.numAttachmentsAdded = (int)IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager")?.HandleCommand((int)Commands.ADD_ATTACHMENT, ref fileName, this.tQid, this.hAccount);
        }

        public void DoAddFromClipboard(string fileName)
        {
            this.numAttachmentsAdded = (int)IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager")?.HandleCommand((int)Commands.ADD_FROM_CLIPBOARD, ref fileName, this.tQid, this.hAccount);
        }

        /// <summary>
        /// Only this method hands the ref string back to its caller, so any value HandleCommand
        /// writes into it reaches the view.
        /// </summary>
        public int GetAttachments(ref string fileName)
        {
            this.numAttachmentsAdded = (int)IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager")?.HandleCommand((int)Commands.GET_ATTACHMENTS, ref fileName, this.tQid, this.hAccount);
            // A result of, say, 3 shows the grid and text block and collapses the zero-state
            // panel; 0 or a negative result restores the starting layout.
            if (this.numAttachmentsAdded > 0)
            {
                this.ZeroStateVisibility = System.Windows.Visibility.Collapsed;
                this.GridVisibility = System.Windows.Visibility.Visible;
                this.TextBlockVisibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.ZeroStateVisibility = System.Windows.Visibility.Visible;
                this.GridVisibility = System.Windows.Visibility.Collapsed;
                this.TextBlockVisibility = System.Windows.Visibility.Hidden;
            }

            return this.numAttachmentsAdded;

           

        }

        public void DoDeleteAttachmentCloud(string fileName)
        {
            this.iRes = (int)IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager")?.HandleCommand((int)Commands.DELETE_ATTACHMENT_CLOUD, ref fileName, this.tQid, this.hAccount);

        }

        public void DoDeleteAttachmentBoth(string fileName)
        {
           
            this.iRes = (int)IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager")?.HandleCommand((int)Commands.DELETE_ATTACHMENT_BOTH, ref fileName, this.tQid, this.hAccount);
        }

        public void DoExportAttachment(string fileName)
        {
            this.iRes = (int)IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager")?.HandleCommand((int)Commands.EXPORT_ATTACHMENT, ref fileName, this.tQid, this.hAccount);
        }

        public void DoViewAttachment(string fileName)
        {
            this.iRes = (int)IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager")?.HandleCommand((int)Commands.VIEW_ATTACHMENT, ref fileName, this.tQid, this.hAccount);
            
        }

        public void DoUploadToCloud(string fileName)
        {
            this.iRes = (int)IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager")?.HandleCommand((int)Commands.UPLOAD_TO_CLOUD, ref fileName, this.tQid, this.hAccount);
        }

        /// <summary>
        /// The window handle travels through the string slot of HandleCommand as its decimal text.
        /// </summary>
        public void DoAddFromScanner(IntPtr hWnd)
        {
            string fileName = hWnd.ToString();
            this.iRes = (int)IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager")?.HandleCommand((int)Commands.ADD_FROM_SCANNER, ref fileName, this.tQid, this.hAccount);
        }

        public void DoProcessMessage(string fileName)
        {
            this.iRes = (int)IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager")?.HandleCommand((int)Commands.PROCESS_MESSAGE, ref fileName, this.tQid, this.hAccount);
        }

        /// <summary>
        /// Read-only access to the ids fixed at construction.
        /// </summary>
        public UInt64 GetQid()
        {
            return this.tQid;
        }

        public ushort GetHAccount()
        {
            return this.hAccount;
        }

    }
}
