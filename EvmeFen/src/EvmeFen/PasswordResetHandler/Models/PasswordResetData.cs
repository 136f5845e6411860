using System.Collections.Generic;

using Newtonsoft.Json;

namespace EvmeFen.PasswordResetHandler.Models
{
    /// <summary>
    /// Root JSON object. All of its data sits under the "qdfdata" key.
    /// </summary>
    internal class PasswordResetData
    {
        [JsonProperty("qdfdata")]
        public QdfData QdfDataCollection { get; set; }

        /// <summary>
        /// Builds a new list on every read. Names that are null or whitespace are skipped, and the
        /// rest are lowercased so that matching ignores case. The list is empty when AccountsData
        /// is null.
        /// </summary>
        public List<string> AccountName
        {
            get
            {
                List<string> accountsname = new List<string>();

                if(QdfDataCollection.AccountsData != null)
                {
                    foreach (var item in QdfDataCollection.AccountsData)
                    {
                        if (!string.IsNullOrWhiteSpace(item.AccountName))
                        {
                            string accountName = item.AccountName;
                            accountsname.Add(accountName.ToLower());
                        }
                    }
                }
                return accountsname;
            }
        }
    }

    /// <summary>
    /// JSON field names are case-sensitive here and must match the JsonProperty keys exactly. Each
    /// *Index field sits beside the array it belongs to.
    /// </summary>
    internal class QdfData
    {
        //store accounts data in this collection
        [JsonProperty("accountsinfo")]
        public AccountsData[] AccountsData { get; set; }

        [JsonProperty("accountsIndex")]
        public int AccountsIndex { get; set; }

        //store credit card payee data in this collection
        [JsonProperty("creditcardpayeeinfo")]
        public CreditCardPayeeData[] CreditCardPayeeData { get; set; }

        [JsonProperty("payeeIndex")]
        public int PayeeIndex { get; set; }

        [JsonProperty("creditcardpaymentinfo")]
        public CreditCardPaymentData[] CreditCardPaymentData { get; set; }

        [JsonProperty("paymentIndex")]
        public int PaymentIndex { get; set; }

        [JsonProperty("mortgagepaymentinfo")]
        public MortgagePaymentData[] MortgagePaymentData { get; set; }

        [JsonProperty("mortgageIndex")]
        public int MortgageIndex { get; set; }

        //store user profile information.
        [JsonProperty("garmevoUserName")]
        public string garmevoUserName { get; set; }

        [JsonProperty("garmevoUserId")]
        public string GarmevoUserId { get; set; }

        [JsonProperty("garmevoRegIdInfo")]
        public string GarmevoRegIdInfo { get; set; }

        [JsonProperty("garmevoUserRegisteredFlag")]
        public bool garmevoUserRegisteredFlag { get; set; }

        [JsonProperty("garmevoUserSignedupFlag")]
        public bool GarmevoUserSignedupFlag { get; set; }

        [JsonProperty("garmevoAuthStoredInVaultFlag")]
        public bool GarmevoAuthStoredInVaultFlag { get; set; }

        [JsonProperty("garmevoShownStratupFlag")]
        public bool GarmevoShownStratupFlag { get; set; }

        /// <summary>
        /// Kept in memory only. It is never written to or read from the JSON.
        /// </summary>
        [JsonIgnore]
        public string GarmevoAuthHeader { get; set; }

    }

    internal class AccountsData
    {
        public AccountsData(string accountName, bool selected)
        {
            AccountName = accountName;
            IsSelected = selected;
        }

        [JsonProperty("accountname")]
        public string AccountName { get; set; }

        /// <summary>
        /// UI selection state that is not serialized.
        /// </summary>
        [JsonIgnore]
        public bool IsSelected { get; set; }
    }

    internal class CreditCardPayeeData
    {
        [JsonProperty("payee")]
        public string Payee { get; set; }

        [JsonProperty("date")]
        public string Date { get; set; }

        [JsonProperty("cardname")]
        public string CardNumber { get; set; }

        [JsonProperty("amount")]
        public string Amount{ get; set; }
    }

    internal class CreditCardPaymentData
    {
        [JsonProperty("date")]
        public string Date { get; set; }

        [JsonProperty("cardname")]
        public string CardNumber { get; set; }

        [JsonProperty("amount")]
        public string Amount { get; set; }
    }

    internal class MortgagePaymentData
    {
        public MortgagePaymentData(string accountName)
        {
            AccountName = accountName;
        }

        [JsonProperty("date")]
        public string Date { get; set; }

        [JsonProperty("accountname")]
        public string AccountName { get; set; }

        [JsonProperty("amount")]
        public string Amount { get; set; }

        /// <summary>
        /// UI selection state that is not serialized.
        /// </summary>
        [JsonIgnore]
        public bool IsSelected { get; set; }
    }

    //This class for reading passwordremoverdata.xml to extract account details
    [System.Serializable]
	[System.Xml.Serialization.XmlRoot("passwordremoverdata")]
	public class PasswordRemoverData
	{
		/// <summary>
		/// Maps the XML element &lt;passwordremoverdata&gt;&lt;accountdetails&gt;&lt;account
		/// name="..."/&gt;. Repeated &lt;account&gt; elements fill the array.
		/// </summary>
		[System.Xml.Serialization.XmlElement("accountdetails")]
		public AccountDetails AccountDetails { get; set; }

		[System.Xml.Serialization.XmlElement("mortgageaccountdetails")]
		public MortgageAccountDetails MortgageAccountDetails { get; set; }
	}

    public class AccountDetails
	{
		[System.Xml.Serialization.XmlElement("account")]
		public Account[] Accounts { get; set; }
	}

    public class MortgageAccountDetails
    {
        [System.Xml.Serialization.XmlElement("account")]
        public Account[] Accounts { get; set; }
    }

    /// <summary>
    /// The name comes from the "name" attribute, not from the element text.
    /// </summary>
    public class Account
	{
		[System.Xml.Serialization.XmlAttribute("name")]
		public string AccountName { get; set; }
	}
}
