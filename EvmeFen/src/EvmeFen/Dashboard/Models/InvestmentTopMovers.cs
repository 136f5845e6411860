/*
 * Models the top-movers payload: a date string and a keyed list of securities, each holding raw
 * figures read from JSON. The JsonIgnore members are never serialized. Most of them recompute
 * display text, a colour name or an arrow image from Price, PercentChange, ValueChange,
 * HoldingValue and AmountInvested each time they are read, while the two
 * HoldingOrSecurityDisplayValue properties are plain settable strings.
 */
using Newtonsoft.Json;
using Garmevo.Capabilities.Collection;

namespace EvmeFen.Dashboard.Models
{
    public class InvestmentTopMovers
    {
        public InvestmentTopMovers()
        {
            SecurityData = new KeyedObservableCollection<SecurityData>();

        }
        [JsonProperty("date")]
        public string Date { get; set; }

        [JsonProperty("securities")]
        public KeyedObservableCollection<SecurityData> SecurityData { get; set; }
    }

    public class SecurityData : KeyedObservableItemBase
    {
        [JsonProperty("securityName")]
        public string SecurityName { get; set; }

        [JsonProperty("symbol")]
        public string Symbol { get; set; }

        [JsonProperty("price")]
        public double Price { get; set; }

        [JsonProperty("totalShares")]
        public double TotalShares { get; set; }

        [JsonProperty("amountInvested")]
        public double AmountInvested { get; set; }

        [JsonProperty("holdingValue")]
        public double HoldingValue { get; set; }

        [JsonProperty("percentChange")]
        public double PercentChange { get; set; }

        [JsonProperty("valueChange")]
        public double ValueChange { get; set; }


        [JsonProperty("securityIndex")]
        public int SecurityIndex { get; set; }

        /// <summary>
        /// This is the per-share price movement for the day, and PercentChange is a percentage: a
        /// price of 50 with 2 percent gives 50 * 2 / 100 = 1.
        /// </summary>
        [JsonIgnore]
        public double DayChange { get { return Price * PercentChange / 100.0; } }

        /// <summary>
        /// The whole holding's day change is taken directly from ValueChange rather than computed.
        /// </summary>
        [JsonIgnore]
        public double HoldingValueDayChange { get { return ValueChange; } }

        [JsonIgnore]
        public string FormattedString
        {
            get
            {
                // A zero Qid marks the cash line, which shows only its holding value; every other
                // entry lists its symbol and figures rounded to two places.
                if (this.Qid == 0)
                {
                    return "Cash: " + this.HoldingValue;
                }
                else
                {
                    return this.Symbol
                        + ": Price: " + System.Math.Round(this.Price, 2)
                        + ": % Change: " + System.Math.Round(this.PercentChange, 2)
                        + ": Holding Value: " + System.Math.Round(this.HoldingValue, 2)
                        + ": Value Change: " + System.Math.Round(this.ValueChange, 2);
                }
            }
        }

        [JsonIgnore]
        public string ValueChangeColor
        {
            get
            {
                // Zero change counts as Green.
                return (ValueChange < 0) ?
                        "Red" : "Green";
            }
        }

        [JsonIgnore]
        public string HoldingValueDetailedPrice
        {
            get
            {
                // The fixed en-US culture keeps the dollar format whatever the user's locale:
                // ValueChange 12.346 with PercentChange 1.234 gives "$12.35 (1.23%)".
                return string.Format(System.Globalization.CultureInfo.CreateSpecificCulture("en-US"), "{0:C2} ({1}%)", HoldingValueDayChange, System.Math.Round(PercentChange, 2));
            }
        }

        [JsonIgnore]
        public string SecurityValueDetailedPrice
        {
            get
            {
                // Unlike the holding variant, the per-share DayChange is rounded to two places
                // before it is currency-formatted.
                return string.Format(System.Globalization.CultureInfo.CreateSpecificCulture("en-US"), "{0:C2} ({1}%)", System.Math.Round(DayChange, 2), System.Math.Round(PercentChange, 2));
            }
        }

        [JsonIgnore]
        public string ReturnsValue
        {
            get
            {
                // The cast truncates toward zero before formatting: a holding of 1050.75 against
                // 1000 invested gives 50, and a loss of 20.9 gives -20.
                return EvmeFen.Dashboard.Helper.Utility.Instance.FormatToCurrency((int)(HoldingValue - AmountInvested), false);
            }
        }

        [JsonIgnore]
        public string HoldingOrSecurityDisplayValue { get; set; }

        [JsonIgnore]
        public string HoldingOrSecurityDisplayValuePercent { get; set; }

        [JsonIgnore]
        public System.Windows.Media.Imaging.BitmapImage ValueChangeIndicationImageSource
        {
            get
            {
                // A new image is created on every read, and zero change shows the positive arrow.
                if (ValueChange < 0.0)
                    return new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"..\..\Resources\Images\NegativeArrow.png", System.UriKind.Relative));
                else
                    return new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"..\..\Resources\Images\PositiveArrow.png", System.UriKind.Relative));
            }
        }
    }
}
