using System.Windows;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.BidMigration.Model
{
    /// <summary>
    /// Data required for the Bid migration.
    /// </summary>
    public class BidMigrationData
    {
        /// <summary>
        /// DotNet constructor
        /// </summary>
        public BidMigrationData()
        {
            // The command is created here so it exists before any binding reads it; it is excluded
            // from JSON, so a deserialized object still gets it from this constructor.
            Reauthorize = new DelegateCommand<Window>(OnReauthorize);
        }

        /// <summary>
        /// Parent window may be null when the command is invoked without a parameter;
        /// reauthorization still starts in that case.
        /// </summary>
        private void OnReauthorize(Window parentWindow)
        {
            // The window is closed before reauthorization starts, so the migration page is gone
            // while the new connection is being set up.
            parentWindow?.Close();
            // Reauthorization uses NewBid, not Bid, so the account is moved to the new bank
            // connection.
            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").StartReauthorize(AccountHandle, NewBid);
        }

        /// <summary>
        /// Name of the account (nick name)
        /// </summary>
        [JsonProperty("accountName")]
        public string AccountName { get; set; }

        /// <summary>
        /// Name of the bank
        /// </summary>
        [JsonProperty("bankName")]
        public string BankName { get; set; }

        /// <summary>
        /// Account handle
        /// </summary>
        [JsonProperty("accountHandle")]
        public uint AccountHandle { get; set; }

        /// <summary>
        /// User name
        /// </summary>
        [JsonProperty("userName")]
        public string UserName { get; set; }

        /// <summary>
        /// Bid
        /// </summary>
        [JsonProperty("bid")]
        public uint Bid { get; set; }

        /// <summary>
        /// New Bid associated with the account. 
        /// </summary>
        [JsonProperty("newBid")]
        public uint NewBid { get; set; }

        /// <summary>
        /// Command to Reauthorize the account
        /// </summary>
        [JsonIgnore]
        public DelegateCommand<Window> Reauthorize { get; set; }

        /// <summary>
        /// Bid Specific message to be shown on the Bridge Page.
        /// </summary>
        [JsonIgnore]
        public string BidSpecificMessage { get; set; }

        /// <summary>
        /// Flag to indicate if the Bid Specific Message should be shown.
        /// </summary>
        [JsonIgnore]
        public bool ShowBidSpecificMessage => !string.IsNullOrWhiteSpace(BidSpecificMessage);

        /// <summary>
        /// URL link for Bid specific message.
        /// </summary>
        [JsonIgnore]
        public string BidSpecificLearnMoreURL { get; set; }

        /// <summary>
        /// Flag to indicate if the Learn More URL should be shown.
        /// </summary>
        [JsonIgnore]
        public bool ShowBidSpecificLearnMoreURL => !string.IsNullOrWhiteSpace(BidSpecificLearnMoreURL);
    }
}
