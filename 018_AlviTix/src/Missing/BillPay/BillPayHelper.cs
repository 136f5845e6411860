// Stands in for the bill pay feature library, whose screens and code are not in the repository.
// Only the members Module1's bill pay bridge functions call are here. Without the feature, no bill
// pay screen is shown, every action does nothing and every query answers false (off, not set up).
using System;

namespace Quicken.BillPay.Helper
{
	internal class BillPayHelper
	{
		private static readonly BillPayHelper instance = new BillPayHelper();

		public static BillPayHelper Instance
		{
			get { return instance; }
		}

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
		/// No biller is updated; the host gets the enum's default value.
		/// </summary>
		public AlviTix.eBillsUpdateStatus UpdateBillers()
		{
			return default(AlviTix.eBillsUpdateStatus);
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

		public void RefreshAlertOnBillDashboard(Quicken.BillPay.ViewModel.RefreshAlert alert)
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
}
