using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Garmevo.Capabilities.Collection;

namespace EvmeFen.Dashboard.Models
{
    public class NetworthData : KeyedObservableItemBase
    {
        public NetworthData()
        {
            Assets = new NetworthDataPointCollection();
            Liabilities = new NetworthDataPointCollection();
            Balance = new NetworthDataPointCollection();
        }

        [JsonProperty("assets")]
        public NetworthDataPointCollection Assets { get; set; }

        [JsonProperty("liabilities")]
        public NetworthDataPointCollection Liabilities { get; set; }

        [JsonProperty("startDate")]
        public string StartDate { get; set; }

        /// <summary>
        /// Balance is ignored by JSON, so it is never loaded. It starts empty and must be filled by
        /// code after deserialization.
        /// </summary>
        [JsonIgnore]
        public NetworthDataPointCollection Balance { get; set; }

        /// <summary>
        /// The dates of both series, each once, in date order, so that a date present on only one
        /// side is still included.
        /// </summary>
        public IEnumerable<string> AllDates()
        {
            return Assets.Select(p => p.Date).Union(Liabilities.Select(p => p.Date)).OrderBy(d => d, StringComparer.Ordinal);
        }
    }
}
