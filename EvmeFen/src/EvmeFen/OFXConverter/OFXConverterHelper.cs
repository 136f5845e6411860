using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Linq;
using Garmevo.Interface.Net;
using System.Diagnostics;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using EvmeFen.Common.Utility;
using System.Net;
using System.IO;
using System.Text;
using System.Globalization;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Newtonsoft.Json;
using EvmeFen.OFXConverter.Model;
using CyroLix.ClientConfig.Model;
using CyroLix.Authentication;

namespace EvmeFen.OFXConverter
{
    /// <summary>
    /// OFXConverterHelper
    /// </summary>
    public static class OFXConverterHelper
    {
        private static string baseURL;
        private static bool bDebugOn = false;
        private static bool logInvestmentCalls = true;
        /// <summary>
        /// Payees longer than this are cut to this length before being sent on.
        /// </summary>
        private const int MaxPayeeLength = 31; // After 31 character the query for transaction data breaks

        /// <summary>
        /// Only transactions whose Source is one of these values are kept when filtering by date.
        /// </summary>
        private static readonly String[] sourceTxnType = { "QCS_REFRESH", "QCS_REFRESH_BANK_PENDING",
                                                        "QCS_BATCH_REFRESH", "QCS_BATCH_REFRESH_BANK_PENDING"};

        /// <summary>
        /// GetPrivateProfileString
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <param name="retVal"></param>
        /// <param name="size"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string defaultValue, StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// FlattenException
        /// </summary>
        /// <param name="exception"></param>
        /// <returns></returns>
        public static string FlattenException(Exception exception)
        {
            var stringBuilder = new StringBuilder();
            // Walks the whole InnerException chain so that nested causes are logged as well,
            // outermost first.
            while (exception != null)
            {
                stringBuilder.AppendLine(exception.Message);
                stringBuilder.AppendLine(exception.StackTrace);
                exception = exception.InnerException;
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Gets the OFX Data
        /// </summary>
        /// <param name="bid"></param>
        /// <param name="fiName"></param>
        /// <param name="strAccountIdToACCTIDMap"></param>
        /// <param name="positionsResponsesURL"></param>
        /// <param name="transactionsResponsesURL"></param>
        /// <param name="securitiesResponsesURL"></param>
        /// <param name="balancesResponsesURL"></param>
        /// <param name="numDaysLastDownLoadedOFX">Number of days for download</param>
        /// <param name="asOfTransactions"></param>
        /// <returns></returns>
        public static string GetOFXData(string bid, string fiName, string strAccountIdToACCTIDMap, string positionsResponsesURL,
            string transactionsResponsesURL, string securitiesResponsesURL, string balancesResponsesURL, ulong numDaysLastDownLoadedOFX, out string asOfTransactions)
        {
            // The result stays empty unless all required calls succeed and the data is serialized.
            var ofxData = string.Empty;
            asOfTransactions = String.Empty;
            bool success = false;
            try
            {
                // Using Bulls eye API. Bullseye doesnt want us to prefix the baseURL coz of some BVT errors (happens only if they provide baseURL defined by us - non prefixed)
                var iNetFolderPath = UtilityClass.GetINETFolderPath();
                iNetFolderPath = iNetFolderPath + "\\Common\\Localweb\\Bullseye\\BullseyeURL.ini";
                if (File.Exists(iNetFolderPath))
                {
                    var bDebugSettingBulleye = new StringBuilder(255);
                    GetPrivateProfileString("CloudSync", "DebugLog", "0", bDebugSettingBulleye, 255, iNetFolderPath);
                    // A value that is not a number throws here, and the outer catch then logs the
                    // error and returns empty data.
                    bDebugOn = (1 == Convert.ToInt32(bDebugSettingBulleye.ToString()));
                }

                string invRegInifile = UtilityClass.GetINETFolderPath();
                invRegInifile = invRegInifile + "\\Common\\Localweb\\QCS\\inv3.ini";
                if (File.Exists(invRegInifile))
                {
                    var bDebugSetting = new StringBuilder(255);
                    GetPrivateProfileString("Logging", "Enabled", "1", bDebugSetting, 255, invRegInifile);
                    // Any value other than "1" turns off sync-log entries for the HTTP calls.
                    logInvestmentCalls = bDebugSetting.ToString() == "1";
                }

                var accounts = new Dictionary<string, string>();

                //Accounts are - ';' seperated, ':' seperated between QWAccount and AccountIdToACCTIDMap
                if (!string.IsNullOrEmpty(strAccountIdToACCTIDMap))
                {
                    //First remove the last ';'
                    string strAccountIdToACCTIDMapLocal = strAccountIdToACCTIDMap.Remove(strAccountIdToACCTIDMap.Length - 1, 1);
                    if (!string.IsNullOrEmpty(strAccountIdToACCTIDMapLocal))
                    {
                        var accountToACCTIDMap = strAccountIdToACCTIDMapLocal.Split(';');
                        foreach (string accountToACCTIDMapSingle in accountToACCTIDMap)
                        {
                            var accountFAID = accountToACCTIDMapSingle.Split(':');
                            // A pair without ':' throws IndexOutOfRange, and a repeated account
                            // key throws ArgumentException. Both are caught below and give empty
                            // output.
                            accounts.Add(accountFAID[0], accountFAID[1]);
                        }
                    }
                }
                // Every request URL is this base URL plus a relative path, so the base must be set
                // before any Process call.
                baseURL = Garmevo.Interface.GarmevoConfig.ConfigInfo.Instance.GetQCSBaseURL();

                OFXRequestData ofxRequestData = new OFXRequestData
                {
                    Bid = bid,
                    FiName = fiName,
                    AsOf = DateTime.Now.ToString("MM/dd/yyyy"),
                    AccountIdToACCTIDMap = new List<Dictionary<string, string>> { accounts },
                };

                // The calls are chained: positions, then transactions, then securities, then
                // balances. Securities needs the IDs that come from the positions and transactions
                // already gathered.
                WebResult webResult = ProcessPositionsResponses(positionsResponsesURL, ref ofxRequestData, ref accounts);
                if (webResult?.StatusCode == (WebExceptionStatus)HttpStatusCode.OK)
                {
                    webResult = ProcessTransactionsResponses(transactionsResponsesURL, numDaysLastDownLoadedOFX, ref ofxRequestData, ref asOfTransactions);
                    if (webResult?.StatusCode == (WebExceptionStatus)HttpStatusCode.OK)
                    {
                        webResult = ProcessSecuritiesResponses(securitiesResponsesURL, ref ofxRequestData);
                        //We dont need this service to succeed all the time - so defaulting the below boolean variable to false
                        bool proceedForBalanceCall = false;
                        // A failed securities call stops the balance call. A null result, which
                        // means no IDs were requested, still lets the balance call go ahead.
                        if (webResult?.StatusCode == (WebExceptionStatus)HttpStatusCode.OK)
                        {
                            proceedForBalanceCall = true;
                        }
                        else if (webResult == null)
                        {
                            //User might not have any transactions in the last 30 days - so oFxResData.TransactionsResponses would be null - in that case lets not assume that this call has failed - keep the boolean variable as true
                            proceedForBalanceCall = true;
                        }
                        if (proceedForBalanceCall)
                        {
                            webResult = ProcessBalanceResponses(balancesResponsesURL, ref ofxRequestData);
                            if (webResult?.StatusCode == (WebExceptionStatus)HttpStatusCode.OK)
                            {
                                //Since we are getting bill pay prior to sending to Bullseye - lets sort the data once here
                                ofxRequestData.SortTransactions();
                                ofxData = JsonConvert.SerializeObject(ofxRequestData);
                                success = true;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("OFXConverterHelper::GetOFXData - Exception message " + FlattenException(e), logType.ERROR);
            }
            // On any failure the as-of value is cleared, so callers never get a timestamp without
            // data.
            if (!success)
                asOfTransactions = string.Empty;
            return ofxData;
        }

        /// <summary>
        /// ProcessPositionsResponses
        /// </summary>
        /// <param name="url"></param>
        /// <param name="ofxRequestData"></param>
        /// <param name="accountsDictionary"></param>
        /// <returns></returns>
        private static WebResult ProcessPositionsResponses(string url, ref OFXRequestData ofxRequestData, ref Dictionary<string, string> accountsDictionary)
        {
            WebResult result = null;
            try
            {
                ofxRequestData.PositionsResponses = new List<PositionsResponses>();
                PositionsResponses poResData = null;
                // The limit is added only to the first URL. Later pages use NextLink, which is
                // expected to contain its own query string.
                url += "?limit=500"; // max of 500 resources can be returned in one service execution - so we may need to execute more than one time.
                do
                {
                    result = HttpsRequest(baseURL + url);
                    // If we could not get a response for webservice call - then we can exit straight away
                    if (result?.StatusCode != (WebExceptionStatus)HttpStatusCode.OK)
                        break;

                    // A body that is null or missing Resources or MetaData throws here, and the
                    // error is logged by the catch.
                    poResData = JsonConvert.DeserializeObject<PositionsResponses>(result.Response);
                    // Lets send only the positions that are downloaded in this session - we dont need other resources that the user might have had in QCS
                    List<ResourcePositionsResponses> resourcePosResData = new List<ResourcePositionsResponses>();
                    foreach (ResourcePositionsResponses resPosData in poResData.Resources)
                    {
                        // Only positions for accounts in the map are kept. This is why the map is
                        // built before this call.
                        if (accountsDictionary.ContainsKey(resPosData.AccountId))
                        {
                            resourcePosResData.Add(resPosData);
                        }
                    }
                    poResData.Resources = resourcePosResData;
                    ofxRequestData.PositionsResponses.Add(poResData);
                    // The loop goes on while NextLink is non-empty. A non-OK page leaves that
                    // non-OK result as the return value.
                    if (!string.IsNullOrEmpty(poResData.MetaData.NextLink))
                        url = poResData.MetaData.NextLink;
                } while (poResData != null && !string.IsNullOrEmpty(poResData.MetaData.NextLink));
            }
            catch (Exception e)
            {
                IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("OFXConverterHelper::ProcessPositionsResponses - Exception message " + FlattenException(e), logType.ERROR);
            }
            return result;
        }

        /// <summary>
        /// ProcessTransactionsResponses
        /// </summary>
        /// <param name="url"></param>
        /// <param name="lastDownloadedDays"></param>
        /// <param name="ofxRequestData"></param>
        /// <param name="asOfTransactions"></param>
        /// <returns></returns>
        private static WebResult ProcessTransactionsResponses(string url, ulong lastDownloadedDays, ref OFXRequestData ofxRequestData, ref string asOfTransactions)
        {
            WebResult result = null;
            try
            {
                ofxRequestData.TransactionsResponses = new List<TransactionsResponses>();
                TransactionsResponses txnResData = null;

                // Get the number of days to filter to follow the rule set in the OFX Spec (overriding the lastDownloadedDays)
                // take the passed in value and get the one from [LastOFXDownloadedDays] and take whichever is more restrictive
                // i.e. we want to use 90 days instead of the 100 that was passed in for this lastDownloadedDays
                // also we want to use 5 days instead of 4 if we had 4 indicated in the OFX pending txn download settings file.

                //Take into account the iNET pointing to a setting where we cannot write to the file. Use the one from the Common resource directory
                var iNetFolderPath = UtilityClass.GetINETFolderPath();
                iNetFolderPath = iNetFolderPath + "\\Common\\Localweb\\QCS\\inv3.ini";
                if (File.Exists(iNetFolderPath))
                {
                    var section = "LastOFXDownloadedDays";
                    var numOfDaysToSubtract = "NumOfDays";

                    var bGetDaysSetting = new StringBuilder(255);
                    GetPrivateProfileString(section, numOfDaysToSubtract, "0", bGetDaysSetting, 255, iNetFolderPath);
                    // A non-numeric or negative value throws and ends the whole transaction step.
                    var numDaysForLastOFXDownload = Convert.ToUInt64(bGetDaysSetting.ToString());
                    IQWAppManager AppManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                    if (AppManager != null && AppManager.IgnoreModifiedDateForInvTxn())
                    {
                        var numOfDaysToSubtractOverride = "NumOfDaysForceOverride";
                        var bGetDaysSettingOverride = new StringBuilder(255);
                        // Only when the app manager says to ignore modified dates is the forced
                        // override read, with 90 as its default.
                        GetPrivateProfileString(section, numOfDaysToSubtractOverride, "90", bGetDaysSettingOverride, 255, iNetFolderPath);
                        numDaysForLastOFXDownload = Convert.ToUInt64(bGetDaysSettingOverride.ToString());
                    }

                    // The larger window wins. For example, 30 passed in and 90 from the file gives
                    // 90.
                    if (numDaysForLastOFXDownload > lastDownloadedDays)
                    {
                        lastDownloadedDays = numDaysForLastOFXDownload;
                    }

                }

                do
                {
                    result = HttpsRequest(baseURL + url);
                    // If we could not get a response for webservice call - then we can exit straight away
                    if (result?.StatusCode != (WebExceptionStatus)HttpStatusCode.OK)
                        break;

                    txnResData = JsonConvert.DeserializeObject<TransactionsResponses>(result.Response);
                    if (txnResData.MetaData != null)
                    {
                        // Each page overwrites this, so the value from the last page is the one
                        // the caller gets.
                        asOfTransactions = txnResData.MetaData.AsOf;
                    }
                    // Filter the data based on number of days prior to the current date that was last_downloaded_days
                    if (lastDownloadedDays != 0 && txnResData.Resources != null)
                    {
                        double days = lastDownloadedDays;
                        // The cutoff uses the local current time. With 90 days on the 1st of
                        // April, only entries posted after about the 1st of January are kept.
                        DateTime lastNDaysDateTime = DateTime.Now.AddDays(-days);
                        List<ResourceTransactionsResponses> resourceData = new List<ResourceTransactionsResponses>();
                        foreach (ResourceTransactionsResponses resTxnResData in txnResData.Resources)
                        {
                            // skip the transactions that do not fall within sourceTxnType - 
                            // this should not happen by default since we are already  sending only these transaction types - but to be extra careful
                            if (resTxnResData != null && !string.IsNullOrEmpty(resTxnResData.Source) && sourceTxnType.Contains(resTxnResData.Source))
                            {
                                if (!string.IsNullOrEmpty(resTxnResData.PostedOn))
                                {
                                    DateTime parsedDate;
                                    string format = "yyyy-MM-dd";
                                    // Only dates in exact yyyy-MM-dd form are accepted. Entries
                                    // that fail to parse or have no PostedOn are dropped.
                                    if (DateTime.TryParseExact(resTxnResData.PostedOn, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsedDate))
                                    {
                                        // The comparison is strict, so a date exactly at the
                                        // cutoff is excluded.
                                        if (parsedDate > lastNDaysDateTime)
                                        {
                                            // Bullseye cloud service fails if we send the payee with more than 31 character
                                            if (resTxnResData.Payee != null && resTxnResData.Payee.Length > MaxPayeeLength)
                                            {
                                                // The Payee is truncated on the object itself, so
                                                // the serialized request holds the shortened name.
                                                resTxnResData.Payee = resTxnResData.Payee.Substring(0, MaxPayeeLength);
                                            }
                                            resourceData.Add(resTxnResData);
                                        }
                                    }
                                    else
                                    {
                                        if (bDebugOn)
                                        {
                                            IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("OFXConverterHelper::ProcessTransactionsResponses - Date Invalid : Not a date" + resTxnResData.PostedOn, logType.ERROR);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (bDebugOn)
                                {
                                    IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("OFXConverterHelper::ProcessTransactionsResponses - Date Invalid " + resTxnResData.PostedOn, logType.ERROR);
                                }
                            }
                        }
                        txnResData.Resources = resourceData;
                    }

                    ofxRequestData.TransactionsResponses.Add(txnResData);
                    // A null MetaData ends paging instead of throwing.
                    if (txnResData.MetaData != null && !string.IsNullOrWhiteSpace(txnResData.MetaData.NextLink))
                        url = txnResData.MetaData.NextLink;
                } while (txnResData?.MetaData != null && !string.IsNullOrEmpty(txnResData.MetaData.NextLink));
            }
            catch (Exception e)
            {
                IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("OFXConverterHelper::ProcessTransactionsResponses - Exception message " + FlattenException(e), logType.ERROR);
            }
            return result;
        }

        /// <summary>
        /// GetSecuritiesParam
        /// </summary>
        /// <param name="localSecurityIds"></param>
        /// <returns></returns>
        private static string GetSecuritiesParam(List<string> localSecurityIds)
        {
            // An empty list gives an empty string, so the URL has no query string at all.
            var ResourceIdsParam = "?ids=";
            if (localSecurityIds.Count == 0)
                return string.Empty;

            foreach (string id in localSecurityIds)
            {
                ResourceIdsParam = ResourceIdsParam + id + ",";
            }

            // Removes the trailing comma. For example, ids a and b become "?ids=a,b".
            ResourceIdsParam = ResourceIdsParam.Remove(ResourceIdsParam.Length - 1, 1);
            return ResourceIdsParam;
        }
        /// <summary>
        /// ProcessSecuritiesResponses
        /// </summary>
        /// <param name="url"></param>
        /// <param name="ofxRequestData"></param>
        /// <returns></returns>
        private static WebResult ProcessSecuritiesResponses(string url, ref OFXRequestData ofxRequestData)
        {
            WebResult result = null;

            ofxRequestData.SecuritiesResponses = new List<SecuritiesResponses>();
            try
            {
                List<string> securityIds = new List<string>();
                if (ofxRequestData.TransactionsResponses != null && ofxRequestData.TransactionsResponses.Count > 0)
                {
                    foreach (TransactionsResponses resTxnData in ofxRequestData.TransactionsResponses)
                    {
                        if (resTxnData.Resources != null)
                        {
                            foreach (ResourceTransactionsResponses txnRData in resTxnData.Resources)
                            {
                                if (!string.IsNullOrWhiteSpace(txnRData.LocalSecurityId))
                                {
                                    securityIds.Add(txnRData.LocalSecurityId);
                                }
                            }
                        }
                    }
                }

                if (ofxRequestData.PositionsResponses != null && ofxRequestData.PositionsResponses.Count > 0)
                {
                    foreach (PositionsResponses resPData in ofxRequestData.PositionsResponses)
                    {
                        if (resPData.Resources != null)
                        {
                            foreach (ResourcePositionsResponses posRData in resPData.Resources)
                            {
                                if (!string.IsNullOrWhiteSpace(posRData.LocalSecurityId))
                                {
                                    securityIds.Add(posRData.LocalSecurityId);
                                }
                            }
                        }
                    }
                }
                // there does not seem to be any limit on how many security ids can be sent for this GET call. However, to avoid a really long URI string we should break up the request into smaller chunks
                if (securityIds.Count > 0)
                {
                    int securityInfoBatchSize = 150; // max we can ask for at one time
                    // IDs from transactions and positions often repeat, so they are deduplicated
                    // before batching.
                    List<string> distinctSecurityIds = securityIds.Distinct().ToList();  // also dedupe the Ids first
                    // One batch is always added. For 300 IDs this gives 3 batches of 150, 150 and
                    // 0, and the empty last batch is skipped by the check for zero.
                    int totalbatches = distinctSecurityIds.Count / securityInfoBatchSize;
                    totalbatches++;
                    int amountOfSecurityIdsForBatch = securityInfoBatchSize;
                    for (int curBatch = 0; curBatch < totalbatches; curBatch++)
                    {
                        if (curBatch == totalbatches - 1)
                        {
                            // The last batch takes the remainder. For 320 IDs: 320 - 2*150 = 20.
                            amountOfSecurityIdsForBatch = distinctSecurityIds.Count - (curBatch * amountOfSecurityIdsForBatch);
                        }
                        if (amountOfSecurityIdsForBatch == 0)
                            break;
                        string resourceIdsParam = GetSecuritiesParam(distinctSecurityIds.GetRange(curBatch * securityInfoBatchSize, amountOfSecurityIdsForBatch));
                        // With no IDs no request is made, so the result stays null. The caller
                        // treats null as not a failure.
                        result = HttpsRequest(baseURL + url + resourceIdsParam);
                        // If we could not get a response for webservice call - then we can exit straight away
                        if (result?.StatusCode != (WebExceptionStatus)HttpStatusCode.OK)
                            break;
                        ofxRequestData.SecuritiesResponses.Add(JsonConvert.DeserializeObject<SecuritiesResponses>(result.Response));
                    }
                }
            }
            catch (Exception e)
            {
                IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("OFXConverterHelper::ProcessSecuritiesResponses - Exception message " + FlattenException(e), logType.ERROR);
            }
            return result;
        }

        /// <summary>
        /// MakeProcessBalanceResponses
        /// </summary>
        /// <param name="url"></param>
        /// <param name="ofxRequestData"></param>
        /// <returns></returns>
        private static WebResult ProcessBalanceResponses(string url, ref OFXRequestData ofxRequestData)
        {
            WebResult result = null;
            try
            {
                result = HttpsRequest(baseURL + url);
                if (result?.StatusCode == (WebExceptionStatus)HttpStatusCode.OK)
                    ofxRequestData.BalancesResponses = new List<BalancesResponses> { JsonConvert.DeserializeObject<BalancesResponses>(result.Response) };
            }
            catch (Exception e)
            {
                IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("OFXConverterHelper::ProcessBalanceResponses - Exception message " + FlattenException(e), logType.ERROR);
            }
            return result;
        }

        /// <summary>
        /// HttpsRequest
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private static WebResult HttpsRequest(string url)
        {
            WebResult result = null;
            try
            {
                Endpoint endpoint = new Endpoint
                {
                    Address = url,
                    BasicHttpBinding = new BasicHttpBindingType
                    {
                        Method = "GET",
                        Timeout = 30000,
                        Headers = new BasicHttpBindingTypeHeaders
                        {
                            ContentType = "application/json",
                        }
                    }
                };
                var userId = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth").GetUserID();
                var headers = new List<string>();
                // The user header is always sent. Auth tokens are added only when a session is
                // valid.
                headers.Add("qcs-user-id: " + userId);
                // If the user is signed in (using new auth) then we should populate those tokens in the headers also
                IOAuthServices authServices = IoC.Resolve<IOAuthServices>("CyroLix.Authentication.IOAuthServices");
                // Passing true to the session check is required in this call; it is not a default
                // that can be dropped.
                if (authServices.IsSessionValid(true))
                {
                    string[] tokens = authServices.GetAllHeaderTokens();
                    headers.AddRange(tokens);
                }
                endpoint.BasicHttpBinding.CustomHeaders = headers.ToArray();
                result = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString()).GetResponse(endpoint, false);

                if (bDebugOn)
                {
                    // The file is appended to across calls. Reading result.Response here throws if
                    // result is null, and the catch below logs it.
                    var debugLogFile = new StreamWriter( Path.GetTempPath() + "DebugLog.txt", true);
                    debugLogFile.WriteLine("**************START***************");
                    debugLogFile.WriteLine("Call start at : " + DateTime.Now.ToString("MM/dd/yyyy h:mm tt") + " Endpoint : " + endpoint.Address);
                    debugLogFile.WriteLine("");
                    debugLogFile.WriteLine(result.Response);
                    debugLogFile.WriteLine("");
                    debugLogFile.WriteLine("Call end at : " + DateTime.Now.ToString("MM/dd/yyyy h:mm tt") + " Endpoint : " + endpoint.Address);
                    debugLogFile.WriteLine("**************END***************");
                    debugLogFile.WriteLine("");
                    debugLogFile.Close();
                }
                if (result != null && logInvestmentCalls)
                {
                    string causeObj = String.Empty;
                    if (result.Headers != null)
                    {
                        foreach (String header in headers)
                        {
                            // Headers that contain "Bearer" are left out of the sync log, so
                            // tokens are not written to it.
                            if (!header.Contains("Bearer"))
                                causeObj = causeObj + header + System.Environment.NewLine;
                        }
                        for (int i = 0; i < result.Headers.Count; i++)
                        {
                            String headerKey = result.Headers.GetKey(i);
                            // Only response headers whose names contain "trace" are recorded, to
                            // link log entries with the service's own traces.
                            if (headerKey.Contains("trace"))
                            {
                                String[] hVals = result.Headers.GetValues(headerKey);
                                if (hVals != null && hVals.Length > 0)
                                {
                                    causeObj += headerKey;
                                    foreach (string s in hVals)
                                    {
                                        causeObj += " : " + s;
                                    }
                                }
                            }
                        }
                    }
                    String data = String.Empty;
                    if (!string.IsNullOrWhiteSpace(result.Response))
                        data = result.Response;
                    IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").InsertToSyncLog(url, causeObj, "", data);
                }
            }
            catch (Exception e)
            {
                IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("OFXConverterHelper::MakeHttpsRequest - Exception message " + FlattenException(e), logType.ERROR);
            }

            return result;
        }
    }
}
