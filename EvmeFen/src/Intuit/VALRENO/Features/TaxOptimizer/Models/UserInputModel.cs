using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvmeFen.TaxOptimizer.Models
{
    /// <summary>
    /// The tax settings the user enters for the planner: tax rates and the inflation rate, as
    /// fractions of 1 (like the household shares). A rate that is missing or outside 0..1 is
    /// reported by GetUserMessage.
    /// </summary>
    public class UserInputModel
    {
        [JsonProperty(PropertyName = "ordinaryIncomeTaxRate")]
        public double? OrdinaryIncomeTaxRate { get; set; }

        [JsonProperty(PropertyName = "shortTermCapitalGainsTaxRate")]
        public double? ShortTermCapitalGainsTaxRate { get; set; }

        [JsonProperty(PropertyName = "longTermCapitalGainsTaxRate")]
        public double? LongTermCapitalGainsTaxRate { get; set; }

        [JsonProperty(PropertyName = "inflationRate")]
        public double? InflationRate { get; set; }

        /// <summary>
        /// The tax settings message: one error message per invalid rate, separated by a blank
        /// line; empty when every rate is valid.
        /// </summary>
        public string GetUserMessage()
        {
            List<string> messages = new List<string>();
            if (!IsValidRate(OrdinaryIncomeTaxRate))
            {
                messages.Add(Resources.TaxOptimizer.OrdinaryIncomeTaxRateErrorMessage);
            }
            if (!IsValidRate(ShortTermCapitalGainsTaxRate))
            {
                messages.Add(Resources.TaxOptimizer.ShortTermCapitalGainsErrorMessage);
            }
            if (!IsValidRate(LongTermCapitalGainsTaxRate))
            {
                messages.Add(Resources.TaxOptimizer.LongTermCapitalGainsErrorMessage);
            }
            if (!IsValidRate(InflationRate))
            {
                messages.Add(Resources.TaxOptimizer.InflationRateErrorMessage);
            }
            return string.Join("\n\n", messages);
        }

        private static bool IsValidRate(double? rate)
        {
            return rate.HasValue && rate.Value >= 0 && rate.Value <= 1;
        }
    }
}
