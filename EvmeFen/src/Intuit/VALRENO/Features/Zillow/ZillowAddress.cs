/*
 * Holds one property address and its valuation figures, read from and written to JSON. Address,
 * DetailsUrl, FormattedEstimate and IsZestimateInvalid are kept out of the JSON, while the address
 * parts also build a search URL and a request object.
 */
using EvmeFen.Zillow.RestClient;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace EvmeFen.Zillow
{
    public class ZillowAddress
    {
        private string formattedEstimate;

        /// <summary>
        /// Text parts start empty rather than null, and ScheduleOption starts at 1.
        /// </summary>
        public ZillowAddress()
        {
            Street = string.Empty;
            City = string.Empty;
            Zipcode = string.Empty;
            State = string.Empty;
            ScheduleOption = 1;
        }

        public string Street { get; set; }

        public string Zipcode { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string ZillowPid { get; set; }

        public double Zestimate { get; set; }

        public double Adjustment { get; set; }

        [JsonIgnore]
        public string Address
        {
            // Joins all four parts with single spaces, so empty parts still leave spaces: Street
            // "1 Main St" with the rest empty gives "1 Main St" followed by three spaces.
            get { return string.Join(" ", Street, City, State, Zipcode); }
        }

        public string HouseDetails { get; set; }

        [JsonIgnore]
        public string DetailsUrl { get; set; }

        public int ScheduleOption { get; set; }

        [JsonIgnore]
        public string FormattedEstimate
        {
            get
            {
                // Recomputed on every read, so a value assigned through the setter is replaced on
                // the next get; 250000 becomes "$250,000.00" under an en-US culture.
                formattedEstimate = IsZestimateInvalid ? "No Zestimate for this property" : string.Format("{0:C2}", Zestimate);
                return formattedEstimate;
            }
            set { formattedEstimate = value; }
        }

        [JsonIgnore]
        public bool IsZestimateInvalid
        {
            get
            {
                // Only NaN or zero counts as invalid; a negative estimate has an absolute value
                // above zero and so counts as valid.
                return double.IsNaN(this.Zestimate) || Math.Abs(this.Zestimate) <= 0;
            }
        }

        public string GetSearchQueryUrl(string assetsSearchEndPoint)
        {
            // Each part is escaped as URL data (a space becomes %20; a missing city, state or zip code is empty), and
            // the query asks for at most 5 results.
            return string.Format("{0}?query=(line1== \"{1}\", city== \"{2}\", state==\"{3}\", zipCode== \"{4}\")&limit=5", assetsSearchEndPoint,
                Uri.EscapeDataString(Street), Uri.EscapeDataString(City ?? string.Empty), Uri.EscapeDataString(State ?? string.Empty), Uri.EscapeDataString(Zipcode ?? string.Empty));
        }

        public ZillowRequest GetZillowRequest()
        {
            // Copies only the four address parts; the id, estimate, adjustment and other fields
            // are not carried over.
            return new ZillowRequest()
            {
                Street = this.Street,
                City = this.City,
                State = this.State,
                Zipcode = this.Zipcode
            };
        }
    }
}
