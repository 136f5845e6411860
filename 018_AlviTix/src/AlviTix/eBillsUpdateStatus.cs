namespace AlviTix
{
	/// <summary>
	/// The outcome of a biller update that Module1.UpdateBillers hands back to the native host.
	/// No caller names a value; the bill pay feature that set them is not in the repository.
	/// </summary>
	internal enum eBillsUpdateStatus
	{
	}
}
