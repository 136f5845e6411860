/*
 * Keeps a per-user preferences JSON document in step with which datasets have ROC turned on. Each
 * public method reads the whole document through FetchUserPreferences. The writers then edit the
 * rocInfo object in place and PUT the entire document back through SaveUserPreferences, so keys
 * they do not touch are sent back as received. rocInfo.rocEnabledDatasetList holds dataset IDs,
 * and rocInfo.resetDatasetInfo holds {old, new} pairs recording one dataset ID being replaced by
 * another. Public methods turn failures and exceptions into false or an empty array instead of
 * throwing.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EvmeFen.Common.RestClient;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.Net;

namespace EvmeFen.RetailOrderCategorization
{
    /// <summary>
    /// Helper class for ROC (Retail Order Categorization) GET/PUT user preferences operations.
    /// </summary>
    public class ROCPreferenceService
    {
        /// <summary>
        /// Add current dataset_id to rocEnabledDatasetList via GET → modify → PUT
        /// </summary>
        public static bool UpdateROCUserPreference()
        {
            // Any exception, such as a failed IoC resolve or a body JObject.Parse cannot read as
            // an object, is logged and turned into false.
            try
            {
                var qcsAuth = IoC.Resolve<Intuit.Dalvevik.Quicken.Interface.App.IAuth>("Garmevo.Interface.Auth.IAuth");
                // The ID comes from the auth service rather than a parameter. It is compared as
                // text against each list entry's ToString().
                string currentDatasetID = qcsAuth.GetQCSDatasetID().ToString();

                // Null means the GET failed. An empty body instead yields an empty JObject, which
                // leads into the create-rocInfo branch below.
                JObject preferences = FetchUserPreferences();
                if (preferences == null)
                {
                    IoC.Resolve<Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport")
                       .LogData("ROCPreferenceService::UpdateROCUserPreference - GET preferences failed", logType.Error);
                    return false;
                }

                // The 'as' casts treat a missing or wrongly typed rocInfo or list as absent, so it
                // is rebuilt rather than throwing.
                JObject rocInfo = preferences["rocInfo"] as JObject;
                if (rocInfo != null)
                {
                    JArray datasetList = rocInfo["rocEnabledDatasetList"] as JArray;
                    if (datasetList != null)
                    {
                        foreach (var item in datasetList)
                        {
                            // Already present: returns true without a PUT, so repeated calls write
                            // nothing. Matching is exact, case-sensitive string equality.
                            if (item.ToString() == currentDatasetID)
                            {
                                return true;
                            }
                        }
                        // This mutates the JArray inside preferences, so the PUT below carries the
                        // change. Example: list ["11"] and current ID "22" become ["11","22"].
                        datasetList.Add(currentDatasetID);
                    }
                    else
                    {
                        rocInfo["rocEnabledDatasetList"] = new JArray(currentDatasetID);
                    }
                }
                else
                {
                    // rocInfo doesn't exist, create it
                    rocInfo = new JObject();
                    rocInfo["rocEnabledDatasetList"] = new JArray(currentDatasetID);
                    preferences["rocInfo"] = rocInfo;
                }

                // The whole document is written back. SaveUserPreferences treats HTTP 200 or 201
                // as success.
                bool putSuccess = SaveUserPreferences(preferences);
                if (putSuccess)
                {
                    return true;
                }

                IoC.Resolve<Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport")
                   .LogData("ROCPreferenceService::UpdateROCUserPreference - PUT preferences failed", logType.Error);
                return false;
            }
            catch (Exception ex)
            {
                IoC.Resolve<Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport")
                   .LogData("ROCPreferenceService::UpdateROCUserPreference - Exception: " + ex.Message, logType.Error);
                return false;
            }
        }

        /// <summary>
        /// Check if ROC is enabled for the given dataset.
        /// Returns true if datasetId exists in rocEnabledDatasetList.
        /// Returns false if datasetId doesn't exist, datasetId is empty/null/0, or an error occurs.
        /// </summary>
        public static bool IsROCEnabledForDataset(string datasetId)
        {
            try
            {
                // A blank ID or "0" returns false before any network call.
                if (string.IsNullOrWhiteSpace(datasetId) || datasetId == "0")
                {
                    return false;
                }

                JObject preferences = FetchUserPreferences();
                if (preferences == null)
                {
                    return false;
                }

                // A failed GET returns false here without logging; only exceptions are logged.
                return IsDatasetInEnabledList(preferences, datasetId);
            }
            catch (Exception ex)
            {
                IoC.Resolve<Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport")
                   .LogData("ROCPreferenceService::IsROCEnabledForDataset - Exception: " + ex.Message, logType.Error);
                return false;
            }
        }

        /// <summary>
        /// Helper method to check if a dataset ID exists in the rocEnabledDatasetList.
        /// </summary>
        private static bool IsDatasetInEnabledList(JObject preferences, string datasetId)
        {
            // A missing rocInfo, a missing list, or a list that is not a JArray all give false.
            JArray datasetList = preferences["rocInfo"]?["rocEnabledDatasetList"] as JArray;
            if (datasetList == null)
            {
                return false;
            }

            foreach (var item in datasetList)
            {
                // Linear scan with an exact string match on each entry's ToString(), the same rule
                // UpdateROCUserPreference uses.
                if (item.ToString() == datasetId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check if the current dataset is present as a "new" value in rocInfo.resetDatasetInfo
        /// AND is present in rocEnabledDatasetList.
        /// Returns false if datasetId is empty/null/0, if the arrays don't exist, or if an error occurs.
        /// </summary>
        public static bool IsDatasetReset(string currentDatasetId)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(currentDatasetId) || currentDatasetId == "0")
                {
                    return false;
                }

                JObject preferences = FetchUserPreferences();
                if (preferences == null)
                {
                    return false;
                }

                // Entries are expected to be {old, new} objects. Non-object entries are skipped by
                // the 'as' cast below.
                JArray resetDatasetInfo = preferences["rocInfo"]?["resetDatasetInfo"] as JArray;
                if (resetDatasetInfo == null)
                {
                    return false;
                }

                foreach (var item in resetDatasetInfo)
                {
                    JObject resetEntry = item as JObject;
                    if (resetEntry != null)
                    {
                        var newValue = resetEntry["new"]?.ToString();
                        // Only the 'new' side is matched, and a match counts only if that ID is
                        // also enabled. Example: resetDatasetInfo [{old:"11",new:"22"}] with list
                        // ["22"] and ID "22" gives true; with list ["11"] it gives false.
                        if (newValue == currentDatasetId)
                        {
                            return IsDatasetInEnabledList(preferences, currentDatasetId);
                        }
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                IoC.Resolve<Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport")
                   .LogData("ROCPreferenceService::IsDatasetReset - Exception: " + ex.Message, logType.Error);
                return false;
            }
        }

        /// <summary>
        /// Append a new entry to rocInfo.resetDatasetInfo array with old and new dataset IDs,
        /// and replace the old dataset ID with the new one in rocEnabledDatasetList.
        /// </summary>
        public static bool AppendResetDatasetInfo(string oldDatasetId, string newDatasetId)
        {
            try
            {
                // Both IDs must be non-blank and not "0", otherwise nothing is fetched or written.
                if (string.IsNullOrWhiteSpace(oldDatasetId) || oldDatasetId == "0" ||
                    string.IsNullOrWhiteSpace(newDatasetId) || newDatasetId == "0")
                {
                    return false;
                }

                JObject preferences = FetchUserPreferences();
                if (preferences == null)
                {
                    IoC.Resolve<Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport")
                       .LogData("ROCPreferenceService::AppendResetDatasetInfo - GET preferences failed", logType.Error);
                    return false;
                }

                // Only an enabled old ID can be replaced; otherwise false is returned with no
                // write. A true result here also means rocInfo is an object and the list is a
                // JArray, which the hard casts below rely on.
                if (!IsDatasetInEnabledList(preferences, oldDatasetId))
                {
                    return false;
                }

                JObject rocInfo = (JObject)preferences["rocInfo"];
                JArray datasetList = (JArray)rocInfo["rocEnabledDatasetList"];

                // A missing array is created and attached to rocInfo, so the appended entry is
                // included in the PUT.
                JArray resetDatasetInfo = rocInfo["resetDatasetInfo"] as JArray;
                if (resetDatasetInfo == null)
                {
                    resetDatasetInfo = new JArray();
                    rocInfo["resetDatasetInfo"] = resetDatasetInfo;
                }

                foreach (var item in resetDatasetInfo)
                {
                    JObject existingEntry = item as JObject;
                    if (existingEntry != null)
                    {
                        var oldVal = existingEntry["old"]?.ToString();
                        var newVal = existingEntry["new"]?.ToString();
                        // An identical old/new pair already recorded returns true before
                        // rocEnabledDatasetList is changed and without any PUT.
                        if (oldVal == oldDatasetId && newVal == newDatasetId)
                        {
                            return true;
                        }
                    }
                }

                // The new pair goes at the end, so earlier pairs remain. A pair with the same old
                // ID but a different new ID is still appended.
                var resetEntry = new JObject();
                resetEntry["old"] = oldDatasetId;
                resetEntry["new"] = newDatasetId;
                resetDatasetInfo.Add(resetEntry);

                // Only the first matching entry is replaced, in place, so list order is kept.
                // Example: ["11","33"] with old "11" and new "22" becomes ["22","33"]. If the new
                // ID was already listed, it then appears twice.
                for (int i = 0; i < datasetList.Count; i++)
                {
                    if (datasetList[i].ToString() == oldDatasetId)
                    {
                        datasetList[i] = newDatasetId;
                        break;
                    }
                }

                // The appended pair and the list replacement travel together in a single PUT of
                // the whole document.
                bool putSuccess = SaveUserPreferences(preferences);
                if (putSuccess)
                {
                    return true;
                }

                IoC.Resolve<Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport")
                   .LogData("ROCPreferenceService::AppendResetDatasetInfo - PUT preferences failed", logType.Error);
                return false;
            }
            catch (Exception ex)
            {
                IoC.Resolve<Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport")
                   .LogData("ROCPreferenceService::AppendResetDatasetInfo - Exception: " + ex.Message, logType.Error);
                return false;
            }
        }

        /// <summary>
        /// Returns all dataset IDs in rocInfo.rocEnabledDatasetList.
        /// </summary>
        public static string[] GetROCEnabledDatasets()
        {
            try
            {
                // GET failures and exceptions both yield an empty array, and neither is logged.
                JObject preferences = FetchUserPreferences();
                if (preferences == null)
                {
                    return new string[0];
                }

                JArray datasetList = preferences["rocInfo"]?["rocEnabledDatasetList"] as JArray;
                if (datasetList == null)
                {
                    return new string[0];
                }

                string[] result = new string[datasetList.Count];
                for (int i = 0; i < datasetList.Count; i++)
                {
                    // Each entry is converted with ToString(), so numeric entries come back as
                    // their text form.
                    result[i] = datasetList[i].ToString();
                }

                return result;
            }
            catch
            {
                return new string[0];
            }
        }

        /// <summary>
        /// Fetch user preferences from the ROC API (GET /preferences/user).
        /// Returns parsed JObject on success (including an empty JObject for an empty body), null on HTTP failure.
        /// </summary>
        private static JObject FetchUserPreferences()
        {
            RestClientServiceHandler restClientServiceHandler = new RestClientServiceHandler(false);
            // Trailing slashes on the base URL are trimmed before "/preferences/user" is added, so
            // base "X/" gives "X/preferences/user". A null base concatenates as empty, leaving
            // just "/preferences/user".
            string preferencesUrl = ServiceEndpoints.Instance.ServiceBaseUrl?.TrimEnd('/') + "/preferences/user";
            WebResult webResult = restClientServiceHandler.MakeHttpsRequest(
                preferencesUrl,
                HttpsMethod.Get, "", "*/*", "", true, "", false);

            // Success is a status numerically equal to HTTP 200, compared through a cast to
            // WebExceptionStatus. Any other status, or no result, returns null so callers can tell
            // a failed GET from an empty document.
            if (webResult == null || webResult.StatusCode != (System.Net.WebExceptionStatus)System.Net.HttpStatusCode.OK)
            {
                return null;
            }

            if (!string.IsNullOrWhiteSpace(webResult.Response))
            {
                // A body that is not valid JSON, or whose root is not an object, throws here. The
                // public callers catch it.
                return JObject.Parse(webResult.Response);
            }

            return new JObject();
        }

        /// <summary>
        /// Save user preferences via PUT /preferences/user.
        /// </summary>
        private static bool SaveUserPreferences(JObject preferences)
        {
            RestClientServiceHandler restClientServiceHandler = new RestClientServiceHandler(false);
            // Uses the same endpoint as FetchUserPreferences.
            string preferencesUrl = ServiceEndpoints.Instance.ServiceBaseUrl?.TrimEnd('/') + "/preferences/user";
            WebResult webResult = restClientServiceHandler.MakeHttpsRequest(
                preferencesUrl,
                HttpsMethod.Put, preferences.ToString(Formatting.None), "*/*", "", true, "", false);

            // 200 and 201 both count as success, and a null result counts as failure. Exceptions
            // are not caught here; they propagate to the calling method's catch.
            return webResult != null &&
                   (webResult.StatusCode == (System.Net.WebExceptionStatus)System.Net.HttpStatusCode.OK ||
                    webResult.StatusCode == (System.Net.WebExceptionStatus)System.Net.HttpStatusCode.Created);
        }
    }
}
