/*
 * Builds the operand name/value list that goes out as the "dataItems" JSON array.
 * PopulateDataItems walks the requested operands in order and, for each name it knows, appends a
 * DataItem: product, version and client values are read at once, while eight account-related
 * operands take their values either from the caller's arguments or, in async mode, from the
 * message queue. Async mode needs both the caller's flag and an ini setting. Queued operands are
 * sent as numeric ids 1 to 8, the thread blocks until the queue marks the request done, and the
 * results are mapped back to names and appended after every directly filled item.
 */
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Intuit.VALRENO.Features.MessageQueue;
using System.Threading;
using System.Runtime.InteropServices;
using System;

namespace Intuit.VALRENO.Features.Mcp.Model
{
    public class DataItems
    {
        /// <summary>
        /// PopulateDataItems replaces this list on every call, so items from an earlier call are
        /// dropped.
        /// </summary>
        [JsonProperty("dataItems")]
        public List<DataItem> DataItemsCollection { get; set; }

        /// <summary>
        /// Win32 call that reads one key from an ini file, copying at most Size characters into
        /// RetVal and falling back to Default when the key or file is missing.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string Section, string Key, string Default, StringBuilder RetVal, int Size, string FilePath);

        /// <summary>
        /// Returns true when the Async key in the MCP section of mcp.ini under the common
        /// application data folder reads "1". Because the default passed is also "1", a missing
        /// file or key gives true; any other value, such as "0", turns async mode off.
        /// </summary>
        private bool IsAsyncMode()
        {
            // Capacity matches the 255 passed as Size, so the native call is told the real buffer
            // length.
            StringBuilder returnValue = new StringBuilder(255);
            string dir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            dir += @"\Quicken\Inet\Common\Localweb\Mcp\mcp.ini";
            GetPrivateProfileString("MCP", "Async", "1", returnValue, 255, dir);
            return returnValue.ToString() == "1";
        }

        /// <summary>
        /// The string and bool arguments are used only for operands filled synchronously. A name
        /// matching no branch adds nothing, and a name listed twice adds two items. Example:
        /// operands clientType, bills and hasBudget in async mode first give [clientType=WINDOWS]
        /// with ids [3, 4] queued; bills and hasBudget are then appended from the queue results.
        /// </summary>
        public void PopulateDataItems(
            bool isAsync,
            Operands operands,
            string strFiList,
            string strAggregationType,
            string strBillsType,
            bool budgetExist,
            string strAccountType,
            string strLastAggregationError,
            string strDcList,
            string strEwcList)
        {

            // The caller's request for async mode is honoured only if the ini setting also allows
            // it.
            isAsync = isAsync && IsAsyncMode();

            // Ids queued here must match the cases of the switch below, which turns them back into
            // operand names.
            List<int> asyncIdsList = new List<int>();

            DataItemsCollection = new List<DataItem>();
            foreach (Operand operand in operands.OperandsCollection)
            {
                if (operand.Name == "productYear")
                {
                    // Sends the helper's year only when it is exactly "2017"; every other value,
                    // including null, is sent as SUBSCRIPTION.
                    DataItemsCollection.Add(
                        (Intuit.Dalvevik.Services.Mixpanel.MixpanelHelper.Instance.QuickenYear == "2017") ? BuildDataItem("productYear", Intuit.Dalvevik.Services.Mixpanel.MixpanelHelper.Instance.QuickenYear) : BuildDataItem("productYear", "SUBSCRIPTION"));
                }
                else if (operand.Name == "entitlementId")
                {
                    // A new subscription service is created for each entitlementId operand, and
                    // SkuName is read only after its offline export call has run.
                    CyroLix.SubscriptionInfo.SubscriptionClientService subscrService = new CyroLix.SubscriptionInfo.SubscriptionClientService(true);
                    subscrService.ExportProductInformationSubscrRequestOffline();
                    DataItemsCollection.Add(BuildDataItem("entitlementId", subscrService.SkuName));
                }
                else if (operand.Name == "version")
                {
                    DataItemsCollection.Add(BuildDataItem("version", Intuit.Dalvevik.Services.Mixpanel.MixpanelHelper.Instance.AppBuildNumber));
                }
                else if (operand.Name == "release")
                {
                    DataItemsCollection.Add(BuildDataItem("release", Intuit.Dalvevik.Services.Mixpanel.MixpanelHelper.Instance.ReleaseKeyTSM));
                }
                else if (operand.Name == "clientType")
                {
                    DataItemsCollection.Add(BuildDataItem("clientType", "WINDOWS"));
                }
                else if (operand.Name == "fiIdentifiers")
                {
                    // In async mode the strFiList argument is ignored and id 1 is queued instead;
                    // the seven operands that follow use the same pattern with ids 2 to 8.
                    if (isAsync)
                    {
                        asyncIdsList.Add(1);
                    }
                    else
                    {
                        DataItemsCollection.Add(BuildDataItem("fiIdentifiers", strFiList));
                    }
                }
                else if (operand.Name == "aggregationTypes")
                {
                    if (isAsync)
                    {
                        asyncIdsList.Add(2);
                    }
                    else
                    {
                        DataItemsCollection.Add(BuildDataItem("aggregationTypes", strAggregationType));
                    }
                }
                else if (operand.Name == "bills")
                {
                    if (isAsync)
                    {
                        asyncIdsList.Add(3);
                    }
                    else
                    {
                        DataItemsCollection.Add(BuildDataItem("bills", strBillsType));
                    }
                }
                else if (operand.Name == "hasBudget")
                {
                    if (isAsync)
                    {
                        asyncIdsList.Add(4);
                    }
                    else
                    {
                        // Sent as a bool here, so it serializes as JSON true or false; the async
                        // path sends this operand's value as the string the queue returned.
                        DataItemsCollection.Add(BuildDataItem("hasBudget", budgetExist));
                    }
                }
                else if (operand.Name == "accountTypes")
                {
                    if (isAsync)
                    {
                        asyncIdsList.Add(5);
                    }
                    else
                    {
                        DataItemsCollection.Add(BuildDataItem("accountTypes", strAccountType));
                    }
                }
                else if (operand.Name == "lastAggregationErrorCodes")
                {
                    if (isAsync)
                    {
                        asyncIdsList.Add(6);
                    }
                    else
                    {
                        DataItemsCollection.Add(BuildDataItem("lastAggregationErrorCodes", strLastAggregationError));
                    }
                }
                else if (operand.Name == "dcFiIdentifiers")
                {
                    if (isAsync)
                    {
                        asyncIdsList.Add(7);
                    }
                    else
                    {
                        DataItemsCollection.Add(BuildDataItem("dcFiIdentifiers", strDcList));
                    }
                }
                else if (operand.Name == "ewcFiIdentifiers")
                {
                    if (isAsync)
                    {
                        asyncIdsList.Add(8);
                    }
                    else
                    {
                        DataItemsCollection.Add(BuildDataItem("ewcFiIdentifiers", strEwcList));
                    }
                }
            }
            // The queue is touched only when at least one operand was deferred, so a sync call, or
            // an async call naming none of the eight, never waits.
            if (asyncIdsList.Count > 0)
            {
                //Insert the item to the queue and wait for the result to be processed
                MessageQueueData MessageQueueData = new MessageQueueData(asyncIdsList);
                // One request carries all deferred ids, and its MessageQueueId is what the polling
                // loop checks.
                MessageQueue.MessageQueue.Instance.InsertMessage(MessageQueueData);
                // Polls the shared queue once a second; the calling thread stays blocked until
                // AreWeThereYet returns true for this request.
                while (!MessageQueue.MessageQueue.Instance.AreWeThereYet(MessageQueueData.MessageQueueId))
                {
                    Thread.Sleep(1000);
                }

                //Queried the getting information and the result is updated in the message queue collection

                foreach (KeyValuePair<int, string> keyValuePair in MessageQueueData.MessagesResult)
                {
                    string keyValue = string.Empty;
                    // Maps each result id back to the operand that queued it, e.g. key 3 gives
                    // bills; the value is appended as the string from MessagesResult.
                    switch (keyValuePair.Key)
                    {
                        case 1:
                            {
                                keyValue = "fiIdentifiers";
                                break;
                            }
                        case 2:
                            {
                                keyValue = "aggregationTypes";
                                break;
                            }
                        case 3:
                            {
                                keyValue = "bills";
                                break;
                            }
                        case 4:
                            {
                                keyValue = "hasBudget";
                                break;
                            }
                        case 5:
                            {
                                keyValue = "accountTypes";
                                break;
                            }
                        case 6:
                            {
                                keyValue = "lastAggregationErrorCodes";
                                break;
                            }
                        case 7:
                            {
                                keyValue = "dcFiIdentifiers";
                                break;
                            }
                        case 8:
                            {
                                keyValue = "ewcFiIdentifiers";
                                break;
                            }
                    }
                    //Append the collection with the received information
                    DataItemsCollection.Add(BuildDataItem(keyValue, keyValuePair.Value));
                }
            }
        }

        /// <summary>
        /// The generic value is stored as object, so the JSON serializer writes it by its runtime
        /// type: a bool as true or false, a string as text.
        /// </summary>
        private DataItem BuildDataItem<T>(string strOperandName, T strOperandValue)
        {
            return new DataItem
            {
                OperandName = strOperandName,
                OperandValue = strOperandValue
            };
        }
    }
}
