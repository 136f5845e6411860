/*
 * Defines the JSON shapes for MCP messaging, mapped through Newtonsoft.Json property names, and
 * builds the data-item list sent with an operand request. RulesType collects client values: a
 * fixed product year and client type, the subscription SKU, build and release numbers, and
 * caller-supplied account lists. DataItems.PopulateDataItems walks the operands the service
 * declares and turns each known name into a DataItem. It takes the value straight from RulesType
 * or, in async mode, queues a flavor code with the message queue and waits for the answers.
 * Messages and Message carry the returned content that the banner view model filters and displays.
 */
using Intuit.Dalvevik.Services.Mixpanel;
using Newtonsoft.Json;
using EvmeFen.Common.Utility;
using EvmeFen.MessageQueue;
using CyroLix;
using CyroLix.SubscriptionInfo;
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Input;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Web;
using EvmeFen.Mcp;

namespace EvmeFen.Mcp.Model
{
    /// <summary>
    /// Values for the operand names that PopulateDataItems recognises. When sent directly, the
    /// list-typed ones are expected as semicolon-terminated strings.
    /// </summary>
    public class RulesType
    {
        #region "Public Properties"
        public string ProductYear { get; set; }
        public string EntitlementId { get; set; }
        public string Version { get; set; }
        public string Release { get; set; }
        public string ClientType { get; set; }
        public string FiList { get; set; }
        public string AggregationType { get; set; }
        public string BillsType { get; set; }
        public bool Budget { get; set; }
        public string AccountType { get; set; }
        public string LastAggregationError { get; set; }
        public string DcFiList { get; set; }
        public string EwcFiList { get; set; }

        #endregion

        #region "Public Functions"

        /// <summary>
        /// RulesType Constructor
        /// </summary>
        /// <param name="fiList"></param>
        /// <param name="aggregationType"></param>
        /// <param name="billsType"></param>
        /// <param name="budget"></param>
        /// <param name="accountType"></param>
        /// <param name="lastAggregationError"></param>
        /// <param name="dcFiList"></param>
        /// <param name="ewcFiList"></param>
        public RulesType(string fiList, string aggregationType, string billsType, bool budget, string accountType, string lastAggregationError, string dcFiList, string ewcFiList)
        {
            // Runs first; the assignments after it set only caller-supplied fields, so both groups
            // keep their values.
            InitalizeOperands();
            FiList = fiList;
            AggregationType = aggregationType;
            BillsType = billsType;
            Budget = budget;
            AccountType = accountType;
            LastAggregationError = lastAggregationError;
            DcFiList = dcFiList;
            EwcFiList = ewcFiList;
        }

        /// <summary>
        /// Public, so it can be run again to refresh the fixed and subscription values without
        /// touching the lists.
        /// </summary>
        public void InitalizeOperands()
        {
            ProductYear = "SUBSCRIPTION";

            // A new service is created on each call with argument true, and SkuName is read only
            // after the offline export request runs.
            SubscriptionClientService subscriptionClientService = new SubscriptionClientService(true);
            subscriptionClientService.ExportProductInformationSubscrRequestOffline();
            EntitlementId = subscriptionClientService.SkuName;
            // Build and release numbers come from the shared Mixpanel helper instance.
            Version = Intuit.Dalvevik.Services.Mixpanel.MixpanelHelper.Instance.AppBuildNumber;
            Release = Intuit.Dalvevik.Services.Mixpanel.MixpanelHelper.Instance.ReleaseKeyTSM;
            ClientType = "WINDOWS";
        }

        #endregion
    }

    /// <summary>
    /// Serialized as the "dataItems" list of operand name and value pairs. PopulateDataItems must
    /// run before the list is read, because only that method creates it.
    /// </summary>
    public class DataItems
    {
        #region "Private member functions"
        /// <summary>
        /// Reads key Async in section MCP of mcp.ini under the INET folder's Common\Localweb\Mcp.
        /// The default "1" applies when the file or key is missing, so async stays on unless the
        /// file sets another value. "0", "true" or "yes" all mean off.
        /// </summary>
        private bool IsAsyncMode()
        {
            StringBuilder bd = new StringBuilder(255);
            string UsersPath = UtilityClass.GetINETFolderPath() + @"\Common\Localweb\Mcp" + "\\mcp.ini";
            GetPrivateProfileString("MCP", "Async", "1", bd, 255, UsersPath);
            return bd.ToString().Equals("1", StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Win32 profile reader from kernel32: copies at most Size characters into RetVal, falling
        /// back to Default.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string Section, string Key, string Default, StringBuilder RetVal, int Size, string FilePath);
        /// <summary>
        /// private member variable to build the data items nodes
        /// </summary>
        /// <param name="operandName"></param>
        /// <param name="operandValue"></param>
        /// <param name="dataType"></param>
        private void PrepareDataItems(string operandName, string operandValue, string dataType)
        {
            // STRING and BOOLEAN values are both passed on as the string given. Any data type
            // other than these and LIST adds no item.
            if (dataType == "STRING" || dataType == "BOOLEAN")
            {
                DataItemsCollection.Add(BuildDataItem(operandName, operandValue));
            }
            else if (dataType == "LIST")
            {
                string[] list = null;

                // The last character is dropped as the list terminator before splitting:
                // "101;202;" becomes "101;202" and then { "101", "202" }. A null value throws
                // here.
                if (operandValue.Length > 0)
                {
                    operandValue = operandValue.Remove(operandValue.Length - 1, 1);
                    list = operandValue.Split(';');
                }
                else
                {
                    // An empty value gives an empty array, not one empty entry.
                    list = new string[0];
                }

                DataItemsCollection.Add(BuildDataItem(operandName, list));
            }
        }

        #endregion

        //PopulateDataItems creates a list of Data Items object and also inserts the appropriate data
        
        #region "Public Properties and Functions"
        /// <summary>
        /// List of Data Items
        /// </summary>
        [JsonProperty("dataItems")]
        public List<DataItem> DataItemsCollection { get; set; }

        /// <summary>
        /// This function populates the DataItems
        /// </summary>
        /// <param name="operands"></param>
        /// <param name="rulesType"></param>
        public void PopulateDataItems(bool isAsync, Operands operands, RulesType rulesType)
        {
            // Here, now actually want to determine if we're in "async" mode...
            isAsync &= IsAsyncMode();
            // The new collection that will curate all the messages
            List<int> messagesToQuery = new List<int>();
            //create a collection to hold the all the DataItem objects
            DataItemsCollection = new List<DataItem>();

            // Five client operands are always built directly from RulesType. The eight
            // account-related ones queue a flavor code instead when async mode is on, which needs
            // both the caller's flag and the ini setting. The ini file is read on every call, even
            // when the caller passes false, because &= does not short-circuit. Unknown operand
            // names are skipped, the collection is replaced on each call, and queued results are
            // appended after the direct items.
            foreach (Operand opr in operands.OperandsCollection)
            {
                if (opr.Name == "productYear")
                {
                    PrepareDataItems("productYear", rulesType.ProductYear, opr.DataType);
                }
                else if (opr.Name == "entitlementId")
                {
                    PrepareDataItems("entitlementId", rulesType.EntitlementId, opr.DataType);
                }
                else if (opr.Name == "version")
                {
                    PrepareDataItems("version", rulesType.Version, opr.DataType);
                }
                else if (opr.Name == "release")
                {
                    PrepareDataItems("release", rulesType.Release, opr.DataType);
                }
                else if (opr.Name == "clientType")
                {
                    PrepareDataItems("clientType", rulesType.ClientType, opr.DataType);
                }
                else if (opr.Name == "fiIdentifiers")
                {
                    if (isAsync)
                    {
                        messagesToQuery.Add((int) MessageQueueData.Flavor.FI_IDENTIFIERS);
                    }
                    else
                    {
                        PrepareDataItems("fiIdentifiers", rulesType.FiList, opr.DataType);
                    }
                }
                else if (opr.Name == "aggregationTypes")
                {
                    if (isAsync)
                    {
                        messagesToQuery.Add((int)MessageQueueData.Flavor.AGG_TYPES);
                    }
                    else
                    {
                        PrepareDataItems("aggregationTypes", rulesType.AggregationType, opr.DataType);
                    }
                }
                else if (opr.Name == "bills")
                {
                    if (isAsync)
                    {
                        messagesToQuery.Add((int)MessageQueueData.Flavor.BILLS);
                    }
                    else
                    {
                        PrepareDataItems("bills", rulesType.BillsType, opr.DataType);
                    }
                }
                else if (opr.Name == "hasBudget")
                {
                    if (isAsync)
                    {
                        messagesToQuery.Add((int)MessageQueueData.Flavor.HAS_BUDGET);
                    }
                    else
                    {
                        // Unlike the other operands, the budget flag is sent as a bool, and only
                        // when the operand is declared BOOLEAN; any other data type adds nothing.
                        if (opr.DataType == "BOOLEAN")
                        {
                            DataItemsCollection.Add(BuildDataItem("hasBudget", rulesType.Budget));
                        }
                    }
                }
                else if (opr.Name == "accountTypes")
                {
                    if (isAsync)
                    {
                        messagesToQuery.Add((int)MessageQueueData.Flavor.ACCT_TYPES);
                    }
                    else
                    {
                        PrepareDataItems("accountTypes", rulesType.AccountType, opr.DataType);
                    }
                }
                else if (opr.Name == "lastAggregationErrorCodes")
                {
                    if (isAsync)
                    {
                        messagesToQuery.Add((int)MessageQueueData.Flavor.LAST_AGG_ERRORS);
                    }
                    else
                    {
                        PrepareDataItems("lastAggregationErrorCodes", rulesType.LastAggregationError, opr.DataType);
                    }
                }
                else if (opr.Name == "dcFiIdentifiers")
                {
                    if (isAsync)
                    {
                        messagesToQuery.Add((int)MessageQueueData.Flavor.DC_FIS);
                    }
                    else
                    {
                        PrepareDataItems("dcFiIdentifiers", rulesType.DcFiList, opr.DataType);
                    }
                }
                else if (opr.Name == "ewcFiIdentifiers")
                {
                    if (isAsync)
                    {
                        messagesToQuery.Add((int)MessageQueueData.Flavor.EWC_FIS);
                    }
                    else
                    {
                       PrepareDataItems("ewcFiIdentifiers", rulesType.EwcFiList, opr.DataType);
                    }
                }
            }
            // With nothing queued, the method ends with only the direct items.
            if (messagesToQuery.Count == 0)
                return;

            // All requested flavors go into one queue message, identified by its MessageQueueId.
            MessageQueueData asyncMessageData = new MessageQueueData(messagesToQuery);
            MessageQueue.MessageQueue.Instance.InsertMessage(asyncMessageData);
            // Blocks the calling thread, polling once a second with no time limit, until the queue
            // reports this message done. MessagesResult is read only after that.
            while (!MessageQueue.MessageQueue.Instance.AreWeThereYet(asyncMessageData.MessageQueueId))
            {
                System.Threading.Thread.Sleep(1000);

            }
            foreach (var an in asyncMessageData.MessagesResult)
            {
                string name = string.Empty;
                // Maps each result key back to the operand name the direct path would have used. A
                // key with no matching case is added with an empty name.
                switch (an.Key)
                {
                    case (int)MessageQueueData.Flavor.FI_IDENTIFIERS:
                        name = "fiIdentifiers";
                        break;
                    case (int)MessageQueueData.Flavor.AGG_TYPES:
                        name = "aggregationTypes";
                        break;
                    case (int)MessageQueueData.Flavor.BILLS:
                        name = "bills";
                        break;
                    case (int)MessageQueueData.Flavor.HAS_BUDGET:
                        name = "hasBudget";
                        break;
                    case (int)MessageQueueData.Flavor.ACCT_TYPES:
                        name = "accountTypes";
                        break;
                    case (int)MessageQueueData.Flavor.LAST_AGG_ERRORS:
                        name = "lastAggregationErrorCodes";
                        break;
                    case (int)MessageQueueData.Flavor.DC_FIS:
                        name = "dcFiIdentifiers";
                        break;
                    case (int)MessageQueueData.Flavor.EWC_FIS:
                        name = "ewcFiIdentifiers";
                        break;
                }
                // The value is stored as the queue returned it, with no list splitting or type
                // check.
                DataItemsCollection.Add(BuildDataItem(name, an.Value));
            }
        }
        #endregion

        /// <summary>
        /// Generic, so strings, string arrays, bools and queue results all share one DataItem
        /// shape.
        /// </summary>
        DataItem BuildDataItem<T>(string strOperandName, T strOperandValue)
        {
            return new DataItem { OperandName = strOperandName, OperandValue = strOperandValue };
        }
    }

    /// <summary>
    /// Name is what the banner's preference clearing matches against.
    /// </summary>
    public class RuleGroup
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("displayName")]
        public string DisplayName { get; set; }
        [JsonProperty("canUserOptOut")]
        public bool CanUserOptOut { get; set; }
    }

    /// <summary>
    /// Data class to hold the details of a single MCP message
    /// </summary>
    public class Message
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        /// <summary>
        /// RuleId is what the banner passes to the app manager when displaying, dismissing or
        /// clearing a message.
        /// </summary>
        [JsonProperty("ruleId")]
        public string RuleId { get; set; }
        [JsonProperty("ruleName")]
        public string RuleName { get; set; }
        [JsonProperty("messageText")]
        public string MessageText { get; set; }
        [JsonProperty("messageUrl")]
        public string MessageUrl { get; set; }
        /// <summary>
        /// Hook names where the message appears; the app-wide banner keeps only "APP_WIDE_BANNER".
        /// </summary>
        [JsonProperty("hook")]
        public string Hook { get; set; }
        [JsonProperty("contentWidth")]
        public int ContentWidth { get; set; }
        [JsonProperty("contentHeight")]
        public int ContentHeight { get; set; }
        /// <summary>
        /// ReDisplayCount, RuleContext and RuleGroup.Name are passed to remind-me-later tracking
        /// along with Id.
        /// </summary>
        [JsonProperty("reDisplayCount")]
        public int ReDisplayCount { get; set; }
        [JsonProperty("canUserDismiss")]
        public bool CanUserDismiss { get; set; }
        [JsonProperty("ruleContext")]
        public string RuleContext { get; set; }
        [JsonProperty("ruleGroup")]
        public RuleGroup RuleGroup { get; set; }
        [JsonProperty("type")]
        public string Type { get; set; }
        [JsonProperty("variantName")]
        public String VariantName { get; set; }
        /// <summary>
        /// Sent as the remind-me-later state when the message link is clicked; dismissal sends
        /// false instead.
        /// </summary>
        [JsonProperty("defaultRemindMeLaterState")]
        public bool DefaultRemindMeLaterState { get; set; }
        [JsonProperty("isMandatoryLogin")]
        public bool IsMandatoryLogin { get; set; }
        /// <summary>
        /// True opens the link in the app's own browser; false hands it to the system, for http or
        /// https only.
        /// </summary>
        [JsonProperty("isInProductBrowser")]
        public bool IsInProductBrowser { get; set; }
        [JsonProperty("theme")]
        public string Theme { get; set; }
        [JsonProperty("matchedOperands")]
        public MatchedFIs MatchedFICollection { get; set; }
    }

    /// <summary>
    /// Data class to hold the FI lists that resulted in the message being displayed
    /// </summary>
    public class MatchedFIs
    {
        [JsonProperty("fiIdentifiers")]
        public List<string> FIIdentifiers { get; set; }
        [JsonProperty("ewcFiIdentifiers")]
        public List<string> EWCFIIdentifiers { get; set; }
        [JsonProperty("dcFiIdentifiers")]
        public List<string> DCFIIdentifiers { get; set; }
    }

    /// <summary>
    /// Data class to hold the details of the MCP messages response
    /// </summary>
    public class Messages
    {
        /// <summary>
        /// The banner view model deserializes offline payloads into this type and copies only JobId
        /// and JobStatus into its own instance.
        /// </summary>
        [JsonProperty("jobId")]
        public string JobId { get; set; }

        [JsonProperty("jobStatus")]
        public string JobStatus { get; set; }

        /// <summary>
        /// Messages for every hook arrive here; the banner view model filters them by hook.
        /// </summary>
        [JsonProperty("messages")]
        public List<Message> MessagesCollection { get; set; }
    }

    /// <summary>
    /// Data class to hold the details about the operands supported
    /// </summary>
    public class Operand
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("displayName")]
        public string DisplayName { get; set; }
        [JsonProperty("operandType")]
        public string OperandType { get; set; }
        /// <summary>
        /// DataType decides how a value is sent: STRING, BOOLEAN or LIST.
        /// </summary>
        [JsonProperty("dataType")]
        public string DataType { get; set; }
    }

    /// <summary>
    /// Data class to hold the details about the operands of the rule
    /// </summary>
    public class Operands
    {
        [JsonProperty("jobId")]
        public string JobId { get; set; }

        [JsonProperty("jobStatus")]
        public string JobStatus { get; set; }

        /// <summary>
        /// PopulateDataItems iterates this list and reads only Name and DataType from each entry.
        /// </summary>
        [JsonProperty("operands")]
        public List<Operand> OperandsCollection { get; set; }
    }

    /// <summary>
    /// The new state of submission data response
    /// </summary>
    public class SubmitDataResponse
    {
        /// <summary>
        /// Carries only the job id and status, with no message content.
        /// </summary>
        [JsonProperty("jobId")]
        public string JobId { get; set; }
        [JsonProperty("jobStatus")]
        public string JobStatus { get; set; }
    }

    /// <summary>
    /// Data class to hold the details of an MCP rule group resource
    /// </summary>
    public class McRuleGroupsResource
    {
        /// <summary>
        /// Same fields and JSON names as RuleGroup, used in rule group resource lists.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("displayName")]
        public string DisplayName { get; set; }
        [JsonProperty("canUserOptOut")]
        public bool CanUserOptOut { get; set; }
    }

    /// <summary>
    /// Data class to hold the MCP Rule Group Resource
    /// </summary>
    public class McRuleGroupsResponse
    {
        [JsonProperty("resources")]
        public List<McRuleGroupsResource> Resources { get; set; }
    }

    /// <summary>
    /// Data class to hold the details of the MCP response
    /// </summary>
    public class McpCallsResponse
    {
        /// <summary>
        /// Plain public fields without JSON attributes, so Newtonsoft serializes them under these
        /// exact names.
        /// </summary>
        public string mcpMessages;
        public string jobStatus;
        public WebExceptionStatus statusCode;
        public string callType;
        public bool bResult;
    }
}
