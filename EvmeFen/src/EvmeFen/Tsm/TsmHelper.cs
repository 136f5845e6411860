/*
 * Builds the JSON list of TSM entries that apply to this install. When online, it fetches the
 * client config for "WINDOWS" and deserializes each non-deleted entry in the "tsm" group into
 * TsmData. It stamps each one with its config id and key and keeps those that pass ShouldShowTsm.
 * The survivors are serialized back into a JSON array that includes the query parameters
 * ShouldShowTsm appended to their URLs. No connection, no response or no surviving entry yields an
 * empty string. IsUserSignedIn separately asks the OAuth service whether the session is valid.
 */
#region Namespaces

using System.Collections.Generic;
using Intuit.Dalvevik.Services.Mixpanel;
using EvmeFen.Tsm.Model;
using Garmevo.Interface;
using CyroLix.Authentication;
using Newtonsoft.Json;
using System;
using EvmeFen.ClientConfig;
using EvmeFen.ClientConfig.Model;
using EvmeFen.Common.Utility;

#endregion
namespace EvmeFen.Tsm
{
    public static class TsmHelper
    {
        // This function is passed a SKU Id and returns a string containing a Json array
        // of each TSM dictionary that is valid.
        public static string ShowTsmDialog(uint skuId)
        {
            if (!UtilityClass.IsConnectedToInternet())
            {
                return string.Empty;
            }

            List<TsmData> lTsmData = new List<TsmData>();

            // Query Client Config for TSM entries
            ClientConfigResponse objResponse = ClientConfigHelper.Instance.GetClientConfig("WINDOWS", false /* bLocaleSpecific*/, false /*bMappings*/);
            // A null response is treated the same as a config with no matching entries.
            if (objResponse != null)
            {
                TsmData tsmData = null;
                foreach (ClientConfigModel configModel in objResponse.ConfigCollection)
                {
                    if (false == configModel.IsDeleted && String.Compare(configModel.GroupName, "tsm", StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        // A malformed entry is skipped rather than ending the loop; resetting
                        // tsmData to null keeps the previous entry from being checked again.
                        try
                        {
                            tsmData = JsonConvert.DeserializeObject<TsmData>(configModel.ConfigValue);
                        }
                        catch (Exception)
                        {
                            tsmData = null;
                        }

                        if (tsmData != null)
                        {
                            // These overwrite any "id" and "configName" from the JSON and must be
                            // set before ShouldShowTsm, whose repush lookup in the ini file is
                            // keyed by ConfigId.
                            tsmData.ConfigId = configModel.ConfigId;
                            tsmData.ConfigName = configModel.ConfigKey;
                            if (tsmData.ShouldShowTsm(skuId))       // Show TSM dialog?
                            {
                                lTsmData.Add(tsmData);
                            }
                        }
                    }
                }
            }

            if (lTsmData.Count > 0)
            {
                // The output also contains the computed properties that carry JsonProperty, such
                // as browserWidth, browserHeight and remindMeLater.
                return JsonConvert.SerializeObject(lTsmData);
            }

            return string.Empty;
        }

        public static bool IsUserSignedIn()
        {
            var authService = IoC.Resolve<IOAuthServices>("CyroLix.Authentication.IOAuthServices");
            return authService.IsSessionValid(true);
        }
    }
}
