/*
 * JSON models for a transactions reply: a page of transaction records with its metadata. Each
 * record holds account, posting, amount, category and investment details, plus a nested CpData
 * record. TransactionsResponses.SortTransactions orders its list in place by account id, then by
 * posting date text, then by SecurityName. OFXRequestData fills SecurityName before calling it.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using CyroLix.ClientConfig.Model;

namespace EvmeFen.OFXConverter.Model
{
    /// <summary>
    /// Nested record read from cpData; its numeric fields read as 0 when they are absent from the
    /// JSON.
    /// </summary>
    public class CpData
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("postedOn")]
        public string PostedOn { get; set; }

        [JsonProperty("txnOn")]
        public string TxnOn { get; set; }

        [JsonProperty("payee")]
        public string Payee { get; set; }

        [JsonProperty("amount")]
        public double Amount { get; set; }

        [JsonProperty("inferredPayee")]
        public string InferredPayee { get; set; }

        [JsonProperty("inferredCoa")]
        public InferredCoa InferredCoa { get; set; }

        [JsonProperty("cpCategoryId")]
        public string CpCategoryId { get; set; }

        [JsonProperty("accruedInterest")]
        public double AccruedInterest { get; set; }

        [JsonProperty("commission")]
        public double Commission { get; set; }

        [JsonProperty("fees")]
        public double Fees { get; set; }

        [JsonProperty("load")]
        public double Load { get; set; }

        [JsonProperty("markup")]
        public double Markup { get; set; }

        [JsonProperty("penalty")]
        public double Penalty { get; set; }

        [JsonProperty("stateWithholding")]
        public double StateWithholding { get; set; }

        [JsonProperty("taxes")]
        public double Taxes { get; set; }

        [JsonProperty("unitPrice")]
        public double UnitPrice { get; set; }

        [JsonProperty("withholding")]
        public double Withholding { get; set; }
    }

    public class ResourceTransactionsResponses
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("createdAt")]
        public string CreatedAt { get; set; }

        [JsonProperty("modifiedAt")]
        public string ModifiedAt { get; set; }

        [JsonProperty("source")]
        public string Source { get; set; }

        [JsonProperty("accountId")]
        public string AccountId { get; set; }

        [JsonProperty("postedOn")]
        public string PostedOn { get; set; }

        [JsonProperty("payee")]
        public string Payee { get; set; }

        [JsonProperty("coa")]
        public Coa Coa { get; set; }

        [JsonProperty("amount")]
        public double Amount { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("matchState")]
        public string MatchState { get; set; }

        [JsonProperty("cpData")]
        public CpData CpData { get; set; }

        [JsonProperty("investmentTxnType")]
        public string InvestmentTxnType { get; set; }

        [JsonProperty("units")]
        public double Units { get; set; }

        [JsonProperty("symbol")]
        public string Symbol { get; set; }

        [JsonProperty("securityId")]
        public string SecurityId { get; set; }

        [JsonProperty("securityIdType")]
        public string SecurityIdType { get; set; }

        [JsonProperty("localSecurityId")]
        public string LocalSecurityId { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("splitNumerator")]
        public double SplitNumerator { get; set; }

        [JsonProperty("splitDenominator")]
        public double SplitDenominator { get; set; }

        // Will be filled in during sorting, not part of JSON data
        [JsonIgnore]
        public string SecurityName { get; set; }
    }

    public class TransactionsResponses
    {
        [JsonProperty("resources")]
        public List<ResourceTransactionsResponses> Resources { get; set; }

        [JsonProperty("metaData")]
        public MetaData MetaData { get; set; }

        public void SortTransactions()
        {
            // List.Sort is not stable, so transactions that are equal on all three keys may come
            // out in any order. A null Resources list throws here.
            Resources.Sort(CompareTransactions);
        }

        private int CompareTransactions(ResourceTransactionsResponses x, ResourceTransactionsResponses y)
        {
            // Ordinal comparison goes by character codes, so uppercase letters sort before
            // lowercase ones, and a null id sorts before any other value.
            int c = String.Compare(x.AccountId, y.AccountId, StringComparison.Ordinal);
            if (c == 0)
            {
                // Posting dates are compared as text, so they sort by time only when their text
                // format sorts that way, such as fixed-width year-month-day.
                c = String.Compare(x.PostedOn, y.PostedOn, StringComparison.Ordinal);
                if (c == 0)
                {
                    // This is the last tie-breaker. If the method is called without OFXRequestData
                    // filling the names, every SecurityName is null and this step changes nothing.
                    // For example, A/"x"/"Beta" and A/"x"/"Alpha" put Alpha first, and account B
                    // always comes after account A whatever the dates.
                    c = String.Compare(x.SecurityName, y.SecurityName, StringComparison.Ordinal);
                }
            }

            return c;
        }
    }
}
