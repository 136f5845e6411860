/*
 * Keeps a cached copy of the NPS survey settings under the common application data folder and
 * loads it as an NpsConfig. GetNpsConfig refetches when the file is missing or when the last
 * successful fetch, kept in NpsManager's user data, is more than four days old. DownloadConfig
 * builds the URL from the auth service and Quicken.ini, trims the body to its braces and
 * overwrites the file. DeserializeConfig then parses the file with Json.NET and fetches once more
 * if parsing fails. Download errors are logged as warnings and swallowed, which leaves the
 * previous file in place.
 */
using System;
using System.IO;
using System.Net;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.IniReader;

namespace EvmeFen.QuickenNps.Model
{
    class NpsConfigHelper
    {
        private const string QuickenIniPath = @"\Quicken\Config\Quicken.ini";
        internal const string NpsJsconConfigFile = @"\Quicken\Inet\Common\Localweb\Nps\nps.ini";
        internal const string NpsJsconConfigFolder = @"\Quicken\Inet\Common\Localweb\Nps";
        private const string JsonStartTag = "{";
        private const string JsonEndTag = "}";
        /// <summary>
        /// Cached file path, set once by the static constructor and shared by every read, write and
        /// existence check.
        /// </summary>
        static readonly string jsonFilePath;

        /// <summary>
        /// Creates the folder up front because FileMode.Create in DownloadConfig creates the file
        /// but not any missing directories.
        /// </summary>
        static NpsConfigHelper()
        {
            var path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + NpsJsconConfigFolder;
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            jsonFilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + NpsJsconConfigFile;
        }

        /// <summary>
        /// Today is recorded as the last check date only after the file is written; any exception
        /// skips that step, so the next GetNpsConfig call fetches again.
        /// </summary>
        private static void DownloadConfig()
        {
            try
            {
                var url = "qw";
                var auth = IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth");
                if (auth != null)
                {
                    var patchVersion = auth.GetPatchVersion();
                    url = url + patchVersion + "/us/release/message/nps/nps.ini";
                }

                var iniFilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + QuickenIniPath;
                var iniParser = new IniParser(iniFilePath);
                // A blank StagePath entry read from Quicken.ini selects the production download
                // host, and any other value selects the stage host.
                if (string.IsNullOrWhiteSpace(iniParser.Read(@"StagePath", @"Patch", "")))
                {
                    url = "https://download.vendor.example/windows/" + url;
                }
                else
                {
                    url = "https://download-stage.vendor.example/windows/" + url;
                }

                //Get the sku name and qw version and check for the validity
                var skuName = auth.GetSkuName();
                var qwVersion = auth.GetQWVersion();
                var isSubscr = auth.IsSubscrMode();
                var releaseString = "release";
                // Element 1 equal to 0 with element 2 nonzero marks a beta build: e.g. {n,0,3} in
                // subscription mode turns /us/release/ into /us/beta/subscr/. Other subscription
                // builds get release/subscr, and every other build keeps release.
                if (qwVersion[1] == 0 && qwVersion[2] != 0)
                {
                    //Beta
                    if (isSubscr)
                        url = url.Replace(releaseString, "beta/subscr");
                    else
                        url = url.Replace(releaseString, "beta");
                }
                else if (isSubscr)
                {
                    //Release subscr
                    url = url.Replace(releaseString, "release/subscr");
                }

                var req = HttpWebRequest.Create(url);
                req.Credentials = CredentialCache.DefaultCredentials;

                var returnStream = req.GetResponse().GetResponseStream();
                if (returnStream == null)
                    return;
                string runtimeConfigInfo;
                using (var sr = new StreamReader(returnStream))
                {
                    runtimeConfigInfo = sr.ReadToEnd();
                }
                runtimeConfigInfo = StripHeaderAndFooter(runtimeConfigInfo);
                using (var fs = new FileStream(jsonFilePath, FileMode.Create))
                {
                    using (var sw = new StreamWriter(fs))
                    {
                        sw.Write(runtimeConfigInfo);
                    }
                }
                NpsManager.Instance.UserData.ConfigLastCheckedOn = DateTime.Today;
                NpsManager.Instance.SaveUserSettings();
            }
            catch (Exception ex)
            {
                var errorReport = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                //Adding error logging
                errorReport.LogData("Error while downloading NPS config: " + ex, logType.WARNING);
            }
        }

        /// <summary>
        /// Cuts everything before the first '{' and after the first '}' in what remains; e.g.
        /// "x{a:1}y" becomes "{a:1}". Text with neither brace comes back unchanged, and nothing is
        /// cut when the '}' is already the last character.
        /// </summary>
        private static string StripHeaderAndFooter(string runtimeConfigInfo)
        {
            var opIndex = runtimeConfigInfo.IndexOf(JsonStartTag, 0, StringComparison.Ordinal);

            if (opIndex != -1)
            {
                runtimeConfigInfo = runtimeConfigInfo.Remove(0, opIndex);
            }

            var clIndex = runtimeConfigInfo.IndexOf(JsonEndTag, 0, StringComparison.Ordinal);
            if (clIndex != -1 && clIndex + 1 != runtimeConfigInfo.Length)
            {
                runtimeConfigInfo = runtimeConfigInfo.Remove(clIndex + 1);
            }

            return runtimeConfigInfo;
        }

        /// <summary>
        /// Returns false only for Json.NET reader or serialization errors, which are logged;
        /// npsConfig is preset to defaults so a failed parse hands back defaults. Errors from
        /// reading the file itself are not caught here.
        /// </summary>
        private static bool DeserializeConfigInternal(out NpsConfig npsConfig)
        {
            bool isDeserialized = true;
            npsConfig = new NpsConfig();
            try
            {
                npsConfig = Newtonsoft.Json.JsonConvert.DeserializeObject<NpsConfig>(File.ReadAllText(jsonFilePath));
            }
            catch (Newtonsoft.Json.JsonReaderException ex)
            {
                isDeserialized = false;
                var errorReport = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                //Adding error logging
                errorReport.LogData("Error while deserializing NPS config: " + ex, logType.WARNING);
            }
            catch (Newtonsoft.Json.JsonSerializationException ex)
            {
                isDeserialized = false;
                var errorReport = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                //Adding error logging
                errorReport.LogData("Error while deserializing NPS config: " + ex, logType.WARNING);
            }

            return isDeserialized;
        }

        private static NpsConfig DeserializeConfig()
        {
            NpsConfig returnConfig;
            if (!File.Exists(jsonFilePath))
                return new NpsConfig();
            // One retry: a parse failure refetches and reparses once, and the second result is
            // returned either way, which means defaults if it fails again.
            if (!DeserializeConfigInternal(out returnConfig))
            {
                DownloadConfig();
                DeserializeConfigInternal(out returnConfig);
            }
            return returnConfig;
        }

        public static NpsConfig GetNpsConfig()
        {
            // TimeSpan.Days counts whole days, so after a check on day 1 a refetch happens from
            // day 6 (5 > 4), while a call on day 5 still reads the cache.
            if ((DateTime.Today - NpsManager.Instance.UserData.ConfigLastCheckedOn).Days > 4)
            {
                DownloadConfig();
                return DeserializeConfig();
            }
            if (!File.Exists(jsonFilePath))
            {
                DownloadConfig();
                return DeserializeConfig();
            }

            return DeserializeConfig(); ;
        }

    }
}
