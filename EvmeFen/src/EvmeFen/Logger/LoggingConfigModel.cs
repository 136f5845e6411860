/*
 * Holds the JSON shape of the logging configuration and produces the effective settings for the
 * current user. GetLoggingConfig loads the configuration from a local settings file if one exists,
 * otherwise from the "LoggingConfig" client-configuration entry. It then looks for the signed-in
 * cloud user in the user list. Only when logging is enabled and that user's entry matches the
 * current dataset are the user's nonzero overrides copied onto the global values and the result
 * serialized back to JSON; every other case returns an empty string.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.IO;
using System.Windows;
using Garmevo.Interface;
using EvmeFen.Common.RestClient;
using EvmeFen.ClientConfig;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using ErrorReportInterface = Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport;
using Garmevo.Interface.Net;
using CyroLix.Authentication;
using EvmeFen.Common.Utility;
using System.Globalization;

namespace EvmeFen.Logger
{
    /// <summary>
    /// One feature and its log level, as named in the configuration's features array.
    /// </summary>
    public class Features
    {
        [JsonProperty("name")]
        public string FeatureName { get; set; }
        [JsonProperty("logLevel")]
        public string LogLevel { get; set; }
    }

    /// <summary>
    /// Global logging settings as read from JSON. GetLoggingConfig overwrites the numeric fields,
    /// LogEnableTime and FeaturesList with values from the matching user entry before serializing
    /// the object.
    /// </summary>
    public class LoggingConfigModel
    {

        [JsonProperty("enabled")]
        public Boolean Enabled { get; set; }
        [JsonProperty("logUploadInterval")]
        public ulong LogUploadInterval { get; set; }

        [JsonProperty("logEnableInterval")]
        public ulong LogEnableInterval { get; set; }

        [JsonProperty("maxLogFilesCount")]
        public ulong MaxLogFilesCount { get; set; }

        [JsonProperty("maxLogFileSize")]
        public ulong MaxLogFileSize { get; set; }

        [JsonProperty("maxLogMsgCountInQueue")]
        public ulong MaxLogMsgCountInQueue { get; set; }

        [JsonProperty("logWriteToFileInterval")]
        public ulong LogWriteToFileInterval { get; set; }

        [JsonProperty("userIds")]
        public UserLevelSettings[] UserList { get; set; }

        [JsonProperty("logEnableTime")]
        public ulong LogEnableTime { get; set; }

        [JsonProperty("features")]
        public Features[] FeaturesList { get; set; }

    }
    public static class LoggerHelper
    {
		/// <summary>
		/// downloadFresh is passed only to the client-configuration lookup, so it has no effect
		/// when the local settings file exists.
		/// </summary>
		public static string GetLoggingConfig(bool downloadFresh)
        {
            string configString = "";
            LoggingConfigModel logConfig = new LoggingConfigModel();
            // Enabled starts false, so a missing source, a parse failure or an absent
            // client-configuration entry all end in an empty result.
            logConfig.Enabled = false;
            string logSettingspath = UtilityClass.GetINETFolderPath();
            logSettingspath = logSettingspath + "\\Common\\Localweb\\Logs\\Logs.settings";
            // A local settings file under the INET folder takes precedence over the client
            // configuration. If that file exists but fails to parse, the error is dropped and the
            // defaults, with Enabled false, remain.
            if (File.Exists(logSettingspath))
            {
                //get it from json file

                try
                {
                    logConfig = Newtonsoft.Json.JsonConvert.DeserializeObject<LoggingConfigModel>(File.ReadAllText(logSettingspath));
                }
                catch (Exception exParsingjson)
                {
                    var parsingerr = exParsingjson.Message;
                }
            }
            else
            {
                //fetch it via client config
				EvmeFen.ClientConfig.Model.ClientConfigModel config = ClientConfigHelper.Instance.GetClientConfig("WINDOWS", false, downloadFresh)?.GetClientConfigModel("LoggingConfig");
                if (null != config)
                {
                    if (!string.IsNullOrWhiteSpace(config.ConfigValue))
                    {
                        try
                        {
                            logConfig = Newtonsoft.Json.JsonConvert.DeserializeObject<LoggingConfigModel>(config.ConfigValue);
                        }
                        catch (Exception exUserIdParsingjson)
                        {
                            var useridParsingerr = exUserIdParsingjson.Message;
                        }
                    }


                }
            }
            bool bUserCapacity = false;
            // A JSON literal null deserializes to a null object, hence the null check before
            // Enabled is read.
            if (logConfig != null && logConfig.Enabled == true && logConfig.UserList != null)
            {
                foreach (UserLevelSettings obj in logConfig.UserList)
                {
                    // bUserCapacity is reset for each entry. Only entries whose UserId equals the
                    // current cloud user id are examined further.
                    bUserCapacity = false;
                    if (obj.UserId == Garmevo.Interface.IoC.Resolve<Intuit.Dalvevik.Quicken.Interface.App.IAuth>("Garmevo.Interface.Auth.IAuth").GetCloudUserId())
                    {
                        // An empty dataset list grants the user on every dataset; otherwise the
                        // current dataset id must appear in the list.
                        if (obj.DataSetList.Length == 0) //empty or not specifed dataset
                        {
                            bUserCapacity = true;
                        }
                        else
                        {
                            foreach (var dataset in obj.DataSetList)
                            {
                                if (dataset == Garmevo.Interface.IoC.Resolve<Intuit.Dalvevik.Quicken.Interface.App.IAuth>("Garmevo.Interface.Auth.IAuth").GetQCSDatasetID())
                                {
                                    bUserCapacity = true;
                                    break;
                                }
                            }
                        }

                        // The first entry carrying the current user id decides the outcome. If its
                        // datasets do not match, the loop ends and the empty string is returned
                        // without looking at later entries for the same user.
                        if (!bUserCapacity)
                        {
                            break;
                        }
                        // Each override applies only when it is nonzero, so a user entry holding 0
                        // keeps the global value.
                        if (obj.LogWriteToFileInterval != 0)
                        {
                            logConfig.LogWriteToFileInterval = obj.LogWriteToFileInterval;
                        }
                        if (obj.LogUploadInterval != 0)
                        {
                            logConfig.LogUploadInterval = obj.LogUploadInterval;
                        }
                        if (obj.LogEnableInterval != 0)
                        {
                            logConfig.LogEnableInterval = obj.LogEnableInterval;
                        }
                        if (obj.MaxLogFilesCount != 0)
                        {
                            logConfig.MaxLogFilesCount = obj.MaxLogFilesCount;
                        }
                        if (obj.MaxLogFileSize != 0)
                        {
                            logConfig.MaxLogFileSize = obj.MaxLogFileSize;
                        }
                        if (obj.MaxLogMsgCountInQueue != 0)
                        {
                            logConfig.MaxLogMsgCountInQueue = obj.MaxLogMsgCountInQueue;
                        }
                        // The user's enable time is a string in the form yyyy-MM-ddTHH:mm:ssZ, and
                        // an unparsable value falls back to the current local time. The result is
                        // stored as whole seconds since the Unix epoch, so a time one day after
                        // the epoch becomes 86400.
                        if (obj.LogEnableTime.Length > 0)
                        {
                            DateTime dateTime;
                            try
                            {
                                dateTime = DateTime.ParseExact(obj.LogEnableTime, "yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
                            }
                            catch (Exception exDateTimeFormat)
                            {
                                dateTime = DateTime.Now;
                                string err = exDateTimeFormat.Message;
                            }
                            DateTime dt1970 = new DateTime(1970, 1, 1, 0, 0, 0);
                            long tick = dateTime.Ticks - dt1970.Ticks;
                            TimeSpan ts = new TimeSpan(tick);
                            logConfig.LogEnableTime = System.Convert.ToUInt64(ts.TotalSeconds);
                        }
                        // A nonempty features list from the user replaces the global one. An empty
                        // list yields a single feature "All" at level INFO, which discards any
                        // global features.
                        if (obj.FeaturesList.Length != 0)
                        {
                            logConfig.FeaturesList = obj.FeaturesList;
                        }
                        else
                        {
                            Features featureAll = new Features();
                            featureAll.LogLevel = "INFO";
                            featureAll.FeatureName = "All";
                            Features[] featureList = new Features[1];
                            featureList[0] = featureAll;
                            logConfig.FeaturesList = featureList;
                        }

                        try
                        {

                            // Serialization happens only here, after a matching user entry has
                            // been applied, so configString is empty on every path that does not
                            // reach this point.
                            configString = Newtonsoft.Json.JsonConvert.SerializeObject(logConfig);
                        }
                        catch (Exception exSerializejson)
                        {
                            var Serializeerr = exSerializejson.Message;
                        }
                        // Processing stops once the first entry for the current user has been
                        // applied.
                        break;
                    }
                }
            }
            return configString;
        }
    }
}
