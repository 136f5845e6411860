/*
 * Json.NET shapes for a Zillow asset response: address fields plus a list of asset details, all
 * held as strings. UpdateZillowAddress copies only the first detail entry onto a ZillowAddress. It
 * sets the value as a number, a one-line summary of the available facts, and the details link.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvmeFen.Zillow
{
    internal class AssetDetail
    {
        [JsonProperty("value")]
        public string Zestimate { get; set; }

        [JsonProperty("useCode")]
        public string Type { get; set; }

        [JsonProperty("finishedSqFt")]
        public string FinishedSqFt { get; set; }

        [JsonProperty("bathrooms")]
        public string Bathrooms { get; set; }

        [JsonProperty("bedrooms")]
        public string Bedrooms { get; set; }

        [JsonProperty("detailsURL")]
        public string DetailsUrl { get; set; }
    }

    internal class ZillowResponse
    {
        [JsonProperty("id")]
        public string ZillowAssetId { get; set; }

        [JsonProperty("line1")]
        public string Address { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("zipCode")]
        public string ZipCode { get; set; }

        [JsonProperty("assetDetailsList")]
        public List<AssetDetail> AssetDetails { get; set; }

        public void UpdateZillowAddress(ZillowAddress zillowAddress)
        {
            // With a null or empty list, the address is left untouched and keeps any earlier
            // Zestimate and details.
            if (AssetDetails != null && AssetDetails.Count > 0)
            {
                double zestimate;
                // The parse result is ignored, and parsing uses the current culture. A missing or
                // non-numeric value, for example "", sets Zestimate to 0.
                double.TryParse(AssetDetails[0].Zestimate, out zestimate);
                zillowAddress.Zestimate = zestimate;

                // Each fact is added only when it is non-blank. For example, type "SingleFamily",
                // 2 baths, 3 beds and 1500 sq ft give "SingleFamily, 2 BA, 3 BR, 1500 sq. ft.".
                // With none of them set, HouseDetails becomes an empty string.
                List<string> home = new List<string>();
                if (!string.IsNullOrWhiteSpace(AssetDetails[0].Type))
                {
                    home.Add(AssetDetails[0].Type);
                }
                if (!string.IsNullOrWhiteSpace(AssetDetails[0].Bathrooms))
                {
                    home.Add(AssetDetails[0].Bathrooms + " BA");
                }
                if (!string.IsNullOrWhiteSpace(AssetDetails[0].Bedrooms))
                {
                    home.Add(AssetDetails[0].Bedrooms + " BR");
                }
                if (!string.IsNullOrWhiteSpace(AssetDetails[0].FinishedSqFt))
                {
                    home.Add(AssetDetails[0].FinishedSqFt + " sq. ft.");
                }
                zillowAddress.HouseDetails = string.Join(", ", home);
                // Copied even when null, so a missing link clears any earlier one.
                zillowAddress.DetailsUrl = AssetDetails[0].DetailsUrl;
            }
        }
    }
}
