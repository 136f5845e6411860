using System;
using System.Reflection;

namespace Intuit.VALRENO.Features.Mixpanel
{
    internal class Constants
    {
        /// <summary>
        /// These are MixPanel tokens. MinorVersion of Assembly is set to 0 in Debug build.
        /// If in debug build, then set token to 3.x dev
        /// If in release build, then set token to 3.x production
        /// </summary>
        public static string MixPanelTokenValue
        {
            get
            {
                string releaseToken = "<mixpanel-release-token>";
                string developToken = "<mixpanel-develop-token>";
                return Assembly.GetExecutingAssembly().GetName().Version.Minor == 0 ? developToken : releaseToken;
            }
        }
    }
}
