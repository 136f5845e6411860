/*
 * Declares a nested enum naming four HTTP request methods.
 */
namespace UseCases.SubscriptionAlert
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
