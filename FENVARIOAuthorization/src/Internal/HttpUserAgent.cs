using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using FENVARIO.Authorization.Internal.Tracing;

namespace FENVARIO.Authorization.Internal
{
    /// <summary>
    /// The User-Agent sent with every request: this library's name and version, the operating
    /// system and the program that uses the library, e.g.
    /// "FENVARIO.Authorization/1.0.0.0 (Microsoft Windows 10 Pro; 10.0.19045) qw/27.1.0.0".
    /// Built once per process.
    /// </summary>
    internal sealed class HttpUserAgent
    {
        private static readonly HttpUserAgent sInstance = new HttpUserAgent();

        private HttpUserAgent()
        {
            AssemblyName library = typeof(HttpUserAgent).Assembly.GetName();
            Text = String.Format(CultureInfo.InvariantCulture, "{0}/{1} ({2}; {3}) {4}",
                library.Name, library.Version, GetOperatingSystemName(), Environment.OSVersion.Version, GetProgramText());
        }

        public static HttpUserAgent Instance
        {
            get { return sInstance; }
        }

        public string Text { get; private set; }

        /// <summary>
        /// The operating system's caption from WMI; where WMI does not answer, the platform name.
        /// </summary>
        private static string GetOperatingSystemName()
        {
            try
            {
                const string OperatingSystemClass = "Win32_OperatingSystem";
                if (WmiUtilities.DoesWmiClassExist(OperatingSystemClass))
                {
                    string caption = WmiUtilities.QueryWmiText(OperatingSystemClass, "Caption");
                    if (!String.IsNullOrWhiteSpace(caption))
                        return caption.Trim();
                }
            }
            catch (Exception e)
            {
                CustomTraceSource.Instance.Warning(e);
            }
            return Environment.OSVersion.Platform.ToString();
        }

        private static string GetProgramText()
        {
            try
            {
                var process = Process.GetCurrentProcess();
                return process.ProcessName + "/" + process.MainModule.FileVersionInfo.FileVersion;
            }
            catch (Exception e)
            {
                CustomTraceSource.Instance.Warning(e);
                return "unknown";
            }
        }
    }
}
