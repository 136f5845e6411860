/*
 * Sends usage events to Mixpanel through one shared client, and keeps a file cache for events
 * raised before tracking is possible. InitCommonData must run first: it gathers identity, version,
 * screen, browser and subscription details into the super-property dictionary attached to each
 * message, then starts a background task that drains the cache. TrackEvent and SendInBatch send
 * directly when IsReadyForTracking holds, pushing the user profile once; otherwise they append
 * JSON lines to tracking.data under the application data folder. The cache writer and the drainer
 * both lock on the cache path string, so they do not touch the file at the same time.
 */
using Mixpanel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.Data;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Services.Authentication;
using Garmevo.Interface.IniReader;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Intuit.VALRENO.Features.Mixpanel
{
    public class MixpanelHelper
    {
        /// <summary>
        /// Singleton created in the static constructor and exposed through Instance.
        /// </summary>
        private static readonly MixpanelHelper mixpanelHelper;
        /// <summary>
        /// Null until InitCommonData builds it; IsReadyForTracking treats null or empty as not
        /// ready.
        /// </summary>
        private Dictionary<string, string> superProperties;
        /// <summary>
        /// Full path of the cache file, also used as the lock object shared by DumpToMixpanelCache
        /// and StartSendingCachedData.
        /// </summary>
        private static readonly string mixpanelDataDump;
        /// <summary>
        /// Serializes calls to the client's Track in SendData.
        /// </summary>
        private static readonly object trackSyncObject;
        private readonly MixpanelClient mixpanelClient;
        /// <summary>
        /// Set once PeopleSet succeeds, so the profile is pushed at most once per instance.
        /// </summary>
        private bool userProfileUpdated;

        private MixpanelHelper()
        {
            this.mixpanelClient = new MixpanelClient(Constants.MixPanelTokenValue);
        }

        static MixpanelHelper()
        {
            mixpanelHelper = new MixpanelHelper();
            trackSyncObject = new object();
            try
            {
                // Creates the Tracking folder before the file name is appended; a failure is
                // logged and the type still initializes.
                mixpanelDataDump = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Quicken\Data\UsageSummary\Tracking";
                Directory.CreateDirectory(mixpanelDataDump);
                mixpanelDataDump = mixpanelDataDump + @"\tracking.data";
            }
            catch (Exception ex)
            {
                Intuit.Dalvevik.Quicken.Interface.IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData(ex.Message, logType.ALL);
            }
        }

        public static MixpanelHelper Instance
        {
            get { return mixpanelHelper; }
        }

        public bool IsInternalBuild { get; set; }

        public string QuickenYear { get; set; }
        public string AppRelease { get; set; }
        public string ReleaseKey { get; set; }
        public string AppVersion { get; set; }
        public string QuickenTier { get; set; }
        public string SubscriberStatus { get; set; }
        public string TierCountry { get; set; }
        public string ProductKey { get; set; }
        public string Country { get; set; }
        public string UserId { get; set; }
        public string QcsId { get; set; }
        public string EncodedUserId { get; set; }
        public bool UserSignedUp { get; set; }
        public bool IsQuickenRegistered { get; set; }
        /// <summary>
        /// Seconds since the Unix epoch, fractions included, used as the profile time.
        /// </summary>
        public double TimeInSeconds
        {
            get
            {
                var systemTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                return (DateTime.UtcNow - systemTime).TotalSeconds;
            }
        }

        public bool InstrumentationOn { get; set; }

        public FileVersionInfo BrowserFileInfo { get; set; }

        /// <summary>
        /// Until this builds superProperties with a non-blank distinct_id, events only go to the
        /// cache. An exception is logged and leaves whatever state had been reached.
        /// </summary>
        public void InitCommonData()
        {
            try
            {
                var quickenAuth = IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth");
                if (quickenAuth != null)
                {
                    // The user name is lower-cased before it is hashed, so the id does not depend
                    // on the letter case of the name.
                    UserId = quickenAuth.GetAuthUserName().ToLower();
                    QcsId = quickenAuth.GetUserID();
                    UserSignedUp = quickenAuth.IsUserSignedup() && quickenAuth.IsProductRegistered() && !string.IsNullOrEmpty(UserId);
                    Country = quickenAuth.GetCountryName();
                    ProductKey = quickenAuth.GetProductKey();
                    IsQuickenRegistered = quickenAuth.IsProductRegistered();
                    int[] revision = quickenAuth.GetQWVersion();
                    AppVersion = string.Join(".", revision);

                    QuickenYear = "2018";
                    ReleaseKey = GetReleaseKey(revision);
                    AppRelease = string.Format("Quicken {0} {1}", QuickenYear, ReleaseKey);
                }

                // With the ini switch on, the distinct id is the QCS id, or "unknown" when that is
                // blank. Otherwise it is the Base64 SHA-256 of the lower-cased user name, and it
                // is not set when there is no user name.
                var qcsIdSwitch = ShouldUseQcsId();
                if (qcsIdSwitch)
                {
                    EncodedUserId = string.IsNullOrWhiteSpace(QcsId) ? "unknown" : QcsId;
                }
                else if (!string.IsNullOrEmpty(UserId))
                {
                    var sha = new SHA256Managed();
                    var hashText = sha.ComputeHash(Encoding.UTF8.GetBytes(UserId), 0, Encoding.UTF8.GetByteCount(UserId));
                    EncodedUserId = Convert.ToBase64String(hashText);
                }

                var screenSize = Screen.PrimaryScreen.Bounds;
                CollectBrowserInfo();

                this.superProperties = new Dictionary<string, string>
                {
                    { "$os", "Windows"},
                    { "$os_version", Environment.OSVersion.ToString()},
                    { "$app_version_string", AppRelease},
                    { "$app_build_number", AppVersion},
                    { "distinct_id", EncodedUserId},
                    { "Screen Height", screenSize.Height.ToString()},
                    { "Screen Width", screenSize.Width.ToString()}
                };

                // Must follow the dictionary creation because it writes tier, tier_country and
                // subscriber into it.
                InitializeSubscriptionInfo();

                if (qcsIdSwitch)
                {
                    this.superProperties.Add("qcs_id", EncodedUserId);
                }

                if (BrowserFileInfo != null)
                {
                    this.superProperties.Add("$browser", BrowserFileInfo.ProductName);
                    this.superProperties.Add("$browser_version", BrowserFileInfo.FileVersion);
                }

                if (FeaturesData.Instance.IsMultipleInstanceQuicken)
                {
                    // Added only when FeaturesData reports multiple Quicken instances.
                    this.superProperties.Add("alias", "hosted_qwin");
                }

                // Drains the cache on a pool thread; superProperties is already set at this point,
                // so drained events go straight out when the machine is online.
                Task.Factory.StartNew(StartSendingCachedData);
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("Exception in InitCommonData" + ex.Message, logType.ALL);
            }
        }

        /// <summary>
        /// Uses the indexer, so repeated calls replace the three subscription keys. superProperties
        /// must already exist or this throws.
        /// </summary>
        public void InitializeSubscriptionInfo()
        {
            var subscriptionInfoArgs = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager").GetSubscriptionInfo();
            SubscriberStatus = subscriptionInfoArgs.GetEntitlementStatus();
            QuickenTier = subscriptionInfoArgs.InternalSkuName;
            TierCountry = subscriptionInfoArgs.EntitlementCountry;
            superProperties["tier"] = QuickenTier;
            superProperties["tier_country"] = TierCountry;
            superProperties["subscriber"] = SubscriberStatus;
        }

        /// <summary>
        /// Returns the client's Track result when ready. When not ready, the event is cached and
        /// true is returned, meaning queued rather than sent.
        /// </summary>
        public bool TrackEvent(MixpanelData mixpanelData)
        {
            if (IsReadyForTracking)
            {
                UpdateUserProfile();
                return this.SendData(mixpanelData);
            }

            DumpToMixpanelCache(new List<MixpanelData>() { mixpanelData });
            return true;
        }

        /// <summary>
        /// Sends in chunks of 30 messages; for example, 65 events go out as 30, 30 and 5. Super
        /// properties are set again before each chunk. When not ready, the whole list is appended
        /// to the cache.
        /// </summary>
        public void SendInBatch(List<MixpanelData> mixpanelDataList)
        {
            if (mixpanelDataList.Count == 0)
            {
                return;
            }

            if (IsReadyForTracking)
            {
                UpdateUserProfile();
                var eventsInBatch = new List<MixpanelMessage>(mixpanelDataList.Count);
                mixpanelClient.SetSuperProperties(superProperties);
                foreach (var mixpanelData in mixpanelDataList)
                {
                    var trackMessage = mixpanelClient.GetTrackMessage(mixpanelData.EventName, mixpanelData.GetEventProperties());
                    eventsInBatch.Add(trackMessage);
                    if (eventsInBatch.Count == 30)
                    {
                        mixpanelClient.Send(eventsInBatch);
                        eventsInBatch.Clear();
                        mixpanelClient.SetSuperProperties(superProperties);
                    }
                }

                mixpanelClient.Send(eventsInBatch);
                return;
            }

            DumpToMixpanelCache(mixpanelDataList);
        }

        /// <summary>
        /// Resolves the authentication services on every read. It needs a non-empty dictionary with
        /// a non-blank distinct_id and an internet connection.
        /// </summary>
        public bool IsReadyForTracking
        {
            get
            {
                var connectivityServices = IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");
                return superProperties != null && superProperties.Keys.Count != 0 && superProperties.ContainsKey("distinct_id") && !string.IsNullOrWhiteSpace(superProperties["distinct_id"]) && connectivityServices.IsConnectedToInternet();
            }
        }

        /// <summary>
        /// Rewrites the distinct_id and qcs_id entries from the current QcsId. It has no effect
        /// unless the ini switch is on, and it needs InitCommonData to have created
        /// superProperties.
        /// </summary>
        public void ReInitDistinctId()
        {
            if(ShouldUseQcsId())
            {
                EncodedUserId = string.IsNullOrWhiteSpace(QcsId) ? "unknown" : QcsId;
                superProperties["distinct_id"] = EncodedUserId;
                superProperties["qcs_id"] = EncodedUserId;
            }
        }

        #region Private Methods

        /// <summary>
        /// Reads Quicken.ini under the common application data folder on every call, passing "0" as
        /// the default; only the exact value "1" selects the QCS id.
        /// </summary>
        private bool ShouldUseQcsId()
        {
            var qcsIni = new IniParser(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Quicken\Config\Quicken.ini");
            var qcsIdSwitch = qcsIni.Read("Switch", "Mixpanel", "0");
            return qcsIdSwitch == "1";
        }

        /// <summary>
        /// Needs at least four version parts when the build is not internal. For example, {x, 0, 0,
        /// y} gives "QA" and marks an internal build, {x, 0, 5, 12} gives "B5.12", and {x, 1, 5,
        /// 12} gives "R5.12".
        /// </summary>
        private string GetReleaseKey(int[] quickenVersion)
        {
            if (quickenVersion[1] == 0 && quickenVersion[2] == 0)
            {
                IsInternalBuild = true;
                return "QA";
            }

            IsInternalBuild = false;
            if (quickenVersion[1] == 0)
            {
                return ("B" + quickenVersion[2] + "." + quickenVersion[3]);
            }
            return ("R" + quickenVersion[2] + "." + quickenVersion[3]);
        }


        /// <summary>
        /// Finds the default http handler in three steps: the user's ProgId, then that ProgId's
        /// open command under HKEY_CLASSES_ROOT, then the executable's version info. A missing key
        /// leaves BrowserFileInfo as it was, and exceptions are logged.
        /// </summary>
        private void CollectBrowserInfo()
        {
            try
            {
                using (var regKeyByUser = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice"))
                {
                    if (regKeyByUser != null)
                    {
                        var defaultProgramIdValue = regKeyByUser.GetValue("Progid");
                        if (defaultProgramIdValue != null)
                        {
                            string progId = defaultProgramIdValue.ToString();
                            var registryPath = progId + @"\shell\open\command";
                            using (var regKeyBrowserCmd = Registry.ClassesRoot.OpenSubKey(registryPath))
                            {
                                if (regKeyBrowserCmd == null)
                                {
                                    return;
                                }

                                // Lower-cases the command, drops its quotes and cuts after the
                                // last ".exe". For example, "C:\Apps\Web\web.exe" --single "%1"
                                // becomes c:\apps\web\web.exe --single %1 and then
                                // c:\apps\web\web.exe.
                                registryPath =
                                    regKeyBrowserCmd.GetValue(null).ToString().ToLower().Replace("\"", "");
                                if (!registryPath.EndsWith(".exe"))
                                {
                                    registryPath = registryPath.Substring(0,
                                        registryPath.LastIndexOf(".exe", StringComparison.Ordinal) + ".exe".Length);
                                }
                                BrowserFileInfo = FileVersionInfo.GetVersionInfo(registryPath);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("Exception in CollectBrowserInfo" + ex.Message, logType.ALL);
            }
        }

        /// <summary>
        /// Appends one JSON line per event holding EventName and Properties, which
        /// StartSendingCachedData parses back. If writing fails, the error is logged and the whole
        /// cache file is deleted, earlier cached events included.
        /// </summary>
        private void DumpToMixpanelCache(List<MixpanelData> mixpanelDataList)
        {
            lock (mixpanelDataDump)
            {
                try
                {
                    using (var fileStream = File.Open(mixpanelDataDump, FileMode.Append))
                    using (var writer = new StreamWriter(fileStream))
                    {
                        foreach (MixpanelData mixpanelData in mixpanelDataList)
                        {
                            writer.WriteLine(JsonConvert.SerializeObject(new { mixpanelData.EventName, Properties = mixpanelData.GetEventProperties() }));
                        }
                        return;
                    }
                }
                catch (Exception ex)
                {
                    IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData(ex.Message, logType.ALL);
                    File.Delete(mixpanelDataDump);
                }
            }
        }

        /// <summary>
        /// Returns the client's Track result, or false when anything throws.
        /// </summary>
        private bool SendData(MixpanelData mixpanelData)
        {
            try
            {
                mixpanelClient.SetSuperProperties(superProperties);
                lock (trackSyncObject)
                {
                    return mixpanelClient.Track(mixpanelData.EventName, mixpanelData.GetEventProperties());
                }
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData(ex.Message, logType.ALL);
            }
            return false;
        }

        /// <summary>
        /// The flag is set only after PeopleSet returns, so a failed push is tried again on the
        /// next send.
        /// </summary>
        private void UpdateUserProfile()
        {
            if (userProfileUpdated)
            {
                return;
            }
            try
            {
                mixpanelClient.SetSuperProperties(superProperties);
                var profile = new UserProfileData
                {
                    time = TimeInSeconds,
                    distinct_id = EncodedUserId,
                    app_version_string = AppRelease,
                    app_build_number = AppVersion,
                    sku = QuickenTier,
                    quicken_year = QuickenYear,
                };

                mixpanelClient.PeopleSet(EncodedUserId, profile);
                userProfileUpdated = true;
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData(ex.Message, logType.ALL);
            }
        }

        /// <summary>
        /// Reads each cached line back into a MixpanelData, using the two-argument constructor so
        /// the stored properties become the event's track data. The file is deleted in finally,
        /// even when a line fails to parse, and events read before the failure are still sent.
        /// </summary>
        private void StartSendingCachedData()
        {
            var mixPanelDataCacheList = new List<MixpanelData>();

            lock (mixpanelDataDump)
            {
                try
                {
                    if (File.Exists(mixpanelDataDump))
                    {
                        using (var fileStream = File.Open(mixpanelDataDump, FileMode.Open))
                        using (var reader = new StreamReader(fileStream))
                        {
                            string line;
                            while ((line = reader.ReadLine()) != null)
                            {
                                if (string.IsNullOrWhiteSpace(line))
                                {
                                    continue;
                                }

                                var cacheEntry = JObject.Parse(line);
                                // A missing or non-object Properties value becomes null track
                                // data.
                                var properties = cacheEntry["Properties"] as JObject;
                                var eventCache = new MixpanelData((string)cacheEntry["EventName"], properties == null ? null : properties.ToObject<Dictionary<string, object>>());
                                mixPanelDataCacheList.Add(eventCache);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData(ex.Message, logType.ALL);
                }
                finally
                {
                    File.Delete(mixpanelDataDump);
                }
            }
            // Runs after the lock is released. If tracking is still not ready, SendInBatch writes
            // the events back into a new cache file; an empty list returns at once.
            SendInBatch(mixPanelDataCacheList);
        }

        #endregion
    }
}
