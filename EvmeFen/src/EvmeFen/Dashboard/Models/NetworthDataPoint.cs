/*
 * Represents one dated amount in a net-worth series, plus a collection that indexes such points by
 * their Date string. Date is kept as text, as it appears in JSON. The display properties parse it
 * on read and fall back to the raw text when it does not parse.
 */
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Globalization;

namespace EvmeFen.Dashboard.Models
{
    public class NetworthDataPointCollection : KeyedCollection<string, NetworthDataPoint>
    {
        /// <summary>
        /// Date is the key, so adding two points with the same Date throws. The key is captured
        /// when a point is added, so changing Date afterwards leaves lookups on the old key.
        /// </summary>
        protected override string GetKeyForItem(NetworthDataPoint item)
        {
            return item.Date;
        }
    }

    public class NetworthDataPoint
    {
        public NetworthDataPoint()
        {
            // New points default to today in year-month-day text with a zero amount.
            Date = DateTime.Today.ToString("yyyy-MM-dd");
            Amount = 0.0;
        }

        [JsonProperty("date")]
        public string Date { get; set; }

        [JsonProperty("amount")]
        public double Amount { get; set; }

        [JsonIgnore]
        public uint Qid { get; set; }

        [JsonIgnore]
        public double Asset { get; set; }

        [JsonIgnore]
        public double Liability { get; set; }

        [JsonIgnore]
        public double Balance { get; set; }

        [JsonIgnore]
        public string DateDisplay
        {
            get
            {
                DateTime date;
                if (!DateTime.TryParse(Date, out date))
                    return Date;
                // The short form uses the abbreviated month and a two-digit year, while
                // DateDisplayAsCompleteYearFormat uses the four-digit year.
                return date.ToString("MMM yy");
            }
        }

        [JsonIgnore]
        public string DateDisplayAsCompleteYearFormat
        {
            get
            {
                DateTime date;
                if (!DateTime.TryParse(Date, out date))
                    return Date;
                return date.ToString("MMM yyyy");
            }
        }

        [JsonIgnore]
        public string DateHeader
        {
            get
            {
                return "As of " + DateDisplayAsCompleteYearFormat;
            }
        }

        public override string ToString()
        {
            // The amount is formatted in the current culture, so the text differs between locales.
            return Date + " - " + Amount.ToString(CultureInfo.CurrentCulture);
        }
    }
}
