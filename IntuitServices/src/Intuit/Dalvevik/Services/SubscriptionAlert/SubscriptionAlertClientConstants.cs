/*
 * Holds the HTTP verbs Get, Post, Put and Delete as a nested enum.
 */
namespace Intuit.Dalvevik.Services.SubscriptionAlert
{
    public class SubscriptionAlertClientConstants
    {
        public enum HttpsMethod
        {
            Get,
            Post,
            Put,
            Delete
        }
    }
}
