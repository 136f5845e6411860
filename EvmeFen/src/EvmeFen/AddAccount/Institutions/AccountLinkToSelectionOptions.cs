namespace EvmeFen.AddAccount.Institutions
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// Defines the <see cref="AccountLinkToSelectionOptions" />
    /// </summary>
    public class AccountLinkToSelectionOptions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AccountLinkToSelectionOptions"/> class.
        /// </summary>
        public AccountLinkToSelectionOptions()
        {
            // AccountLinkToAccounts is the full set from the JSON; LinkToAccounts is the filtered,
            // non-serialized view the parent rebuilds.
            this.AccountLinkToAccounts = new List<AccountLinkToAccountDetails>();
            // LinkToAccounts is a plain List, so clearing and refilling it raises no collection
            // change for bindings.
            this.LinkToAccounts = new List<AccountLinkToAccountDetails>();
        }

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

        /// <summary>
        /// Gets or sets the AccountLinkToAccounts.
        /// </summary>
        [JsonProperty("accountLinkToAccounts")]
        public List<AccountLinkToAccountDetails> AccountLinkToAccounts { get; set; }

        /// <summary>
        /// Gets or sets the SelectedLinkToAccount.
        /// </summary>
        [JsonIgnore]
        public AccountLinkToAccountDetails SelectedLinkToAccount { get; set; }

        /// <summary>
        /// Gets or sets the LinkToAccounts.
        /// </summary>
        [JsonIgnore]
        public List<AccountLinkToAccountDetails> LinkToAccounts { get; set; }
    }
}
