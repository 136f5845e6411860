/*
 * Lists four HTTP verbs as an enum used only inside this assembly.
 */
namespace Intuit.Dalvevik.Services.SubscriptionInfo
{
	internal enum HttpsMethod
	{
		Get,
		Post,
		Put,
		Delete
	}
}
