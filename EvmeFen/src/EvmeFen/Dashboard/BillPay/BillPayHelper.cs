// Stands in for the bill-pay feature library's helper and page view model (Garmevo.BillPay.Helper,
// Garmevo.BillPay.ViewModel), which are not in the repository: only the members the dashboard's reminders tile
// and 018's bill pay bridge functions call. Without the feature, no bill pay screen is shown, every action the
// bridge asks for does nothing and every query answers false (off, not set up).
using System;
using System.Collections.ObjectModel;
using Garmevo.BillPay.Models;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Capabilities.App;

namespace Garmevo.BillPay.Helper
{
    /// <summary>
    /// The bill-pay lists shared by the screens that show bills.
    /// </summary>
    public class BillPayHelper
    {
        public static BillPayHelper Instance { get; } = new BillPayHelper();

        private BillPayHelper()
        {
            Reminders = new ObservableCollection<Reminders>();
            Billers = new ObservableCollection<BillerDetails>();
            BillPayLists = new BillPayLists();
        }

        public ObservableCollection<Reminders> Reminders { get; }

        public ObservableCollection<BillerDetails> Billers { get; }

        public BillPayLists BillPayLists { get; }

        public bool IsWebDirectActive
        {
            get { return false; }
        }

        public bool IsWpfTypeInitializationHealthy()
        {
            return false;
        }

        public void ResetVariables()
        {
        }

        public void LaunchGetStartedPage()
        {
        }

        public void LaunchIntroductionNewBillPayPage()
        {
        }

        public bool LaunchIntroductionNewRPSPage()
        {
            return false;
        }

        public void LaunchNewBillPaySlideShow()
        {
        }

        public void LaunchBVASetupFlow(int bid)
        {
        }

        public void RefreshBillHistoryEvent()
        {
        }

        public void LaunchAddBillerDialog(uint billerQid, int actionType)
        {
        }

        public void PrepareForUpdateBillers()
        {
        }

        /// <summary>
        /// No biller is updated: 0, the default outcome the bridge hands back to the host.
        /// </summary>
        public int UpdateBillers()
        {
            return 0;
        }

        public void RefreshBillDashBoard()
        {
        }

        public void RefreshBillDashBoardUIElements()
        {
        }

        public bool IsAuthSessionValid()
        {
            return false;
        }

        public bool SetApplicationInstance(IntPtr mainWindow)
        {
            return false;
        }

        public void LaunchAddOnlineBillerDialog()
        {
        }

        public void LaunchCopyBBPPayeeInfoDialog()
        {
        }

        public void LaunchQBMReliablePaymentMsg()
        {
        }

        public void UpdateReminderQID(uint existingQid, uint newQid, bool unlinkBiller)
        {
        }

        public bool DeleteBillerPresentmentAccount(uint billerQid)
        {
            return false;
        }

        public bool DeleteBillerPresentmentAccountByAccountId(ulong billerAccountId)
        {
            return false;
        }

        public void ReleaseOAuth()
        {
        }

        public bool SetQuickPayPaymentTxtAlert(bool enable)
        {
            return false;
        }

        public void ShowFundingAcctPmtLimitPopup()
        {
        }

        public void RefreshAlertOnBillDashboard(Garmevo.BillPay.ViewModel.RefreshAlert alert)
        {
        }

        public bool IsBillerLogoAvailable(uint reminderQid)
        {
            return false;
        }

        public void LaunchRPPSUpSellScreen(uint reminderQid)
        {
        }

        public bool IsKYCSuccess(bool forceCheck)
        {
            return false;
        }

        public bool IsBVABiller(uint reminderQid)
        {
            return false;
        }

        public void ShowNakedQuickPayeeIntro()
        {
        }

        public void ShowCheckPayPayeeIntro()
        {
        }

        public bool ShowKYCPendingDialogIfStateInPending()
        {
            return false;
        }
    }

    public class BillPayLists
    {
        public BillPayDataCollections BillPayDataCollections { get; } = new BillPayDataCollections();
    }

    public class BillPayDataCollections
    {
        public ulong DatasetId { get; set; }
    }
}

namespace Garmevo.BillPay.ViewModel
{
    /// <summary>
    /// The alert kind the bridge's RefreshAlertOnBillDashboard passes (the only value it names).
    /// </summary>
    public enum RefreshAlert
    {
        SyncError
    }

    public class BillPayPagesBaseVm
    {
        /// <summary>
        /// Asks the host to refresh the online billers.
        /// </summary>
        public static void OnRefreshBillers()
        {
            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager")?.RefreshBillers();
        }

        /// <summary>
        /// Earliest due date first; same day by name.
        /// </summary>
        public static int SortForDueDateView(ReminderDisplay first, ReminderDisplay second)
        {
            int result = first.DueDate.CompareTo(second.DueDate);
            return result != 0 ? result : string.Compare(first.Name, second.Name, StringComparison.CurrentCulture);
        }
    }
}
