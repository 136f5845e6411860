/*
 * Gathers TSM entries from the client configuration service and returns those that apply as a JSON
 * array string. When offline, or when none apply, it returns an empty string. It fetches the
 * WINDOWS configuration and keeps non-deleted records in the "tsm" group, matched
 * case-insensitively. Each record is deserialized into TsmData, stamped with the record's id and
 * key, and run through ShouldShowTsm, which also appends query parameters to the Url of every kept
 * entry. IsUserSignedIn separately asks the OAuth service whether the session is valid.
 */
using Intuit.VALRENO.Features.Common.Utility;
using EvmeFen.ClientConfig;
using EvmeFen.ClientConfig.Model;
using Intuit.VALRENO.Features.Tsm.Model;
using Intuit.Dalvevik.Quicken.Interface;
using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Services;
using Intuit.Dalvevik.Services.Authentication;
using CyroLix.Authentication;
using Intuit.Dalvevik.Services.Mixpanel;
using CyroLix.SubscriptionInfo;
using Intuit.VALRENO.Features.ClientConfig.Enum;
using Newtonsoft.Json;


namespace Intuit.VALRENO.Features.Tsm
{
    public static class TsmHelper
    {

        /// <summary>
        /// make a web service call and gets TSM Data
        /// </summary>
        /// <param name="skuId"></param>
        /// <returns></returns>
        public static string ShowTsmDialog(uint skuId)
        {
            //no internet skip the tsm
            if (!UtilityClass.IsConnectedToInternet())
            {
                return string.Empty;
            }
          
            List<TsmData> tsmDataList = new List<TsmData>();
            ClientConfigResponse configResponse = ClientConfigHelper.Instance.GetClientConfig("WINDOWS", false, false);
            TsmData tsmData = null;
            if (configResponse != null)
            {
                foreach (var configData in configResponse.ConfigCollection)
                {
                    if (!configData.IsDeleted)
                    {
                        if (string.Compare(configData.GroupName, "tsm", StringComparison.CurrentCultureIgnoreCase) == 0)
                        {
                            try
                            {
                                // A record whose value fails to deserialize is skipped without
                                // affecting the others. A literal JSON null yields null, which the
                                // next check filters out.
                                tsmData = JsonConvert.DeserializeObject<TsmData>(configData.ConfigValue);
                            }
                            catch (Exception)
                            {
                                continue;
                            }
                            if (null != tsmData)
                            {
                                // The record's own id and key overwrite any values from the JSON.
                                // ShouldShowTsm relies on ConfigId to find this entry's repush
                                // count in the ini file.
                                tsmData.ConfigId = configData.ConfigId;
                                tsmData.ConfigName = configData.ConfigKey;
                                if (tsmData.ShouldShowTsm(skuId))
                                {
                                    tsmDataList.Add(tsmData);
                                }
                            }
                        }
                    }
                }
            }
        
            if (tsmDataList.Count > 0)
            {
                // Serialization also writes the computed getters such as browserWidth,
                // browserHeight, remindMeLater and needsAuthToken. IsAutoSignInNeeded is marked
                // JsonIgnore and is left out.
                return JsonConvert.SerializeObject(tsmDataList);
            }
            else
            {
                return string.Empty;
            }           
        }


        /// <summary>
        /// Can we show the TSM by checking if the user is signin
        /// </summary>
        /// <returns>True/False</returns>
        public static bool IsUserSignedIn()
        {
            IOAuthServices oAuthServices = IoC.Resolve<IOAuthServices>("Intuit.Dalvevik.Services.Authentication.IOAuthServices");
            return oAuthServices.IsSessionValid(true);
        }
    }
}
