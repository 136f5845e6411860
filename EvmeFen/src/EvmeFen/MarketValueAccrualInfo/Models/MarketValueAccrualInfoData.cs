/*
 * JSON payload for the market value accrual popup: its position, a large-font flag and institution
 * names. The names list starts empty when the JSON omits it, but an explicit JSON null still sets
 * it to null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace EvmeFen.MarketValueAccrualInfo.Models
{
    public class MarketValueAccrualInfoData
    {
        [JsonProperty("xPosition")]
        public int XPosition { get; set; }

        [JsonProperty("yPosition")]
        public int YPosition { get; set; }

        [JsonProperty("largeFontMode")]
        public bool LargeFontMode { get; set; }

        [JsonProperty("financialInstitutionNames")]
        public List<string> FinancialInstitutionNames { get; set; } = new List<string>();
    }
}
