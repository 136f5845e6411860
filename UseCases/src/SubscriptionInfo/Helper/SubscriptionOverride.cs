using Intuit.Dalvevik.Quicken.Interface.IniReader;
using System;
using System.IO;
using System.Reflection;

namespace UseCases.SubscriptionInfo.Helper
{
    class SubscriptionOverride
    {
        /// <summary>
        /// Overrides are allowed only for builds whose minor or build version is zero and only when
        /// Override.ini sits beside the executable.
        /// </summary>
        public static bool CanOverride()
        {
            // Overrides are not valid when both the minor version and the build version are non-zero.
            Version ver = Assembly.GetExecutingAssembly().GetName().Version;
            if ((ver.Minor != 0 && ver.Build != 0))
                return false;
            // Turn off the override (the default in any case) if Override.ini doesn't exist.
            string exepath = AppDomain.CurrentDomain.BaseDirectory;
            string overrideFile = exepath + "\\Override.ini";
            if (File.Exists(overrideFile))
                return true;
            return false;
        }

        public static string GetSkuName()
        {
            string exepath = AppDomain.CurrentDomain.BaseDirectory;
            string overrideFile = exepath + "\\Override.ini";
            IniParser parser = new IniParser(overrideFile);
            // Falls back to US_QUICKEN_HABRPM when the file has no SkuName in the Subscription
            // section.
            string skuName = parser.Read("SkuName", "Subscription", "US_QUICKEN_HABRPM");
            return skuName;
        }
    }
}
