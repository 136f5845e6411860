/*
 * Deserializes one server biller account from JSON with Newtonsoft, mapping the keys name,
 * billerid and supportedBids.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace CyroLix.ClientConfig.Model
{
    /// <summary>
    /// Model that represents the response from the Server
    /// </summary>
    public class RPPSBillerAccount
    {
        /// <summary>
        /// If the JSON omits them, Name stays empty and SupportedBids stays an empty list, while
        /// BillerId stays null.
        /// </summary>
        public RPPSBillerAccount()
        {
            this.Name = string.Empty;
            this.SupportedBids = new List<int>();
        }

        [JsonProperty("name")]
        public string Name
        {
            get;
            set;
        }

        [JsonProperty("billerid")]
        public string BillerId
        {
            get;
            set;
        }

        [JsonProperty("supportedBids")]
        public List<int> SupportedBids
        {
            get;
            set;
        }
    }
}
