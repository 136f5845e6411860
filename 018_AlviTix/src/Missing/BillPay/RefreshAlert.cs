// Stands in for the bill pay feature library, whose screens and code are not in the repository:
// the alert kind Module1.RefreshAlertOnBillDashboard passes (the only value it names).
namespace Quicken.BillPay.ViewModel
{
	internal enum RefreshAlert
	{
		SyncError
	}
}
