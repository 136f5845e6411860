/*
 * Maps an institution directory record from JSON via Newtonsoft.Json: nested types hold the OFX,
 * FDS and FDP connection records, contact details, sign-in forms and field encryption keys.
 * Institution adds display helpers that fall back across those connection records, checks that
 * classify which services an institution offers, and a logo cache kept in the user's
 * application-data folder. A second constructor fills a record from one tab-separated line instead
 * of JSON. StartGettingMoreInfo completes a search result by copying connection records from the
 * institution model, looked up by Id or, in the CQAT environment, by the selected institution's
 * name.
 */
using EvmeFen.AddAccount;
using EvmeFen.AddAccount.Utility;
using Garmevo.Capabilities.App;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.Net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using System.Resources;

namespace EvmeFen.Institutions {
    public class Address {
        [JsonProperty("line1")]
        public string Line1 { get; set; }

        [JsonProperty("line2")]
        public string Line2 { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }
    }

    public class Contact {
        [JsonProperty("address")]
        public Address Address { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("phone")]
        public string PhoneNumber { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("loginUrl")]
        public string LoginUrl { get; set; }
    }

    /// <summary>
    /// OFX connection record; its service arrays hold names such as "BANKING", "INVESTMENT" or
    /// "INV_401K" that the Institution checks match exactly.
    /// </summary>
    public class Ofx {
        [JsonProperty("bid")]
        public Int32 Bid { get; set; }

        [JsonProperty("pid")]
        public Int32 Pid { get; set; }

        [JsonProperty("did")]
        public Int32 Did { get; set; }

        [JsonProperty("dcServices")]
        public string[] DcServices {get; set;}

         [JsonProperty("wcServices")]
        public string[] WcServices { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("contact")]
        public Contact Contact { get; set; }

        [JsonProperty("dcRegistrationUrl")]
        public string DcRegistrationUrl { get; set; }
    }

    /// <summary>
    /// One input of a sign-in form; DisplayOrder and MaxLength default to 0 when the JSON omits
    /// them.
    /// </summary>
    public class Field {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("cpId")]
        public string CpId { get; set; }

        [JsonProperty("displayOrder")]
        public Int32 DisplayOrder { get; set; }

        [JsonProperty("displayLabel")]
        public string DisplayLabel { get; set; }

        [JsonProperty("helpText")]
        public string HelpText { get; set; }

        [JsonProperty("maxLength")]
        public Int32 MaxLength { get; set; }

        [JsonProperty("encrypt")]
        public bool ShouldEncrypt { get; set; }
    }

    public class EncryptionKey {
        [JsonProperty("keyId")]
        public string KeyId { get; set; }

        [JsonProperty("expiresAt")]
        public string ExpiresAt { get; set; }

        [JsonProperty("algorithm")]
        public string Algorithm { get; set; }

        [JsonProperty("publicKey")]
        public string PublicKey { get; set; }

        [JsonProperty("signature")]
        public string Signature { get; set; }

        [JsonProperty("signatureAlgorithm")]
        public string SignatureAlgorithm { get; set; }
    }

    public class Form {
        [JsonProperty("fields")]
        public List<Field> Fields { get; set; }

        [JsonProperty("signature")]
        public string Signature { get; set; }

        [JsonProperty("signatureAlgorithm")]
        public string SignatureAlgorithm { get; set; }

        [JsonProperty("fieldEncryptionKey")]
        public EncryptionKey EncryptionKey { get; set; }

        [JsonProperty("authType")]
        public AuthType AuthType { get; set; }
    }

    public class PartnerAuth {
        [JsonProperty("partnerAuthUrl")]
        public string PartnerAuthUrl { get; set; }

        [JsonProperty("partnerUid")]
        public string PartnerUid { get; set; }

        [JsonProperty("intuitProperty")]
        public string IntuitProperty { get; set; }

        [JsonProperty("offeringRedirectUri")]
        public string OfferingRedirectUri { get; set; }

        [JsonProperty("fields")]
        public List<Field> Fields { get; set; }
    }

    public class Fds {
        [JsonProperty("id")]
        public string InstitutionId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("contact")]
        public Contact Contact { get; set; }

        [JsonProperty("loginUrl")]
        public string LoginUrl { get; set; }

        [JsonProperty("ewcServices")]
        public String[] EwcServices { get; set; }

        [JsonProperty("form")]
        public Form Form { get; set; }

        [JsonProperty("partnerAuth")]
        public PartnerAuth PartnerAuth { get; set; }

        /// <summary>
        /// Filled from the JSON key isEWCLive.
        /// </summary>
        [JsonProperty("isEWCLive")]
        public bool IsRestricted { get; set; }
    }

    public class Fdp {
        [JsonProperty("id")]
        public string InstitutionId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("contact")]
        public Contact Contact { get; set; }

        [JsonProperty("loginUrl")]
        public string LoginUrl { get; set; }

        [JsonProperty("ewcServices")]
        public String[] EwcServices { get; set; }

        [JsonProperty("form")]
        public Form Form { get; set; }

        [JsonProperty("channels")]
        public List<Channels> Channels { get; set; }
    }

    /// <summary>
    /// Search results fill the top-level service arrays, while the nested Ofx, Fds and Fdp records
    /// carry the details; the bForResults flags below choose between the two.
    /// </summary>
    public class Institution {
        public Institution() {

        }

        /// <summary>
        /// Any line that does not split into exactly 14 tab-separated fields leaves every property
        /// at its default.
        /// </summary>
        public Institution(string fiList) {
            ParseCQATFIList(fiList);
        }

        [JsonProperty("id")]
        public ulong Id { get; set; }

        [JsonProperty("ofx")]
        public Ofx Ofx { get; set; }

        [JsonProperty("fds")]
        public Fds Fds { get; set; }

        [JsonProperty("fdp")]
        public Fdp Fdp { get; set; }

        [JsonProperty("logoUrl")]
        public string LogoUrl { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("url")]
        public string FiUrl { get; set; }

        [JsonProperty("dcServices")]
        public String[] DcServices { get; set; }

        [JsonProperty("ewcServices")]
        public String[] EwcServices { get; set; }

        [JsonProperty("wcServices")]
        public String[] WcServices { get; set; }

        [JsonProperty("bidFrequency")]
        public ulong BidFrequency { get; set; }

        [JsonProperty("plaid")]
        public Plaid Plaid { get; set; }

        [JsonProperty("finicity")]
        public Finicity Finicity { get; set; }

        /// <summary>
        /// The connection the directory prefers: "OFX", "FDP", "PLAID", "FINICITY", ...
        /// </summary>
        [JsonProperty("preferredAggregator")]
        public string PreferredAggregator { get; set; }

        /// <summary>
        /// The institution's id at the aggregator.
        /// </summary>
        [JsonProperty("cpInstitutionId")]
        public string CpInstitutionId { get; set; }

        /// <summary>
        /// Set by DownloadLogo to either the placeholder image or the cache file path; not
        /// serialized.
        /// </summary>
        [JsonIgnore]
        public string LogoPath { get; set; }

        [JsonIgnore]
        public DelegateCommand OnSelection { get; set; }

        [JsonIgnore]
        public string SearchGroup { get; set; }

        [JsonIgnore]
        public string UrlDisplay {
            get {
                string tempUrl = FiUrl.Replace("http://", "");
                tempUrl = tempUrl.Replace("https://", "");
                if (tempUrl.EndsWith("/")) {
                    tempUrl = tempUrl.Remove(tempUrl.Length - 1, 1);
                }
                return tempUrl;
            }
        }

        /// <summary>
        /// Picks the record by whether its Contact exists, not by whether a phone is set: an Fds
        /// contact with no phone returns null without trying Fdp or Ofx.
        /// </summary>
        [JsonIgnore]
        public string FiPhone {
            get {
                if(Fds?.Contact == null) {
                    if(Fdp?.Contact== null) {
                        return Ofx?.Contact?.PhoneNumber;
                    }
                    return Fdp.Contact?.PhoneNumber;
                }
                return Fds.Contact?.PhoneNumber;
            }
        }

        /// <summary>
        /// Shows "NA" when FiPhone is null, empty or whitespace.
        /// </summary>
        [JsonIgnore]
        public string FiPhoneDisplay {
            get {
                if (!string.IsNullOrWhiteSpace(FiPhone))
                    return FiPhone;
                return "NA";
            }
        }

        public void StartDownloadingLogo() {
            DownloadLogo();
        }

        /// <summary>
        /// If the last search results apply, the session's selected institution is returned and
        /// this object is left unchanged. Otherwise the Ofx, Fds and Fdp records are copied from
        /// the model's copy; only the Id lookup also copies LogoUrl and downloads the logo. Returns
        /// null when the lookup finds nothing or no named institution is selected.
        /// </summary>
        public Institution StartGettingMoreInfo() {
            Institution tempInstitution = null;
            if (Utility.GetLastSearchResults()) {
                return AddAccountHelper.SessionInfo.SelectedInstitution;
            }
            if (!Utility.IsCQATEnvironment) {
                tempInstitution = AddAccountHelper.Instance.InstitutionModel.GetInstitution(Id);
                if (tempInstitution != null) {
                    LogoUrl = tempInstitution.LogoUrl;
                    Fds = tempInstitution.Fds;
                    Ofx = tempInstitution.Ofx;
                    Fdp = tempInstitution.Fdp;
                    DownloadLogo();
                }
            }
            else {
                if (AddAccountHelper.SessionInfo.SelectedInstitution != null && !string.IsNullOrEmpty(AddAccountHelper.SessionInfo.SelectedInstitution.Name)) {
                    tempInstitution = AddAccountHelper.Instance.InstitutionModel.GetFIValue(AddAccountHelper.SessionInfo.SelectedInstitution.Name);
                    Fds = tempInstitution.Fds;
                    Ofx = tempInstitution.Ofx;
                    Fdp = tempInstitution.Fdp;
                }
            }
            return tempInstitution;
        }

        /// <summary>
        /// Counts the non-empty lists among Ofx dc, Ofx wc, Fds ewc and Fdp ewc; two or more show
        /// the advanced option, e.g. Ofx.DcServices plus Fds.EwcServices gives 2 and true, while
        /// only Ofx.WcServices gives 1 and false.
        /// </summary>
        public bool IsAdvancedOptionVisible() {
            bool isAdvancedOptionVisible = false;
            int count = 0;

            if(Ofx != null && Ofx.DcServices != null && Ofx.DcServices.Length > 0) {
                count++;
            }

            if (Ofx != null && Ofx.WcServices != null && Ofx.WcServices.Length > 0) {
                count++;
            }

            if (Fds != null && Fds.EwcServices != null && Fds.EwcServices.Length > 0) {
                count++;
            }

            if (Fdp != null && Fdp.EwcServices != null && Fdp.EwcServices.Length > 0) {
                count++;
            }

            if (count > 1) {
                isAdvancedOptionVisible = true;
            }

            return isAdvancedOptionVisible;
        }

        /// <summary>
        /// The Plaid channel to sign in through: the sandbox or partner channel when the Plaid record names
        /// it, else Plaid itself.
        /// </summary>
        public Aggregator GetPlaidChannel() {
            switch (Plaid?.ChannelType) {
                case "PLAID_SANDBOX":
                    return Aggregator.PLAID_SANDBOX;
                case "PARTNERSTACK":
                    return Aggregator.PARTNERSTACK;
                default:
                    return Aggregator.PLAID;
            }
        }

        /// <summary>
        /// Default false checks the nested connection records; true checks the top-level arrays
        /// filled by search results.
        /// </summary>
        public bool IsInvestingAccount(bool bForResults = false) {
            if (!bForResults) {
                return IsInvestingAccountForSelection();
            }

            return IsInvestingAccountForResults();
        }

        /// <summary>
        /// Any non-empty ewc list counts as a loan connection, whatever it contains. Fdp is checked
        /// only when Fds or its list is null, so an empty Fds list yields false without looking at
        /// Fdp.
        /// </summary>
        public bool IsLoanAccount(bool bForResults = false) {
            bool isLoanAccount = false;
            if (bForResults) {
                isLoanAccount = IsLoanConnectionAvailable();
                return isLoanAccount;
            }
            if (Fds != null && Fds.EwcServices != null) {
                isLoanAccount = Fds.EwcServices.Length > 0;
            }
            else if (Fdp != null && Fdp.EwcServices != null) {
                isLoanAccount = Fdp.EwcServices.Length > 0;
            }
            return isLoanAccount;
        }

        /// <summary>
        /// True when the list contains "INVESTMENT" or "INV_401K". In Starter mode a list that also
        /// contains "BANKING" returns false, e.g. ["BANKING", "INVESTMENT"] is false in Starter and
        /// true otherwise. Null or empty lists return false.
        /// </summary>
        private bool IsConnectionAvailable(string[] connectionArray) {
            bool isInvestment = false;
            if(connectionArray != null && connectionArray.Length > 0) {
                if (Utility.IsStarter()) {
                    if (connectionArray.Contains("BANKING")) {
                        return isInvestment;
                    }
                }
                if (connectionArray.Contains("INVESTMENT") || connectionArray.Contains("INV_401K")) {
                    isInvestment = true;
                }
            }
            return isInvestment;
        }

        private bool IsLoanConnectionAvailable() {
            return EwcServices != null && EwcServices.Length > 0;
        }

        /// <summary>
        /// Checks DcServices, then WcServices, then EwcServices, stopping at the first list that
        /// shows an investment connection.
        /// </summary>
        private bool IsInvestingAccountForResults() {
            bool isInvestment = false;
            if (DcServices != null) {
                isInvestment = IsConnectionAvailable(DcServices);
            }

            if (!isInvestment && WcServices != null) {
                isInvestment = IsConnectionAvailable(WcServices);
            }

            if (!isInvestment && EwcServices != null) {
                isInvestment = IsConnectionAvailable(EwcServices);
            }

            return isInvestment;
        }

        /// <summary>
        /// Ofx dc then wc lists are tried first; the Fds and Fdp lists are read only if neither
        /// shows an investment connection.
        /// </summary>
        private bool IsInvestingAccountForSelection() {
            bool isInvestment = false;

            if (Ofx != null) {
                isInvestment = IsConnectionAvailable(Ofx.DcServices);
                if (!isInvestment) {
                    isInvestment = IsConnectionAvailable(Ofx.WcServices);
                }
            }
            if (!isInvestment) {
                if (Fds != null) {
                    isInvestment = IsConnectionAvailable(Fds.EwcServices);
                }
                // Fdp is consulted only when Fds shows no investment connection.
                if (!isInvestment && Fdp != null) {
                    isInvestment = IsConnectionAvailable(Fdp.EwcServices);
                }
            }
            return isInvestment;
        }

        /// <summary>
        /// Without a LogoUrl the relative placeholder path is used. The cache file is named from
        /// Id, so once it exists no request is made for that institution again.
        /// </summary>
        private void DownloadLogo() {
            if (string.IsNullOrWhiteSpace(LogoUrl)) {
                LogoPath = ".\\..\\Resources\\Images\\BankDummyLogo.png";
                return;
            }
            string logoImageName = Id + ".png";
            // LogoPath is set before downloading, so after a failed or rejected request it still
            // names this cache path even though no file was written.
            LogoPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Garmevo\\AccountLogo\\" + logoImageName;
            if (File.Exists(LogoPath)) {
                return;
            }
            try {
                Endpoint endPoint = new Endpoint {
                    Address = LogoUrl,
                    BasicHttpBinding = new BasicHttpBindingType {
                        Method = "GET",
                        Timeout = 30000
                    }
                };
                WebResult result = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString()).GetResponse(endPoint, true);
                // Only 200, 201 and 204 results are written to disk; any other status leaves the
                // cache empty so the next call tries again.
                if (result.StatusCode == (WebExceptionStatus)HttpStatusCode.OK || result.StatusCode == (WebExceptionStatus)HttpStatusCode.Created || result.StatusCode == (WebExceptionStatus)HttpStatusCode.NoContent) {
                    File.WriteAllBytes(LogoPath, result.ByteResponse);
                }
            }
            catch (Exception exc) {
                IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("Institutions::OnDownloadLogo - Exception message" + exc.Message, logType.VERBOSE);
            }
        }

        /// <summary>
        /// Fields used: 0 is the OFX Bid, 3 the name, 4 the URL and 5 the phone, both copied into
        /// all three contacts, and 8 and 11 feed the connection lists via GetConnectionType. A
        /// non-numeric field 0 throws inside the try after Name, Fds and Fdp are set, leaving those
        /// filled and Ofx without its lists.
        /// </summary>
        private void ParseCQATFIList(string fiList) {
            try {
                string[] FiData = fiList.Split('\t');
                if(FiData != null && FiData.Length == 14) {
                    Name = FiData[3].Trim();
                    Fds = new Fds();
                    Fds.Contact = new Contact();
                    Fds.Contact.Url = FiData[4].Trim(); //URL;
                    Fds.Contact.PhoneNumber = FiData[5].Trim(); // PHONE NO

                    Fdp = new Fdp();
                    Fdp.Contact = new Contact();
                    Fdp.Contact.Url = FiData[4].Trim(); //URL;
                    Fdp.Contact.PhoneNumber = FiData[5].Trim(); // PHONE NO

                    Ofx = new Ofx() ;
                    Ofx.Contact = new Contact();
                    Ofx.Bid = Int32.Parse(FiData[0].Trim());
                    Ofx.Contact.Url = FiData[4].Trim();
                    Ofx.Contact.PhoneNumber =  FiData[5].Trim();
                    Ofx.DcServices = GetConnectionType(FiData[8].Trim());
                    Ofx.WcServices = GetConnectionType(FiData[9].Trim());
                    Ofx.WcServices = GetConnectionType(FiData[11].Trim());
                }
            }
            catch (Exception exc) {
                IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("ParseCQATFIList - Exception message" + exc.Message, logType.VERBOSE);
            }
            }

        /// <summary>
        /// Keeps only the text before the first '&amp;', split on commas and trimmed, e.g.
        /// "BANKING, INVESTMENT&amp;X" gives ["BANKING", "INVESTMENT"]. An empty or whitespace
        /// value returns null, which the availability checks treat as no connection.
        /// </summary>
        private string[] GetConnectionType(string type) {
            string[] connectionTypeArray = null;
            if (!string.IsNullOrEmpty(type.Trim())) {
                string[] tempConnectionTypeArray = null;
                 tempConnectionTypeArray = type.Split('&');
                if(tempConnectionTypeArray.Length > 0) {
                    var finalArray = tempConnectionTypeArray[0].Split(',');
                    for (int i = 0; i < finalArray.Length; i++) {
                        finalArray[i] = finalArray[i].Trim();
                    }
                    connectionTypeArray = finalArray;
                }
            }
            return connectionTypeArray;
        }
    }
}
