// Stands in for the EO.WebBrowser library: its process-wide Runtime settings.

namespace EO.WebBrowser
{
    /// <summary>
    /// Holds what the program sets before any browser is made: the cache folder and the extra
    /// engine switches. The licence key it adds unlocks no engine here; none is made or checked.
    /// </summary>
    public static class Runtime
    {
        public static string CachePath { get; set; }

        public static string ExtraCommandLineArgs { get; set; }

        public static void AddLicense(string licenseKey)
        {
        }
    }
}
