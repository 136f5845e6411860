using System;
using Microsoft.Web.WebView2.Core;

namespace CyroLix.CheckWebView2Install
{
    /// <summary>
    /// Tells whether the WebView2 runtime is installed on this machine.
    /// </summary>
    public static class Helper
    {
        private static bool? installed;

        /// <summary>
        /// The runtime counts as installed when it reports a browser version. The answer is kept;
        /// <paramref name="recheck"/> asks the runtime again (a screen that lets the user retry after
        /// installing it passes true).
        /// </summary>
        public static bool IsInstalled(bool recheck = false)
        {
            if (recheck || !installed.HasValue)
            {
                string version = null;
                try
                {
                    version = CoreWebView2Environment.GetAvailableBrowserVersionString();
                }
                catch (Exception)
                {
                    // No runtime (or its loader) on this machine.
                }
                installed = !string.IsNullOrEmpty(version);
            }
            return installed.Value;
        }
    }
}
