using System;
using System.Windows.Interop;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Capabilities.Helper;
using UseCases.MigrateToNewBillPay.Views;
using Garmevo.Interface;

namespace EvmeFen.MigrateToNewBillPayHelper
{
    /// <summary>
    /// This class houses the methods to help launch and run the Migrate To New Bill Pay Interstitial Dialog.
    /// </summary>
    public class MigrateToNewBillPayHelper
    {
        /// <summary>
        /// Singleton instance of <see cref="MigrateToNewBillPayHelper"/>
        /// </summary>
        private static readonly MigrateToNewBillPayHelper MigrateToNewBillPayInstance = new MigrateToNewBillPayHelper();

        /// <summary>
        /// Private constructor to remove visual studio warnings.
        /// </summary>
        private MigrateToNewBillPayHelper()
        {

        }

        /// <summary>
        /// A static property to return the singleton instance of <see cref="MigrateToNewBillPayHelper" /> class.
        /// </summary>
        public static MigrateToNewBillPayHelper Instance { get => MigrateToNewBillPayInstance; }

        /// <summary>
        /// Method which creates the instance of and displays the Migrate To New Bill Pay window.
        /// </summary>
        public static void ShowMigrateToNewBillPayDialog()
        {
            // The window is built and parented before its handle is taken, so the app manager
            // receives the handle of the modal dialog itself.
            MigrateToNewBillPayWindow migrateToNewBillPayWindow = new MigrateToNewBillPayWindow(null);
            ModalDialogHelper.SetParent(migrateToNewBillPayWindow, true);

            // The app manager is told about the child window and the main window is dimmed only
            // for as long as the dialog is open.
            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            appManager.SetManagedChildWindow(new WindowInteropHelper(migrateToNewBillPayWindow).EnsureHandle());
            appManager.DimWindow(false);

            // ShowDialog blocks until the user closes the window, so the restore steps below run
            // only afterwards.
            migrateToNewBillPayWindow.ShowDialog();

            // Undo the setup in reverse order: restore the main window first, then clear the
            // managed child handle with IntPtr.Zero.
            appManager.DimWindow(true);
            appManager.SetManagedChildWindow(IntPtr.Zero);
        }
    }
}
