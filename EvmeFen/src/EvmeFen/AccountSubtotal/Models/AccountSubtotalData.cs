/*
 * JSON payload that opens the account subtotal popup: a heading, a total, label and amount rows,
 * the window's X and Y position, a large-font flag and the side the account bar is on. Amounts
 * arrive as plain strings, and AccountSubtotalVM adds the currency sign to them.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace EvmeFen.AccountSubtotal.Models
{
    public class AccountSubtotalData
    {
        [JsonProperty("mainAccountGroup")]
        public string MainAccountGroup { get; set; }

        [JsonProperty("totalAmount")]
        public string TotalAmount { get; set; }

        [JsonProperty("accountSubtotals")]
        public List<Subtotal> AccountSubtotals { get; set; }

        [JsonProperty("xPosition")]
        public int XPosition { get; set; }

        [JsonProperty("yPosition")]
        public int YPosition { get; set; }

        [JsonProperty("largeFontMode")]
        public bool LargeFontMode { get; set; }

        /// <summary>
        /// True moves the window so it sits to the left of the given X position and turns on the
        /// right arrow. False keeps the window at X and turns on the left arrow.
        /// </summary>
        [JsonProperty("acctBarOnRight")]
        public bool AcctBarOnRight { get; set; }
    }

    public class Subtotal
    {
        [JsonProperty("label")]
        public string SubtotalLabel { get; set; }

        [JsonProperty("amount")]
        public string Amount { get; set; }
    }
}
