// Stands in for the AI summary feedback feature library, whose screens and code are not in the
// repository. Only the member Module1 calls: without the feature, no feedback window is shown.
namespace EvmeFen.AISummaryFeedback
{
	internal static class AISummaryFeedbackHelper
	{
		public static void ShowAISummaryFeedback()
		{
		}
	}
}
