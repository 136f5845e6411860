/*
 * Holds fixed string values for a Windows platform name and three release codes, kept as public
 * static fields that are not read-only.
 */
namespace UseCases
{
    namespace SubscriptionInfo
    {
        public class StringConstants
        {
            public static string Windows = "WINDOWS";
            public static string ReleaseQA = "QA";
            public static string ReleaseBeta = "B";
            public static string ReleaseMR = "R";
        }
    }
}
