/*
 * Sends usage events through one shared MixpanelClient, and holds events in a local cache file
 * while tracking is not ready. The static constructor builds the single instance and the cache
 * path. InitCommonData fills identity, version and super properties, then starts a background
 * flush of the cache. TrackEvent and SendInBatch send only when IsReadyForTracking holds, and
 * first send the user profile once; otherwise they append events to the cache.
 * StartSendingCachedData reads the cache back, deletes it and resends the events. Super properties
 * are pushed to the client before each send.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading.Tasks;
using System.Windows.Forms;
using EvmeFen.ClientConfig;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.Data;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Intuit.Dalvevik.Services.Authentication;
using CyroLix.Authentication;
using Microsoft.Win32;
using Mixpanel;
using IAuth = Intuit.Dalvevik.Quicken.Interface.App.IAuth;
using IoC = Intuit.Dalvevik.Quicken.Interface.IoC;

namespace Intuit.Dalvevik.Services.Mixpanel
{
    public class MixpanelHelper
    {
        /// <summary>
        /// The single instance, created by the static constructor; the private constructor keeps
        /// any other instance from being made.
        /// </summary>
        private static readonly MixpanelHelper mixpanelHelper;

        /// <summary>
        /// Full path of the cache file. Both cache methods lock on this same string object, so an
        /// append and a read-then-delete never overlap.
        /// </summary>
        private static readonly string mixpanelDataDump;
        //These will be read only to make sure they aren't get modified
        private static readonly object trackSyncObject;
        /// <summary>
        /// Created once per instance with the publish flags read at construction; SendInBatch may
        /// later change those flags through SetPublishSettings.
        /// </summary>
        private readonly MixpanelClient mixpanelClient;

        /// <summary>
        /// Writes and reads the cache records; the binder limits which types deserialization may
        /// create when the file is read back.
        /// </summary>
        private readonly BinaryFormatter formatter = new BinaryFormatter { Binder = new CacheSerializationBinder() };

        //Caching user profile setting to ensure we send the user profile info only once
        private bool userProfileUpdated;

        //defining super properties
        private Dictionary<string, string> superProperties = new Dictionary<string, string>();

        static MixpanelHelper()
        {
            // The instance is built before the lock object and cache path are assigned. Its
            // constructor uses neither, so any change that makes the constructor touch them would
            // see null.
            mixpanelHelper = new MixpanelHelper();
            trackSyncObject = new Object();
            try
            {
                // The cache lives under the roaming application data folder. CreateDirectory does
                // nothing when the folder already exists, and the file name is appended only after
                // that call succeeds.
                mixpanelDataDump = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
                                   "\\Quicken\\Data\\UsageSummary\\Tracking";
                Directory.CreateDirectory(mixpanelDataDump);
                mixpanelDataDump += "\\tracking.data";
            }
            catch (Exception ex)
            {
                // A failure here is only logged; the helper instance has already been created.
                var errorReport = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                errorReport.LogData(ex.Message);
            }
        }

        private MixpanelHelper()
        {
            // Defaults used when no client config is available: Mixpanel on, data platform off.
            var useMixpanel = true;
            var useDataPlatform = false;
            GetPublishSettings(ref useMixpanel, ref useDataPlatform);

            var authService =
                IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");

            // Both tokens and the data platform base URL are fixed here for the life of the
            // instance.
            mixpanelClient = new MixpanelClient(Constants.MixPanelTokenValue, Constants.DataPlatformTokenValue, authService.GetDataPlatformBaseUrl(), useMixpanel, useDataPlatform);
        }

        private static void  GetPublishSettings(ref bool useMixpanel, ref bool useDataPlatform)
        {
            // Reads the Windows client config; a null response leaves both flags at the caller's
            // values.
            var clientConfigResponse = ClientConfigHelper.Instance.GetClientConfig("WINDOWS", false, false);
            if (clientConfigResponse == null)
            {
                return;
            }

            var configModel = clientConfigResponse.GetClientConfigModel("usagedata.mixpanel.enabled");
            if (configModel != null)
            {
                // bool.TryParse sets the flag to false when the value is present but is not "true"
                // or "false" (case-insensitive). A malformed value therefore turns Mixpanel off
                // rather than keeping the default.
                bool.TryParse(configModel.ConfigValue, out useMixpanel);
            }

            configModel = clientConfigResponse.GetClientConfigModel("usagedata.data_platform.enabled");
            if (configModel != null)
            {
                bool.TryParse(configModel.ConfigValue, out useDataPlatform);
            }
        }

        public static MixpanelHelper Instance
        {
            get { return mixpanelHelper; }
        }

        /// <summary>
        /// Set as a side effect of GetReleaseKey during InitCommonData; true only for QA builds.
        /// </summary>
        public bool IsInternalBuild { get; set; }

        public String QuickenYear { get; set; }

        public String AppRelease { get; set; }

        public String ReleaseKey { get; set; }

        public String ReleaseKeyTSM { get; set; }

        public String Usage { get; set; }

        public String AppBuildNumber { get; set; }

        public String AppVersion { get; set; }

        public String QuickenTier { get; set; }

        public String SubscriberStatus { get; set; }

        public String TierCountry { get; set; }

        public String ProductKey { get; set; }

        public String Country { get; set; }

        public String UserId { get; set; }

        public String QcsId { get; set; }

        public String EncodedUserId { get; set; }

        public String DatasetPlatForm { get; set; }

        /// <summary>
        /// The open data file's id, set by the host; empty until then, and callers add it to their
        /// events only when it is not empty.
        /// </summary>
        public String FileGuid { get; set; } = string.Empty;

        public bool UserSignedUp { get; set; }

        public bool IsQuickenRegistered { get; set; }

        /// <summary>
        /// Seconds since the Unix epoch, with a fractional part; a moment 2.5 seconds after the
        /// epoch gives 2.5.
        /// </summary>
        public double TimeInSeconds
        {
            get
            {
                DateTime utcBaseTime;
                utcBaseTime = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                return (System.DateTime.UtcNow - utcBaseTime).TotalSeconds;
            }
        }

        public bool InstrumentationOn { get; set; }

        public FileVersionInfo BrowserFileInfo { get; set; }

        /// <summary>
        /// Must run before tracking can send, because it sets QcsId and the super properties that
        /// IsReadyForTracking checks. Any exception ends the method at that point and is logged,
        /// leaving the values set so far.
        /// </summary>
        public void InitCommonData()
        {
            try
            {
                var auth = IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth");
                // Without an auth service, the identity and version fields keep their earlier
                // values, and EncodedUserId is built from whatever QcsId already holds.
                if (null != auth)


                {
                    
                    this.UserId = auth.GetAuthUserName().ToLower();
                    this.QcsId = auth.GetUserID();
                    // Counts as signed up only when the user is signed up, the product is
                    // registered and the user name is not empty.
                    this.UserSignedUp = auth.IsUserSignedup() && auth.IsProductRegistered() && !string.IsNullOrEmpty(UserId);
                    this.Country = auth.GetCountryName();
                    this.ProductKey = auth.GetProductKey();
                    this.IsQuickenRegistered = auth.IsProductRegistered();

                    //Getting QW version info and populating the version related corresponding data
                    var version = auth.GetQWVersion();


                    this.AppBuildNumber = string.Join(".", version);
                    this.AppVersion = $"{version[0]}.{version[1]}.{version[2]}";
                    this.QuickenYear = "2020";
                    this.ReleaseKey = this.GetReleaseKey(version);
                    this.Usage = this.GetUsage(version);
                    this.DatasetPlatForm = this.GetDatasetPlatForm();
                    this.ReleaseKeyTSM = this.GetReleaseKeyForTSM(version);
                    

                    this.AppRelease = $"Quicken {this.QuickenYear} {this.ReleaseKey}";
                    
                }

                // distinct_id comes from this value. "unknown" still fails IsReadyForTracking,
                // because that check requires QcsId itself to be non-blank, so events are cached
                // instead of sent.
                EncodedUserId = string.IsNullOrWhiteSpace(QcsId) ? "unknown" : QcsId;
                

                
                //Getting the screen dimesions
                Rectangle screenDim = Screen.PrimaryScreen.Bounds;

                //Collecting browser info
                this.CollectBrowserInfo();

                // A new dictionary replaces the old one, so a later call of this method starts
                // fresh and the Add calls below don't hit duplicate keys.
                this.superProperties = new Dictionary<string, string>
                {
                    {"$os", "Windows"},
                    {"$os_version", Environment.OSVersion.ToString()},
                    {"$app_version_string", AppRelease},
                    {"$app_build_number", AppBuildNumber},
                    {"distinct_id", EncodedUserId},
                    {"Screen Height", screenDim.Height.ToString()},
                    {"Screen Width", screenDim.Width.ToString()},
                    {"client_type", "Quicken Desktop Windows"},
                    {"quicken_year", QuickenYear}
                };
                

                // The geo lookup has its own catch, so a failure only drops City, State and
                // Country and lets initialization go on.
                try
                {

                    var userGeoDetailsByIpAddress = new UserGeoDetailsByIpAddress();
                    userGeoDetailsByIpAddress.PopulateRegionInfo();

                    if (userGeoDetailsByIpAddress.IsDataValid)
                    {
                        this.superProperties.Add("City", userGeoDetailsByIpAddress.City);
                        this.superProperties.Add("State", userGeoDetailsByIpAddress.RegionName);
                        this.superProperties.Add("Country", userGeoDetailsByIpAddress.Country);
                    }
                }
                catch (Exception ex)
                {
                    var errorReport = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                    errorReport.LogData("Exception in trying to get user region " + ex.Message);
                }

                // Subscription values are written by indexer. If this call throws, the outer catch
                // skips the remaining properties and the cached-data flush.
                this.InitializeSubscriptionInfo();
                this.superProperties.Add("qcs_id", EncodedUserId);
                this.superProperties.Add("dataset_platform", this.DatasetPlatForm);
                // Browser properties are added only if CollectBrowserInfo found a browser
                // executable.
                if (this.BrowserFileInfo != null)
                {
                    this.superProperties.Add("$browser", BrowserFileInfo.ProductName);
                    this.superProperties.Add("$browser_version", BrowserFileInfo.FileVersion);
                }


                if (FeaturesData.Instance.IsMultipleInstanceGarmevo)
                {
                    this.superProperties.Add("alias", "hosted_qwin");
                }

                // Flushes cached events on a pool thread once the super properties are in place,
                // so the calling thread doesn't wait on file and network work.
                Task.Factory.StartNew(this.StartSendingCachedData);
            }
            catch (Exception ex)
            {
                var errorReport = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                errorReport.LogData("Exception in InitCommonData" + ex.Message);
            }
        }

        /// <summary>
        /// Copies subscription status, tier and country from the app manager into both the public
        /// properties and the super properties. The indexer overwrites earlier values, so calling
        /// this again refreshes them.
        /// </summary>
        public void InitializeSubscriptionInfo()
        {
            
            var subscriptionInfo = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager").GetSubscriptionInfo();

            this.SubscriberStatus = subscriptionInfo.GetEntitlementStatus();
            this.QuickenTier = subscriptionInfo.InternalSkuName;
            this.TierCountry = subscriptionInfo.EntitlementCountry;

            this.superProperties["tier"]= QuickenTier;
            this.superProperties["tier_country"] = TierCountry;
            this.superProperties["subscriber"] = SubscriberStatus;
            
        }

        /// <summary>
        /// When ready, sends the profile once and returns the send result. Otherwise it appends the
        /// event to the cache and returns true, so true does not mean the event was delivered.
        /// </summary>
        public bool TrackEvent(MixpanelData mixpanelData)
        {
            if (this.IsReadyForTracking)
            {
                this.UpdateUserProfile();
                return this.SendData(mixpanelData);
            }

            this.DumpToMixpanelCache(new List<MixpanelData> { mixpanelData });
            return true;
        }

        /// <summary>
        /// Sends regardless of readiness, with no profile update and no caching; returns false on
        /// failure.
        /// </summary>
        public bool TrackAlwaysEvent(MixpanelData mixpanelData)
        {
            return this.SendData(mixpanelData);
        }

        /// <summary>
        /// Sends events in chunks of 30; for example, 65 events go out as 30, 30 and 5. If the
        /// count is a multiple of 30, the final Send gets an empty list. When not ready, the whole
        /// list is cached instead.
        /// </summary>
        public void SendInBatch(List<MixpanelData> mixpanelDataList, bool qdpOnly = false )
        {
            // An empty list returns at once, so a flush with no cached events sends nothing.
            if (mixpanelDataList.Count == 0)
            {
                return;
            }

            if (this.IsReadyForTracking)
            {
                this.UpdateUserProfile();

                var mixpanelMessageList = new List<MixpanelMessage>(mixpanelDataList.Count);
                // Super properties must be on the client before GetTrackMessage builds each
                // message.
                mixpanelClient.SetSuperProperties(superProperties);
                foreach (var mixpanelData in mixpanelDataList)
                {
                    var mixpanelMessage = mixpanelClient.GetTrackMessage(mixpanelData.EventName, mixpanelData.EventTime, mixpanelData.GetEventProperties());
                    mixpanelMessageList.Add(mixpanelMessage);
                    if (mixpanelMessageList.Count == 30)
                    {
                        // Looks like VALRENO usually downloads within couple of seconds.
                        // Instead of solving race condition during the VALRENO init, it's easier just check if we have config and if not - cache settings again
                        if (!ClientConfigHelper.Instance.IsClientConfigDownloaded("WINDOWS"))
                        {
                            // If the client config still isn't downloaded, the publish flags are
                            // read again with the constructor's defaults and applied before the
                            // chunk is sent.
                            var useMixpanel = true;
                            var useDataPlatform = false;
                            GetPublishSettings(ref useMixpanel, ref useDataPlatform);
                            mixpanelClient.SetPublishSettings(useMixpanel, useDataPlatform);
                        }

                        mixpanelClient.Send(mixpanelMessageList, qdpOnly);
                        mixpanelMessageList.Clear();
                        // Set again so that the next chunk's messages are built with them.
                        mixpanelClient.SetSuperProperties(superProperties);
                    }
                }

                mixpanelClient.Send(mixpanelMessageList, qdpOnly);
            }
            else
            {
                this.DumpToMixpanelCache(mixpanelDataList);
            }
        }

        /// <summary>
        /// Requires a non-blank QcsId, a non-empty super property set that holds distinct_id, and
        /// an internet connection, all checked on every call. Any exception, such as a failed
        /// resolve, counts as not ready.
        /// </summary>
        public bool IsReadyForTracking
        {
            get
            {
                try
                {
                    var authService = IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");
                    return !string.IsNullOrWhiteSpace(QcsId) && this.superProperties != null &&
                           this.superProperties.Keys.Count > 0 &&
                           this.superProperties.ContainsKey("distinct_id") && authService.IsConnectedToInternet();
                }
                catch (Exception e)
                {
                    return false;
                }
            }
        }
       

        /// <summary>
        /// Reads parts 1 to 3 and sets IsInternalBuild. {x, 0, 0, y} gives "QA", {x, 0, 5, 2} gives
        /// "B5.2", and {x, 3, 5, 2} gives "R5.2".
        /// </summary>
        private string GetReleaseKey(int[] quickenVersion)
        {
            if (quickenVersion[1] == 0 && quickenVersion[2] == 0)
            {
                this.IsInternalBuild = true;
                return "QA";
            }
            else
            {
                this.IsInternalBuild = false;
                if (quickenVersion[1] == 0)
                {
                    return "B" + quickenVersion[2] + "." + quickenVersion[3];
                }
                return "R" + quickenVersion[2] + "." + quickenVersion[3];
            }
        }

        /// <summary>
        /// Uses the same tests as GetReleaseKey in the same order, so QA pairs with "TEST", B with
        /// "BETA" and R with an empty string.
        /// </summary>
        private string GetUsage(int[] quickenVersion)
        {
            // For Test builds, quickenVersion[1] is also zero as for Beta
            if (quickenVersion[1] == 0 && quickenVersion[2] == 0)
            {
                return "TEST";
            }
            else if (quickenVersion[1] == 0)
            {
                return "BETA";
            }

            return string.Empty;
        }

        private string GetReleaseKeyForTSM(int[] quickenVersion)
        {
            // Uses parts 2 and 3 only: {27, 1, 45, 12} gives "45.12".
            return quickenVersion[2] + "." + quickenVersion[3];
        }

        /// <summary>
        /// Finds the default http handler's executable through the user's ProgId and its open
        /// command. If a key or value is missing, it stops and leaves BrowserFileInfo unchanged;
        /// errors are logged.
        /// </summary>
        private void CollectBrowserInfo()
        {
            //Code to capture the default browser info - Ideally this function should be called only once in a session
            try
            {
                using (var userChoiceKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice"))
                {
                    if (userChoiceKey != null)
                    {
                        var progIdValue = userChoiceKey.GetValue(@"Progid");
                        if (progIdValue != null)
                        {
                            var keyPath = progIdValue + @"\shell\open\command";
                            using (var browserKey = Registry.ClassesRoot.OpenSubKey(keyPath))
                            {
                                if (browserKey == null)
                                {
                                    return;
                                }

                                //Trimming to just get the .exe
                                keyPath = browserKey.GetValue(null).ToString().ToLower().Replace("\"", "");
                                // The command string can carry arguments after the path, so
                                // cutting just after the last ".exe" drops them. For example, a
                                // quoted c:\app\browser.exe followed by -arg %1 becomes
                                // c:\app\browser.exe -arg %1 after lowercasing and quote removal,
                                // then c:\app\browser.exe.
                                if (!keyPath.EndsWith(".exe"))
                                {
                                    keyPath = keyPath.Substring(0, keyPath.LastIndexOf(".exe", StringComparison.Ordinal) + ".exe".Length);
                                }

                                this.BrowserFileInfo = FileVersionInfo.GetVersionInfo(keyPath);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                var errorReport = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                errorReport.LogData("Exception in CollectBrowserInfo" + ex.Message);
            }
        }

        /// <summary>
        /// Appends each event as its own serialized record, back to back, under the cache lock. On
        /// any failure the whole file is deleted, which also drops events cached earlier.
        /// </summary>
        private void DumpToMixpanelCache(List<MixpanelData> mixpanelDataList)
        {
            lock (mixpanelDataDump)
            {
                try
                {
                    using (var dataDumpFile = File.Open(mixpanelDataDump, FileMode.Append))
                    {
                        foreach (var mixpanelData in mixpanelDataList)
                        {
                            formatter.Serialize(dataDumpFile, mixpanelData);
                        }
                    }
                }
                catch (Exception ex)
                {
                    var errorReport = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                    errorReport.LogData(ex.Message);
                    //Something happened. Assume the file is messed up. Delete. Bad bad bad.
                    File.Delete(mixpanelDataDump);
                }
            }
        }

        private bool SendData(MixpanelData mixpanelData)
        {
            try
            {
                // Super properties are pushed before Track; the static lock lets only one Track
                // call run at a time across threads.
                this.mixpanelClient.SetSuperProperties(superProperties);
                lock (trackSyncObject)
                {
                    return mixpanelClient.Track(mixpanelData.EventName, mixpanelData.EventTime, mixpanelData.GetEventProperties());
                }
            }
            catch (Exception ex)
            {
                var errorReport = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                errorReport.LogData(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Sends the people profile at most once per instance. The flag is set only after PeopleSet
        /// returns, so a failure is retried on the next tracked event.
        /// </summary>
        private void UpdateUserProfile()
        {
            if (this.userProfileUpdated)
            {
                return;
            }

            try
            {
                this.mixpanelClient.SetSuperProperties(superProperties);
                var userProfileData = new UserProfileData
                {
                    Time = TimeInSeconds,
                    DistinctId = this.EncodedUserId,
                    app_version_string = this.AppRelease,
                    app_build_number = this.AppBuildNumber,
                    sku = this.QuickenTier,
                    quicken_year = this.QuickenYear
                };
                mixpanelClient.PeopleSet(EncodedUserId, userProfileData);
                this.userProfileUpdated = true;
            }
            catch (Exception ex)
            {
                var errorReport = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                errorReport.LogData(ex.Message);
            }
        }

        /// <summary>
        /// Reads all cached events, then resends them through SendInBatch after the lock is
        /// released. If tracking is still not ready, SendInBatch writes them back to a fresh cache
        /// file.
        /// </summary>
        private void StartSendingCachedData()
        {
            var cachedDataList = new List<MixpanelData>();
            var cacheRead = false;

            // The cache file is deleted on every path out of this block except the early return,
            // which keeps the cached events for a later attempt.
            lock (mixpanelDataDump)
            {
                try
                {
                    // Checking that QCS calls can be made before reading keeps the file intact
                    // when they can't.
                    if (!IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager").CheckForCanMakeQCSCalls(true))
                    {
                        //Able to connect to the internet, but no response came: Either the QCS is down or the network is very unstable
                        return;
                    }
                    cacheRead = true;
                    if (File.Exists(mixpanelDataDump))
                    {
                        using (var dataDumpFile = File.Open(mixpanelDataDump, FileMode.Open))
                        {
                            // Records are read one after another until the stream ends, and a
                            // record that isn't MixpanelData is skipped. A deserialization error,
                            // such as a type the binder rejects, stops reading, but events read so
                            // far are still sent and the file is deleted.
                            while (dataDumpFile.Position < dataDumpFile.Length)
                            {
                                if (formatter.Deserialize(dataDumpFile) is MixpanelData mixpanelData)
                                {
                                    cachedDataList.Add(mixpanelData);
                                }
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    var errorReport = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                    errorReport.LogData(ex.Message);
                }
                finally
                {
                    if (cacheRead)
                    {
                        File.Delete(mixpanelDataDump);
                    }
                }
            }

            //Send the data
            this.SendInBatch(cachedDataList);
        }

        /// <summary>
        /// Maps the QCS value by subtracting 1: 1 gives QWIN_MWF, 2 gives QWIN_CA and 3 gives
        /// QWIN_CA_MWF. Because the value is unsigned, 0 wraps to the maximum and, like any other
        /// value, falls to QWIN.
        /// </summary>
        private string GetDatasetPlatForm()
        {
            var authService =
                IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth");

            string DataSetPlatform = "QWIN";
            ulong QCSDatasetPlatForm = authService.GetQCSDatasetPlatForm();

            switch (QCSDatasetPlatForm - 1)
            {
                case 0:
                    DataSetPlatform = "QWIN_MWF";
                    break;
                case 1:
                    DataSetPlatform = "QWIN_CA";
                    break;
                case 2:
                    DataSetPlatform = "QWIN_CA_MWF";
                    break;
                default:
                    DataSetPlatform = "QWIN";
                    break;
            }

            return DataSetPlatform;
        }

        // Only the tracking data's own types, plain values and generic collections of them may be read back from the cache file
        private sealed class CacheSerializationBinder : SerializationBinder
        {
            /// <summary>
            /// Throws for a type that can't be loaded or isn't allowed, which ends the Deserialize
            /// call in StartSendingCachedData.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                var type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsAllowedType(type))
                {
                    throw new SerializationException("Unexpected type in tracking cache: " + typeName);
                }

                return type;
            }

            /// <summary>
            /// Arrays are judged by element type and delegates are rejected. A constructed generic
            /// passes only if every type argument passes and its definition does;
            /// List&lt;string&gt; passes because string is allowed and List&lt;&gt; is in
            /// System.Collections.Generic in the core library.
            /// </summary>
            private static bool IsAllowedType(Type type)
            {
                if (type.IsArray)
                {
                    return IsAllowedType(type.GetElementType());
                }

                if (typeof(Delegate).IsAssignableFrom(type))
                {
                    return false;
                }

                if (type.IsGenericType && !type.IsGenericTypeDefinition)
                {
                    foreach (var argument in type.GetGenericArguments())
                    {
                        if (!IsAllowedType(argument))
                        {
                            return false;
                        }
                    }

                    type = type.GetGenericTypeDefinition();
                }

                // Any type from the assembly that defines MixpanelData is allowed.
                if (type.Assembly == typeof(MixpanelData).Assembly)
                {
                    return true;
                }

                // Outside that assembly, only the core library types listed below pass.
                if (type.Assembly != typeof(object).Assembly)
                {
                    return false;
                }

                return type.IsPrimitive || type.IsEnum ||
                       type == typeof(object) || type == typeof(string) || type == typeof(decimal) ||
                       type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan) ||
                       type == typeof(Guid) || type == typeof(Nullable<>) ||
                       type.Namespace == "System.Collections.Generic";
            }
        }
    }
}
