/*
 * Defines Newtonsoft.Json mapping types for a REST exchange about addresses. The request side is
 * public: a collection whose list is read and written under "resources", and entries that copy
 * themselves into a new ZillowAddress. The response side is internal: each response carries a list
 * of asset details, and UpdateZillowAddress copies the first of them onto an existing
 * ZillowAddress. That copy sets a numeric value and a comma-joined text summary of the property.
 */
using System.Collections.Generic;

 namespace EvmeFen.Zillow.RestClient
{
    /// <summary>
    /// Wrapper whose single list serializes as the JSON "resources" array of request entries.
    /// </summary>
    public class ZillowAddressCollection
    {
        [Newtonsoft.Json.JsonProperty("resources")]
        public List<ZillowRequest> ZillowAddresses { get; set; }
    }

    public class ZillowRequest
    {
        [Newtonsoft.Json.JsonProperty("line1")]
        public string Street { get; set; }

        [Newtonsoft.Json.JsonProperty("zipCode")]
        public string Zipcode { get; set; }

        [Newtonsoft.Json.JsonProperty("city")]
        public string City { get; set; }

        [Newtonsoft.Json.JsonProperty("state")]
        public string State { get; set; }

        /// <summary>
        /// Copies the four address fields into a new ZillowAddress. The JSON names differ from the
        /// property names, so line1 maps to Street and zipCode to Zipcode.
        /// </summary>
        public ZillowAddress GetZillowAddress()
        {
            return new ZillowAddress()
            {
                Street = this.Street,
                City = this.City,
                State = this.State,
                Zipcode = this.Zipcode,
            };
        }
    }

    class AssetDetail
    {
        [Newtonsoft.Json.JsonProperty("value")]
        public string Zestimate { get; set; }

        [Newtonsoft.Json.JsonProperty("useCode")]
        public string Type { get; set; }

        [Newtonsoft.Json.JsonProperty("finishedSqFt")]
        public string FinishedSqFt { get; set; }

        [Newtonsoft.Json.JsonProperty("bathrooms")]
        public string Bathrooms { get; set; }

        [Newtonsoft.Json.JsonProperty("bedrooms")]
        public string Bedrooms { get; set; }

        [Newtonsoft.Json.JsonProperty("detailsURL")]
        public string DetailsUrl { get; set; }
    }

    class ZillowResponse
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public string ZillowAssetId { get; set; }

        [Newtonsoft.Json.JsonProperty("line1")]
        public string Address { get; set; }

        [Newtonsoft.Json.JsonProperty("city")]
        public string City { get; set; }

        [Newtonsoft.Json.JsonProperty("state")]
        public string State { get; set; }

        [Newtonsoft.Json.JsonProperty("zipCode")]
        public string ZipCode { get; set; }

        [Newtonsoft.Json.JsonProperty("assetDetailsList")]
        public List<AssetDetail> AssetDetails { get; set; }
      
        /// <summary>
        /// Changes the given address in place. With a null or empty AssetDetails nothing is
        /// changed, and only the first entry is read even when several are present.
        /// </summary>
        public void UpdateZillowAddress(ZillowAddress zillowAddress)
        {
            if (this.AssetDetails != null && this.AssetDetails.Count > 0)
            {
                double zestimate;
                // The TryParse result is ignored. A null, blank or non-numeric value leaves
                // zestimate at 0, so 0 overwrites whatever Zestimate held before.
                double.TryParse(this.AssetDetails[0].Zestimate, out zestimate);
                zillowAddress.Zestimate = zestimate;

                // Each null or whitespace field is skipped, so no empty part or unit suffix
                // without a number appears.
                List<string> additionalDetails = new List<string>();

                if (!string.IsNullOrWhiteSpace(this.AssetDetails[0].Type))
                {
                    additionalDetails.Add(this.AssetDetails[0].Type);
                }

                if (!string.IsNullOrWhiteSpace(this.AssetDetails[0].Bathrooms))
                {
                    additionalDetails.Add(this.AssetDetails[0].Bathrooms + " BA");
                }

                if (!string.IsNullOrWhiteSpace(this.AssetDetails[0].Bedrooms))
                {
                    additionalDetails.Add(this.AssetDetails[0].Bedrooms + " BR");
                }

                if (!string.IsNullOrWhiteSpace(this.AssetDetails[0].FinishedSqFt))
                {
                    additionalDetails.Add(this.AssetDetails[0].FinishedSqFt + " sq. ft.");
                }

                // Example: Type "SingleFamily", Bathrooms "2", Bedrooms blank and FinishedSqFt
                // "1500" give "SingleFamily, 2 BA, 1500 sq. ft.". If all four fields are blank,
                // the result is an empty string.
                zillowAddress.HouseDetails = string.Join(", ", additionalDetails);
                zillowAddress.DetailsUrl = this.AssetDetails[0].DetailsUrl;
            }
        }
    }
}
