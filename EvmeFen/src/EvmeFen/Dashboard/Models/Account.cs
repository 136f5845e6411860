/*
 * Carries one account's bank name, name, three balances, investing flag and type codes for the
 * dashboard. Each property is tied to a fixed camelCase JSON key through JsonProperty, so Json.NET
 * reads and writes those keys whatever the C# names are.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Garmevo.Capabilities.Collection;

namespace EvmeFen.Dashboard.Models
{
   public class Account : KeyedObservableItemBase
   {
      [JsonProperty("handle")]
      public ushort Handle { get; set; }

      [JsonProperty("bankName")]
      public string BankName { get; set; }

      [JsonProperty("name")]
      public string Name { get; set; }

      [JsonProperty("currentBalance")]
      public double CurrentBalance { get; set; }

      [JsonProperty("endingBalance")]
      public double EndingBalance { get; set; }

      [JsonProperty("onlineBalance")]
      public double OnlineBalance { get; set; }

      /// <summary>
      /// The key "investingAccount" maps to IsInvestingAccount, so renaming the property leaves the
      /// JSON format unchanged.
      /// </summary>
      [JsonProperty("investingAccount")]
      public bool IsInvestingAccount { get; set; }

      [JsonProperty("accountType")]
      public ushort AccountType { get; set; }

      [JsonProperty("accountSubType")]
      public ushort AccountSubType { get; set; }
   }
}
