/*
 * Internal enum naming the HTTP verbs Get, Post, Put and Delete.
 */
namespace CyroLix.SubscriptionInfo
{
    internal enum HttpsMethod
    {
        Get,
        Post,
        Put,
        Delete
    }
}
