namespace EvmeFen.AddAccount.Institutions
{
    using Newtonsoft.Json;

    /// <summary>
    /// Defines the <see cref="AccountTypeOptions" />
    /// </summary>
    public class AccountTypeOptions
    {
        /// <summary>
        /// Gets or sets the Value.
        /// </summary>
        [JsonProperty("Value")]
        public int Value { get; set; }

        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        [JsonProperty("Name")]
        public string Name { get; set; }
    }
}
