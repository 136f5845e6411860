// Stands in for the native host's single-instance start helper, whose code is not in the
// repository (the WPF shell's own single-instance check is 011's SingleInstance<TApplication>,
// which this library cannot reach). Only the members Module1 calls: no check is made here, so the
// host goes on as the first instance and there is nothing to clean up.
namespace Quicken.Map.Helpers
{
	internal class SingleInstance
	{
		private static readonly SingleInstance instance = new SingleInstance();

		public static SingleInstance Instance
		{
			get { return instance; }
		}

		public bool InitializeQuicken()
		{
			return true;
		}

		public void Cleanup()
		{
		}
	}
}
