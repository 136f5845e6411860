/*
 * Builds the JSON body for the submit step: PopulateDataItems walks the operands named in the
 * execute reply and emits one OperandItems per entry, choosing the payload type by the object
 * name, and Newtonsoft serializes the result under the JsonProperty names. Objects and AlertsData
 * are not set here and serialize as null.
 */
using Intuit.Dalvevik.Quicken.Interface;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Intuit.VALRENO.Features.Mcp.Model
{
    public class DataItems
    {
        #region member variables
        /// <summary>
        /// Private fields without JsonProperty, so Newtonsoft leaves them out of the body.
        /// </summary>
        string dcFiList;
        string ewcFiList;
        #endregion

        public DataItems()
        {

        }

        /// <summary>
        /// Replaces Operands on each call; when operands is null or its list is empty, Operands
        /// stays a new object with a null list and LastAggregationError is not set.
        /// </summary>
        public void PopulateDataItems(bool isAsync, Operands operands, string fiList, string aggregationType, string billsType, bool budgetExist, string accountType, string lastAggregationError, string dcFiList, string ewcFiList)
        {
            this.IsAsync = isAsync;
            this.dcFiList = dcFiList;
            this.ewcFiList = ewcFiList;
            this.Operands = new Operands();

            if (null != operands)
            {
                if (operands.OperandsCollection.Count > 0)
                {
                    List<OperandItems> operandItemsCollection = new List<OperandItems>();

                    foreach (var item in operands.OperandsCollection)
                    {
                        OperandItems operandItems = new OperandItems();

                        // An unknown object name falls to default, which still adds an entry with
                        // null object and data, so the server gets one entry per requested
                        // operand.
                        switch (item.Object)
                        {
                            case "FI":
                                operandItems.Object = "FI";
                                AggregationData aggeregationData = new AggregationData();
                                aggeregationData.AggregationType = aggregationType;
                                // The whole fiList string becomes a single element, for example
                                // "a,b" becomes ["a,b"]; it is not split.
                                aggeregationData.FiList = new List<string> { fiList };
                                operandItems.Data = aggeregationData;

                                break;

                            case "TO_DO":
                                operandItems.Object = "TO_DO";
                                operandItems.Data = ProcessMCPMessages.ProcessTransactionsNeedingAttention(fiList,billsType); ;

                                break;

                            case "DC":
                                
                                operandItems.Object = "DC";
                                DcData dcData = new DcData();
                                // dcFiList is wrapped the same way, while ewcFiList below is sent
                                // as the month value.
                                dcData.DcFiList = new List<object> { this.dcFiList };
                                operandItems.Data = dcData;
                                break;

                            case "HINTS":
                                
                                operandItems.Object = "HINTS";
                                HintsData hintsData = new HintsData();
                                hintsData.BudgetExist = budgetExist;
                                hintsData.OnlineServiceStatus = accountType;
                                hintsData.PaypalModel = ProcessMCPMessages.ProcessPaypal();
                                operandItems.Data = hintsData;
                                break;

                            case "EWC":
                            
                                operandItems.Object = "EWC";
                                EwcData ewcData = new EwcData();
                                ewcData.Month = ewcFiList;
                                operandItems.Data = ewcData;
                                break;

                            default:
                                break;
                        }
                        operandItemsCollection.Add(operandItems);
                        // Runs inside the loop, so after one or more operands LastAggregationError
                        // simply equals the argument.
                        if (LastAggregationError != lastAggregationError)
                        {
                            LastAggregationError = lastAggregationError;
                        }
                    }

                    this.Operands.OperandsCollection = operandItemsCollection;

                }
            }


        }

        [JsonProperty("isAsync")]
        public bool IsAsync { get; set; }

        [JsonProperty("operands")]
        public Operands Operands { get; set; }

        [JsonProperty("objects")]
        public List<object> Objects { get; set; }

        [JsonProperty("lastAggregationError")]
        public String LastAggregationError { get; set; }

        [JsonProperty("alertsData")]
        public object AlertsData { get; set; }
    }
}
