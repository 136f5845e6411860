using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Intuit.VALRENO.Features.PasswordResetHandler.Models
{
    /// <summary>
    /// Represents JSON Object
    /// </summary>
    class PasswordResetData
    {
        /// <summary>
        /// QDF Data
        /// </summary>
        [JsonProperty("qdfdata")]
        public QdfData QdfDataCollection { get; set; }

        /// <summary>
        /// Gets the List of Account Name
        /// </summary>
        public List<string> AccountName
        {
            // Builds a new list on every read, so editing the returned list never changes the
            // stored data.
            get
            {                
                var accounts = new List<string>();
                // Throws if QdfDataCollection or its AccountsData is null, so the JSON must hold
                // "qdfdata" with an "accountsinfo" array before this is read.
                foreach (var item in QdfDataCollection.AccountsData)
                {
                    // Skips null, empty and whitespace-only names, so the result can be shorter
                    // than AccountsData, and indexes do not line up with it.
                    if (!String.IsNullOrWhiteSpace(item.AccountName))
                    {
                        string account = item.AccountName;
                        // Lower-cased with the current culture so matching is case-insensitive;
                        // duplicates are kept, e.g. "Checking" and "CHECKING" both become
                        // "checking".
                        accounts.Add(account.ToLower());
                    }
                }
                return accounts;
            }
        }
    }

    /// <summary>
    /// Mirrors the "qdfdata" JSON object; each array of transactions has its own separate index
    /// property.
    /// </summary>
    class QdfData
    {
        /// <summary>
        /// Gets or Sets Accounts Data
        /// </summary>
        [JsonProperty("accountsinfo")]
        public AccountsData[] AccountsData { get; set; }

        /// <summary>
        /// Gets or Sets Account Index
        /// </summary>
        [JsonProperty("accountsIndex")]
        public int AccountsIndex { get; set; }

        /// <summary>
        /// Gets or Sets CreditCardPayee Data
        /// </summary>
        [JsonProperty("creditcardpayeeinfo")]
        public CreditCardPayeeData[] CreditCardPayeeData { get; set; }

        /// <summary>
        /// Gets or Sets Payee Index
        /// </summary>
        [JsonProperty("payeeIndex")]
        public int PayeeIndex { get; set; }

        /// <summary>
        /// Gets or Sets Payment Data
        /// </summary>
        [JsonProperty("creditcardpaymentinfo")]
        public CreditCardPaymentData[] CreditCardPaymentData { get; set; }

        /// <summary>
        /// Gets or Sets Payment Index
        /// </summary>
        [JsonProperty("paymentIndex")]
        public int PaymentIndex { get; set; }

        /// <summary>
        /// Gets or Sets Mortgage Payment Data
        /// </summary>
        [JsonProperty("mortgagepaymentinfo")]
        public MortgagePaymentData[] MortgagePaymentData { get; set; }

        /// <summary>
        /// Gets or Sets Mortgage Index
        /// </summary>
        [JsonProperty("mortgageIndex")]
        public int MortgageIndex { get; set; }

        /// <summary>
        /// Gets or Sets username
        /// </summary>
        [JsonProperty("quickenUserName")]
        public string quickenUserName { get; set; }

        /// <summary>
        /// Gets or Sets quickenUserId
        /// </summary>
        [JsonProperty("quickenUserId")]
        public string QuickenUserId { get; set; }

        /// <summary>
        /// Gets or Sets quickenRegIdInfo
        /// </summary>
        [JsonProperty("quickenRegIdInfo")]
        public string QuickenRegIdInfo { get; set; }

        /// <summary>
        /// True if quicken has been user-registered. False if not.
        /// </summary>
        [JsonProperty("quickenUserRegisteredFlag")]
        public bool quickenUserRegisteredFlag { get; set; }

        /// <summary>
        /// True if quicken has been user-signed up. False if not.
        /// </summary>
        [JsonProperty("quickenUserSignedupFlag")]
        public bool QuickenUserSignedupFlag { get; set; }

        /// <summary>
        /// True if quicken has been signed in and has stored the authenticator details in vault. False if not.
        /// </summary>
        [JsonProperty("quickenAuthStoredInVaultFlag")]
        public bool QuickenAuthStoredInVaultFlag { get; set; }

        /// <summary>
        /// True if quicken has been signed in and showed startup alerts. False if not.
        /// </summary>
        [JsonProperty("quickenShownStratupFlag")]
        public bool QuickenShownStratupFlag { get; set; }
    }

    class AccountsData
    {
        /// <summary>
        /// The only constructor takes parameters, so Json.NET binds "accountname" to accountName by
        /// name; selected has no JSON key and gets false.
        /// </summary>
        public AccountsData(string accountName, bool selected)
        {
            AccountName = accountName;
            // IsSelected is marked JsonIgnore, so it holds only UI selection state and is lost on
            // every round trip.
            IsSelected = selected;
        }

        /// <summary>
        /// Gets or Sets Account Name
        /// </summary>
        [JsonProperty("accountname")]
        public string AccountName { get; set; }

        /// <summary>
        /// Ignored during Serialization and Deserialization
        /// </summary>
        [JsonIgnore]
        public bool IsSelected { get; set; }
    }

    /// <summary>
    /// Date and amount stay strings exactly as they appear in the JSON, so any comparison against
    /// them is text-based.
    /// </summary>
    class CreditCardPayeeData
    {
        /// <summary>
        /// Gets or Sets Payee
        /// </summary>
        [JsonProperty("payee")]
        public string Payee { get; set; }

        /// <summary>
        /// Gets or Sets Date
        /// </summary>
        [JsonProperty("date")]
        public string Date { get; set; }

        /// <summary>
        /// Gets or Sets CardNumber
        /// </summary>
        [JsonProperty("cardname")]
        public string CardNumber { get; set; }

        /// <summary>
        /// Gets or Sets Amount
        /// </summary>
        [JsonProperty("amount")]
        public string Amount { get; set; }
    }

    class CreditCardPaymentData
    {
        /// <summary>
        /// Gets or Sets Date
        /// </summary>
        [JsonProperty("date")]
        public string Date { get; set; }

        /// <summary>
        /// Gets or Sets CardNumber
        /// </summary>
        [JsonProperty("cardname")]
        public string CardNumber { get; set; }

        /// <summary>
        /// Gets or Sets Amount
        /// </summary>
        [JsonProperty("amount")]
        public string Amount { get; set; }
    }

    class MortgagePaymentData
    {
        /// <summary>
        /// Json.NET fills accountName through this constructor; Date, Amount and IsSelected are set
        /// afterwards through their setters.
        /// </summary>
        public MortgagePaymentData(string accountName)
        {
            AccountName = accountName;
        }

        /// <summary>
        /// Gets or Sets Date
        /// </summary>
        [JsonProperty("date")]
        public string Date { get; set; }

        /// <summary>
        /// Gets or Sets AccountName
        /// </summary>
        [JsonProperty("accountname")]
        public string AccountName { get; set; }

        /// <summary>
        /// Gets or Sets Amount
        /// </summary>
        [JsonProperty("amount")]
        public string Amount { get; set; }

        /// <summary>
        /// Ignored during Serialization and Deserialization
        /// </summary>
        [JsonIgnore]
        public bool IsSelected { get; set; }
    }

}
