using CyroLix.ClientConfig.Model;
using EvmeFen.ClientConfig.Model;
using EvmeFen.ClientConfig.RestClient;
using Garmevo.Interface.IniReader;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace EvmeFen.ClientConfig
{
    /// <summary>
    /// Process-wide singleton that fetches client configuration once per client type and keeps it
    /// until a reset.
    /// </summary>
    public class ClientConfigHelper
    {
        private ClientConfigHelper() : base()
        {
            // Keyed by client type; a null response is cached too, so a failed fetch is not
            // retried until reset is requested.
            clientConfigResponse = new Dictionary<string, ClientConfigResponse>(2);
        }

        /// <summary>
        /// Instance.
        /// </summary>
        /// <value>The instance.</value>
        /// <seealso cref="UpdateMixpanelDistinctId"/>
        public static ClientConfigHelper Instance
        {
            get
            {
                return clientConfigHelper;
            }
        }

        /// <summary>
        /// Updates the mixpanel switch setting in Quicken.ini 
        /// </summary>
        /// <returns> <c>true</c>, if mixpanel setting is updated.</returns>
        public bool UpdateMixpanelDistinctId()
        {
            string iniPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Quicken\\Config\\Quicken.ini";
            IniParser qWin32Ini = new IniParser(iniPath);

            //Do not get config information from server when override is turned on
            if (qWin32Ini.Read("Override", "Mixpanel", defaultValue: "0") == "1")
            {
                return true;
            }
            string originalValue = qWin32Ini.Read("Switch", "Mixpanel", defaultValue: "0");
            string resultValue = originalValue;

            // Uses the cached "ALL" response, so a later server change is only seen after a reset.
            ClientConfigResponse clientConfigResponse = GetClientConfig();
            ClientConfigModel clientConfigModel = clientConfigResponse?.GetClientConfigModel("mixpanelStartUsingQCSUserId");
            // With no response or no matching key, the existing switch value stays and nothing is
            // written.
            if (clientConfigModel != null)
            {
                string configValue = clientConfigModel.ConfigValue;

                // Any value other than a parseable true or false leaves the flag false, so the
                // switch becomes "0".
                _ = bool.TryParse(configValue, out bool mixpanelStartUsingQCSUserId);

                resultValue = mixpanelStartUsingQCSUserId ? "1" : "0";
                qWin32Ini.Write("Switch", resultValue, "Mixpanel");
            }
            // True only when the stored value changed, e.g. "0" to "1"; writing the same value
            // returns false.
            return originalValue != resultValue;
        }

        /// <summary>
        /// Gets the client configuration.
        /// </summary>
        /// <returns>The client configuration.</returns>
        /// <param name="clientType"></param>
        /// <param name="userSpecific"></param>
        /// <param name="reset"></param>
        public ClientConfigResponse GetClientConfig(string clientType = "ALL", bool userSpecific = false, bool reset = false)
        {
            // The check, fetch and add run under one lock so two callers cannot both add the same
            // key, which would throw.
            lock (syncObject)
            {
                if (reset)
                {
                    clientConfigResponse.Clear();
                }

                if (!clientConfigResponse.ContainsKey(clientType))
                {
                    // The network call runs inside the lock, so other callers wait for up to the
                    // request timeout.
                    clientConfigResponse.Add(clientType, ClientConfigRestClient.GetClientConfigInternal(clientType, userSpecific));
                }
                return clientConfigResponse[clientType];
            }
        }

        /// <summary>
        /// Fetches the Windows client configuration again, dropping what was kept.
        /// </summary>
        public void ReloadClientConfigData()
        {
            GetClientConfig("WINDOWS", false, true);
        }

        /// <summary>
        /// True once a configuration for this client type has been fetched and kept (a failed
        /// fetch keeps none).
        /// </summary>
        public bool IsClientConfigDownloaded(string clientType)
        {
            lock (syncObject)
            {
                return clientConfigResponse.ContainsKey(clientType) && clientConfigResponse[clientType] != null;
            }
        }

        /// <summary>
        /// The hotfix targeting of the "PatchConfig" entry; null when there is no such entry.
        /// </summary>
        public HotfixPatchModel GetHotfixConfig()
        {
            return GetConfigObject<PatchConfigModel>("PatchConfig")?.HotfixPatchModel;
        }

        /// <summary>
        /// The patch rollout decision of the "PatchConfig" entry; with no such entry nothing gates
        /// the patch, as with its useConfig off.
        /// </summary>
        public bool IsUserEligibleForPatchUpdate()
        {
            PatchConfigModel patchConfig = GetConfigObject<PatchConfigModel>("PatchConfig");
            return patchConfig == null || patchConfig.IsUserEligibleForPatchUpdate();
        }

        /// <summary>
        /// The least allowed release of the "PatchConfig" entry; 0 when there is no such entry.
        /// </summary>
        public int GetLeastAllowedReleaseNumber()
        {
            PatchConfigModel patchConfig = GetConfigObject<PatchConfigModel>("PatchConfig");
            return patchConfig == null ? 0 : patchConfig.LeastAllowedVersion;
        }

        /// <summary>
        /// The "WindowsConfig" entry; an empty one (no portfolio data, no extension id) when there is
        /// none, so callers can read it at once.
        /// </summary>
        public WindowsConfigModel GetWindowsConfig()
        {
            return GetConfigObject<WindowsConfigModel>("WindowsConfig") ?? new WindowsConfigModel();
        }

        /// <summary>
        /// The "FeatureFeedback" entry; a disabled one with no features when there is none.
        /// </summary>
        public FeatureFeedbackModel GetFeatureFeedbackModel()
        {
            return GetConfigObject<FeatureFeedbackModel>("FeatureFeedback") ?? new FeatureFeedbackModel();
        }

        /// <summary>
        /// "ofx.redirect.enabled"; false when absent or not true/false.
        /// </summary>
        public bool IsOfxRedirectEnabled()
        {
            return GetConfigFlag("ofx.redirect.enabled");
        }

        /// <summary>
        /// "lifehub.intro.enabled"; false when absent or not true/false.
        /// </summary>
        public bool IsLifeHubIntroEnabled()
        {
            return GetConfigFlag("lifehub.intro.enabled");
        }

        /// <summary>
        /// True when the bank id is in the JSON list "deduping.excluded_bids", e.g. "[1234,5678]";
        /// false when the list is absent or unreadable.
        /// </summary>
        public bool IsDedupingExcludedForThisBid(int bid)
        {
            List<int> excludedBids = GetConfigObject<List<int>>("deduping.excluded_bids");
            return excludedBids != null && excludedBids.Contains(bid);
        }

        /// <summary>
        /// "synclog.file_size_limit"; 0 when absent or not a number.
        /// </summary>
        public int GetSyncLogFileSizeLimit()
        {
            return GetConfigNumber("synclog.file_size_limit");
        }

        /// <summary>
        /// "patch.min_supported_version"; 0 when absent or not a number.
        /// </summary>
        public int GetMinSupportedPatchVersion()
        {
            return GetConfigNumber("patch.min_supported_version");
        }

        /// <summary>
        /// "account_matching.chars_length"; 0 when absent or not a number.
        /// </summary>
        public int GetAccountMatchingCharsLength()
        {
            return GetConfigNumber("account_matching.chars_length");
        }

        /// <summary>
        /// The value of the key in the kept Windows configuration (fetched on first use); null when
        /// there is no configuration or no such key.
        /// </summary>
        private string GetConfigValue(string configKey)
        {
            return GetClientConfig("WINDOWS", false, false)?.GetClientConfigModel(configKey)?.ConfigValue;
        }

        private bool GetConfigFlag(string configKey)
        {
            _ = bool.TryParse(GetConfigValue(configKey), out bool flag);
            return flag;
        }

        private int GetConfigNumber(string configKey)
        {
            _ = int.TryParse(GetConfigValue(configKey), out int number);
            return number;
        }

        /// <summary>
        /// The key's JSON value read as T; null when absent, blank or unreadable (logged).
        /// </summary>
        private T GetConfigObject<T>(string configKey) where T : class
        {
            string configValue = GetConfigValue(configKey);
            if (string.IsNullOrWhiteSpace(configValue))
            {
                return null;
            }
            try
            {
                return JsonConvert.DeserializeObject<T>(configValue);
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData($"Client config {configKey} could not be read: {ex.Message}", logType.Error);
                return null;
            }
        }

        private readonly static ClientConfigHelper clientConfigHelper = new ClientConfigHelper();
        private readonly Dictionary<string, ClientConfigResponse> clientConfigResponse;
        private readonly object syncObject = new object();
    }
}
