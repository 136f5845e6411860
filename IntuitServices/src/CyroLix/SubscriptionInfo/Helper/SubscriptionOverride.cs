/*
 * Decides whether an Override.ini file in the application folder may stand in for the server
 * entitlement, and reads the SKU name from it.
 */
using Garmevo.Interface.IniReader;
using System;
using System.IO;
using System.Reflection;

namespace CyroLix.SubscriptionInfo.Helper
{
    public class SubscriptionOverride
    { 
        public static bool CanOverride()
        {
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            // Override is refused when both the minor and build numbers are non-zero; with either
            // of them zero, the file's presence decides.
            if ((version.Minor != 0) && (version.Build != 0))
            {
                return false;
            }
            string filePath = AppDomain.CurrentDomain.BaseDirectory + "\\Override.ini";
            if (File.Exists(filePath))
            {
               return true;
            }
            return false;
        }
        public static string GetSkuName()
        {
            string filePath = AppDomain.CurrentDomain.BaseDirectory + "\\Override.ini";
            IniParser parser = new IniParser(filePath);
            // Falls back to the given default SKU when the key is absent.
            string skuName = parser.Read("SkuName", "Subscription", "US_GARMEVO_HABRPM");
            return skuName;
        }
    }
}
