using EvmeFen.ClientConfig.Model;
using EvmeFen.ClientConfig.RestClient;
using Garmevo.Interface.IniReader;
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

        private readonly static ClientConfigHelper clientConfigHelper = new ClientConfigHelper();
        private readonly Dictionary<string, ClientConfigResponse> clientConfigResponse;
        private readonly object syncObject = new object();
    }
}
