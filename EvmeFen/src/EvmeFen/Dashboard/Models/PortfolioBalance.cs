/*
 * Portfolio value history read from JSON. Each PortfolioBalance holds dated values under "values"
 * and the current total under "valueAsOfToday", and the list starts empty rather than null.
 */
using System.Collections.ObjectModel;
using System;
using Garmevo.Capabilities.Collection;
using Newtonsoft.Json;

namespace EvmeFen.Dashboard.Models
{
    public class PortfolioBalanceValues
    {
        [JsonProperty("date")]
        public DateTime Date { get; set; }

        [JsonProperty("portfolioValue")]
        public double Value { get; set; }
    }

    public class PortfolioBalance : KeyedObservableItemBase
    {
        public PortfolioBalance()
        {
            PortfolioBalanceValues = new ObservableCollection<PortfolioBalanceValues>();
        }

        [JsonProperty("values")]
        public ObservableCollection<PortfolioBalanceValues> PortfolioBalanceValues { get; set; }

        [JsonProperty("valueAsOfToday")]
        public double ValueAsOfToday { get; set; }
    }
}
