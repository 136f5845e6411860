/*
 * Newtonsoft.Json data shapes for linking accounts through aggregators: institution records for
 * two aggregators, logos, channels, and the login request, login response and poll shapes. The
 * only behaviour is InstitutionLoginRequest.PopulateData, which fills a request from an Aggregator
 * value, names and ids. The JsonProperty strings set the JSON field names. Renaming a C# property
 * leaves the JSON unchanged, but editing an attribute string changes the wire format.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System;
using Garmevo.Capabilities.App;
using System.Windows;
using Garmevo.Capabilities.Helper;
using Garmevo.Interface;
using Garmevo.Interface.IniReader;

namespace EvmeFen.Institutions
{
    /// <summary>
    /// Minimal institution record: id, display name and the widgetAggInfoRef string.
    /// </summary>
    public class Finicity
    {
        [JsonProperty("id")]
        public string InstitutionId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("widgetAggInfoRef")]
        public string WidgetAggInfoRef { get; set; }
    }

    /// <summary>
    /// Larger institution record than Finicity. It adds services and countries as string arrays,
    /// plus channel and auth type both at the top level and in each Channels entry.
    /// </summary>
    public class Plaid
    {
        [JsonProperty("id")]
        public string InstitutionId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("widgetAggInfoRef")]
        public string WidgetAggInfoRef { get; set; }

        [JsonProperty("services")]
        public string[] Services { get; set; }

        [JsonProperty("countries")]
        public string[] Countries { get; set; }

        [JsonProperty("channels")]
        public List<Channels> Channels { get; set; }

        [JsonProperty("channelType")]
        public string ChannelType { get; set; }

        [JsonProperty("authType")]
        public string AuthType { get; set; }
    }

    /// <summary>
    /// Wrapper whose "logo" field holds a list of sized images; Logo.LogoUrl maps the JSON "uri"
    /// field.
    /// </summary>
    public class Logos
    {
        [JsonProperty("logo")]
        public List<Logo> Logo { get; set; }
    }

    public class Logo
    {
        [JsonProperty("height")]
        public int Height { get; set; }

        [JsonProperty("width")]
        public int Width { get; set; }

        [JsonProperty("uri")]
        public string LogoUrl { get; set; }
    }

    /// <summary>
    /// One channel and auth-type pair per list entry, despite the plural class name.
    /// </summary>
    public class Channels
    {
        [JsonProperty("channelType")]
        public string ChannelType { get; set; }

        [JsonProperty("authType")]
        public string AuthType { get; set; }
    }

    #region Aggregation Flow

    /// <summary>
    /// One account in a poll response, listing each aggregator that reports it.
    /// </summary>
    public class PollAccount
    {
        [JsonProperty("aggregators")]
        public PollAccountAggregator[] Aggregators { get; set; }
    }

    /// <summary>
    /// One aggregator's view of an account: its channel, its cpId and its cpDetails.
    /// </summary>
    public class PollAccountAggregator
    {
        [JsonProperty("channel")]
        public string Channel { get; set; }

        [JsonProperty("cpDetails")]
        public PollCpDetails CpDetails { get; set; }

        [JsonProperty("cpId")]
        public string CpId { get; set; }
    }

    public class PollCpDetails
    {
        [JsonProperty("aggStatus")]
        public string AggStatus { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("subType")]
        public string SubType { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }
    }

    /// <summary>
    /// Login request body. PopulateData sets Channel and Aggregators together so they agree.
    /// </summary>
    public class InstitutionLoginRequest
    {
        [JsonProperty("cpSetupMode")]
        public string CpSetupMode { get; set; }

        [JsonProperty("channel")]
        public string Channel { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("cpInstitutionId")]
        public string CpInstitutionId { get; set; }

        [JsonProperty("institutionId")]
        public string InstitutionId { get; set; }

        [JsonProperty("aggregators")]
        public List<LoginAggregator> Aggregators { get; set; }

        [JsonProperty("clientId")]
        public string ClientId { get; set; }
        /// <summary>
        /// Left out of the JSON when null. PopulateData sets it to null when institutionLoginId is
        /// 0.
        /// </summary>
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public string Id { get; set; }

        /// <summary>
        /// Each call sets a new upper-case hyphenated GUID as ClientId. Example: FINICITY_SANDBOX
        /// with institutionLoginId 0 gives Channel "FINICITY", Id null (so no "id" field is
        /// written) and one aggregator entry with cpChannel "FINICITY". PLAID_SANDBOX instead keeps
        /// "PLAID_SANDBOX". An Aggregator value outside these four leaves Channel at its previous
        /// value.
        /// </summary>
        public void PopulateData(Aggregator aggregator, string name, string cpInstitutionId, string institutionId, ulong institutionLoginId = 0)
        {
            ClientId = Guid.NewGuid().ToString("D").ToUpper();
            Id = institutionLoginId > 0 ? institutionLoginId.ToString() : null;
            Name = name;
            if (aggregator == Aggregator.PLAID)
                Channel = "PLAID";
            else if (aggregator == Aggregator.PLAID_SANDBOX)
                Channel = "PLAID_SANDBOX";
            else if (aggregator == Aggregator.FINICITY)
                Channel = "FINICITY";
            else if (aggregator == Aggregator.FINICITY_SANDBOX)
                Channel = "FINICITY";

            // Always exactly one entry, and it copies Channel, so it must be built after the
            // channel is chosen.
            Aggregators = new List<LoginAggregator>()
                {
                    new LoginAggregator()
                    {
                        CpChannel = Channel
                    }
                };

            // Every request built here uses the same setup mode.
            CpSetupMode = "OAUTH_PRE_DISCOVERY";
            CpInstitutionId = cpInstitutionId;
            InstitutionId = institutionId;
        }
    }

    public class LoginAggregator
    {
        [JsonProperty("cpChannel")]
        public string CpChannel { get; set; }
    }

    /// <summary>
    /// Per-aggregator account list for a login. Each entry has ids, the channel, names, a masked
    /// account number and a NormalizeOnlineBalance flag.
    /// </summary>
    public class LoginCpData
    {
        [JsonProperty("aggregators")]
        public List<LoginCpDataAggregator> Aggregators { get; set; }
    }

    public class LoginCpDataAggregator
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("channel")]

        public string Channel { get; set; }

        [JsonProperty("cpId")]
        public string CpId { get; set; }

        [JsonProperty("cpLoginId")]
        public string CpLoginId { get; set; }

        [JsonProperty("accountName")]
        public string AccountName { get; set; }

        [JsonProperty("accountNumberMasked")]
        public string AccountNumberMasked { get; set; }

        [JsonProperty("normalizeOnlineBalance")]
        public bool NormalizeOnlineBalance { get; set; }
    }

    public class InstitutionLoginResponse
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("pollingReference")]
        public string PollingReference { get; set; }

        [JsonProperty("partnerAuthUrl")]
        public string PartnerAuthUrl { get; set; }
    }

    /// <summary>
    /// Key and value pair, as found in the credentials array of AggregationPollResponse.
    /// </summary>
    public class Credentials
    {
        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }

    /// <summary>
    /// Poll result with an overall status and IsProcessing flag, plus accounts, per-aggregator
    /// status and credentials.
    /// </summary>
    public class AggregationPollResponse
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("accounts")]
        public PollAccount[] Accounts { get; set; }

        [JsonProperty("aggregators")]
        public AggregationPollAggregator[] Aggregators { get; set; }

        [JsonProperty("credentials")]
        public Credentials[] Credentials { get; set; }

        [JsonProperty("isProcessing")]
        public bool IsProcessing { get; set; }
    }

    /// <summary>
    /// Per-channel status in a poll. Its IsProcessing is separate from the response-level flag.
    /// </summary>
    public class AggregationPollAggregator
    {
        [JsonProperty("channel")]
        public string Channel { get; set; }

        [JsonProperty("aggStatus")]
        public string AggStatus { get; set; }

        [JsonProperty("isProcessing")]
        public bool IsProcessing { get; set; }
    }

    #endregion
}
