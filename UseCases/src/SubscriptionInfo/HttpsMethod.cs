/*
 * Names four HTTP request verbs; by default Get is 0 and Delete is 3.
 */
namespace UseCases.SubscriptionInfo
{
    internal enum HttpsMethod
    {
        Get,
        Post,
        Put,
        Delete,
    }
}
