// Stands in for the chat feature library, whose screens and code are not in the repository.
// Only the members Module1 calls: without the feature, chat is off and never live.
namespace EvmeFen.Chat
{
	internal static class ChatHelper
	{
		public static bool IsChatFeatureOn()
		{
			return false;
		}

		public static bool IsChatLiveNow()
		{
			return false;
		}
	}
}
