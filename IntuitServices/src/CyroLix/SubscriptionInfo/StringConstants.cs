/*
 * Holds fixed platform and release-channel code strings as public static fields.
 */
namespace CyroLix.SubscriptionInfo
{
    public class StringConstants
    {
        public StringConstants() { }
        public static string Windows = "WINDOWS";
        public static string ReleaseQA = "QA";
        public static string ReleaseBeta = "B";
        public static string ReleaseMR = "R";
    }
}
