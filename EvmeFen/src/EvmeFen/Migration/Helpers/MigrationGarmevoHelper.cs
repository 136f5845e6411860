/*
 * Opens the two migration dialogs modally over the host application through one shared instance.
 * Each method creates the window and parents it, hands its native handle to the app manager taken
 * from the IoC container, and undims before showing. It dims again once ShowDialog returns. The
 * progress window is kept in UploadProgressWindow while it is open.
 */
using System.Windows;
using System.Windows.Interop;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Capabilities.Helper;
using EvmeFen.Migration.Views;
using Garmevo.Interface;
using Garmevo.Interface.App;

namespace EvmeFen.Migration.Helpers
{
    public class MigrationGarmevoHelper
    {
        /// <summary>
        /// Created eagerly; with the private constructor, this is the only instance.
        /// </summary>
        private static readonly MigrationGarmevoHelper migrationGarmevoHelper = new MigrationGarmevoHelper();

        private MigrationGarmevoHelper()
        {
        }
              
        public static MigrationGarmevoHelper Instance
        {
            get
            {
                return migrationGarmevoHelper;
            }
        }

        public Window UploadProgressWindow { get; set; }
       
        public void ShowMigrationDialog()
        {
            DocMigrationDialog docMigrationDialog = new DocMigrationDialog();
            ModalDialogHelper.SetParent(docMigrationDialog, true);
            IQWAppManager qwAppManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            // EnsureHandle creates the native handle before the window is shown, so the manager
            // can take it while the dialog is still hidden.
            qwAppManager.SetManagedChildWindow(new WindowInteropHelper(docMigrationDialog).EnsureHandle());
            qwAppManager.DimWindow(false);
            // Blocks until the dialog closes; dimming again and clearing the managed child run
            // only afterwards.
            docMigrationDialog.ShowDialog();      
            qwAppManager.DimWindow(true);
            qwAppManager.SetManagedChildWindow(System.IntPtr.Zero);
        }


        public void ShowMigrationProgressDialog(ViewModelBase parent, uint iNoOfDocToUpload, int selectedAccIndex, int selectedPeriodIndex)
        {
            UploadProgressWindow = new DocMigrationProgressDialog(parent, iNoOfDocToUpload, selectedAccIndex, selectedPeriodIndex);
            ModalDialogHelper.SetParent(UploadProgressWindow, true);
            IQWAppManager qwAppManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            qwAppManager.SetManagedChildWindow(new WindowInteropHelper(UploadProgressWindow).EnsureHandle());
            qwAppManager.DimWindow(false);
            UploadProgressWindow.ShowDialog();
            qwAppManager.DimWindow(true);
        }
    }
}
