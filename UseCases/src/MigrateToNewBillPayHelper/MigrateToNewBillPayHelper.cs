/*
 * Singleton that shows the migration dialog modally, owned by the application's main window.
 * Around the blocking ShowDialog call it registers the dialog's native handle with the app manager
 * as the managed child window and toggles dimming. Registration and dimming happen before showing,
 * and the reverse steps run only after the dialog closes.
 */
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using UseCases.MigrateToNewBillPay.ViewModels;
using UseCases.MigrateToNewBillPay.Views;
using System.Windows;
using System.Windows.Interop;

namespace UseCases.MigrateToNewBillPayHelper
{   
    public class MigrateToNewBillPayHelper
    {
        //singleton instance
        private static readonly MigrateToNewBillPayHelper MigrateToNewBillPayInstance = new MigrateToNewBillPayHelper();

        private MigrateToNewBillPayHelper()
        {
        }

        /// <summary>
        /// Instance of singleton class
        /// </summary>
        public static MigrateToNewBillPayHelper Instance
        {
            get
            {
                return MigrateToNewBillPayInstance;
            }
        }

        /// <summary>
        /// This method will open the migrate to new bill pay dialog
        /// </summary>
        public void ShowMigrateToNewBillPayDialog(ViewModelBase mainViewModel)
        {
            MigrateToNewBillPayWindow migrateToNewBillPay = new MigrateToNewBillPayWindow(mainViewModel)
            {
                Owner = Application.Current.MainWindow                
            };

            IQWAppManager qwAppManagerInstance = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");

            // EnsureHandle creates the native window handle before the window is shown, so it can
            // be registered before ShowDialog.
            qwAppManagerInstance.SetManagedChildWindow(new WindowInteropHelper(migrateToNewBillPay).EnsureHandle());
            qwAppManagerInstance.DimWindow(false);
            // Blocks until the dialog closes, so the two calls below run only after the user
            // dismisses it.
            migrateToNewBillPay.ShowDialog();
            qwAppManagerInstance.DimWindow(true);
            // Clearing the registration with IntPtr.Zero leaves the app manager without the closed
            // window's handle.
            qwAppManagerInstance.SetManagedChildWindow(System.IntPtr.Zero);

       }
    }
}
