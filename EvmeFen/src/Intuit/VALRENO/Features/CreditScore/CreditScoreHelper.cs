/*
 * Shows the credit score information window as a modal dialog over the application, reached
 * through one shared helper instance. Before the blocking ShowDialog, the window is parented and
 * registered with the app manager as its managed child, and DimWindow(false) is called. Once the
 * window closes, the DimWindow call and the child registration are undone in reverse order.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using EvmeFen.CreditScore.Views;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Capabilities.Helper;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;

namespace EvmeFen.CreditScore
{
    public class CreditScoreHelper
    {
        private static readonly CreditScoreHelper creditScoreHelper = new CreditScoreHelper();

        public CreditScoreHelper()
        {
        }

        public static CreditScoreHelper Instance
        {
            get { return creditScoreHelper; }
        }

        public bool LaunchCreditScoreInformationDialog()
        {
            var creditInformationDialog = new CreditScoreReportInformation();
            ModalDialogHelper.SetParent(creditInformationDialog);
            IQWAppManager agent = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
            agent.SetManagedChildWindow(new WindowInteropHelper(creditInformationDialog).EnsureHandle());
            agent.DimWindow(false);
            var result = creditInformationDialog.ShowDialog();
            agent.DimWindow(true);
            agent.SetManagedChildWindow(IntPtr.Zero);
            // Both a null and a false dialog result map to false.
            return result != null && result.Value;
        }
    }
}
