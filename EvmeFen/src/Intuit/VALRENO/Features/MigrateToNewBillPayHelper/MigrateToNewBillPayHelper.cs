/*
 * Shows the migration window as a blocking modal dialog over the host application.
 * ShowMigrateToNewBillPayDialog parents the window, registers its native handle with the resolved
 * app manager as the managed child window and calls DimWindow(false). It then blocks in ShowDialog
 * until the window closes, after which it calls DimWindow(true) and clears the managed child with
 * IntPtr.Zero, so these calls must stay paired around ShowDialog. The class also exposes a
 * singleton Instance behind a private constructor.
 */
using Intuit.VALRENO.Features.MigrateToNewBillPay.Views;
using Garmevo.Capabilities.Helper;
using System;
using System.Windows;
using System.Windows.Interop;
using Intuit.Dalvevik.Quicken.Capabilities.App;
namespace Intuit.VALRENO.Features.MigrateToNewBillPayHelper
{
    public class MigrateToNewBillPayHelper
    {
        private static readonly MigrateToNewBillPayHelper MigrateToNewBillPayInstance = new MigrateToNewBillPayHelper();    
        /// <summary>
        /// Singleton
        /// </summary>
        private MigrateToNewBillPayHelper()
        {                  
        }

        public static MigrateToNewBillPayHelper Instance
        {
            get
            {
                return MigrateToNewBillPayInstance;
            }
        }
   
        /// <summary>
        /// Launches MigrateToNewBillPayDialog
        /// </summary>
        public static void ShowMigrateToNewBillPayDialog()
        {
            MigrateToNewBillPayWindow migrateToNewBillPayWindow = new MigrateToNewBillPayWindow();
            //Make the window modal
            ModalDialogHelper.SetParent(migrateToNewBillPayWindow);
            // Resolved by the same key the view model uses. EnsureHandle in the next step creates
            // the native handle before the window is shown, so the handle can be registered as the
            // managed child.
            IQWAppManager qwAppManagerInstance = Dalvevik.Quicken.Interface.IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
            //Make the window modal
            qwAppManagerInstance.SetManagedChildWindow(new WindowInteropHelper(migrateToNewBillPayWindow).EnsureHandle());
            qwAppManagerInstance.DimWindow(false);

            migrateToNewBillPayWindow.ShowDialog();
            qwAppManagerInstance.DimWindow(true);
            // Cleared only after ShowDialog returns, so the registration lasts exactly as long as
            // the dialog is open.
            qwAppManagerInstance.SetManagedChildWindow(IntPtr.Zero);

        }

    }
}
