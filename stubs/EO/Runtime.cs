// Stands in for the EO.WebBrowser library: its process-wide Runtime settings.
using System.Collections.Generic;

namespace EO.WebBrowser
{
    /// <summary>
    /// Holds what the program sets before any browser is made: the licence keys it adds (kept as
    /// given; none is made or checked here), the cache folder and the extra engine switches.
    /// </summary>
    public static class Runtime
    {
        private static readonly List<string> licenseKeys = new List<string>();

        public static IList<string> LicenseKeys
        {
            get { return licenseKeys.AsReadOnly(); }
        }

        public static string CachePath { get; set; }

        public static string ExtraCommandLineArgs { get; set; }

        public static void AddLicense(string licenseKey)
        {
            licenseKeys.Add(licenseKey);
        }
    }
}
