// Stands in for the bridge's bill pay outcome, whose values are not in the repository: the outcome of
// a biller update that Module1.UpdateBillers hands back to the native host. No caller names a value;
// the bill pay stand-in (021's Garmevo.BillPay.Helper.BillPayHelper) updates no biller and answers 0.
namespace AlviTix
{
	internal enum eBillsUpdateStatus
	{
	}
}
