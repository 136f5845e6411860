/*
 * Bundles one institution's aggregated data as read from JSON: the account map, positions,
 * transactions, securities and balances. SortTransactions first labels each transaction with its
 * security's name, looked up by ticker symbol in the securities lists. It then sorts every
 * transactions list by account, posting date and that name. Any exception is caught and logged to
 * the error report with a message-box log type instead of being thrown.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;

namespace EvmeFen.OFXConverter.Model
{
    public class OFXRequestData
    {
        [JsonProperty("bid")] public string Bid { get; set; }
        [JsonProperty("fiName")] public string FiName { get; set; }
        [JsonProperty("asOf")] public string AsOf { get; set; }
        [JsonProperty("accountIdToACCTIDMap")] public List<Dictionary<string, string>> AccountIdToACCTIDMap { get; set; }
        [JsonProperty("positionsResponses")] public List<PositionsResponses> PositionsResponses { get; set; }
        [JsonProperty("transactionsResponses")] public List<TransactionsResponses> TransactionsResponses { get; set; }
        [JsonProperty("securitiesResponses")] public List<SecuritiesResponses> SecuritiesResponses { get; set; }
        [JsonProperty("balancesResponses")] public List<BalancesResponses> BalancesResponses { get; set; }

        public void SortTransactions()
        {
            try
            {
                // Symbols with a blank name are skipped. If a symbol appears more than once, the
                // last name seen wins.
                Dictionary<string, string> symbolToName = new Dictionary<string, string>();

                // Create mapping of symbol to security name
                foreach (var sr in SecuritiesResponses)
                {
                    foreach (var resource in sr.Resources)
                    {
                        if (!String.IsNullOrWhiteSpace(resource.Symbol) && !String.IsNullOrWhiteSpace(resource.Name))
                        {
                            symbolToName[resource.Symbol] = resource.Name;
                        }
                    }
                }

                foreach (var tr in TransactionsResponses)
                {
                    foreach (var resource in tr.Resources)
                    {
                        // The name is reset first so that a name left from an earlier run never
                        // survives. Unmatched transactions get the empty string, which sorts
                        // before any real name.
                        resource.SecurityName = String.Empty;

                        // The null check is needed because Dictionary.ContainsKey throws on a null
                        // key.
                        if (resource.Symbol != null && symbolToName.ContainsKey(resource.Symbol))
                        {
                            resource.SecurityName = symbolToName[resource.Symbol];
                        }
                    }

                    // If an exception stops the loop, the lists already sorted stay sorted and the
                    // rest keep their order. A null SecuritiesResponses stops the method before
                    // any sorting happens.
                    tr.SortTransactions();
                }
            }
            catch (Exception e)
            {
                var errorReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                errorReport.LogData(
                    "OFXRequestData::SortTransactions - Exception message " +
                    OFXConverterHelper.FlattenException(e), logType.LOG_MESSAGEBOX);
            }
        }
    }
}
