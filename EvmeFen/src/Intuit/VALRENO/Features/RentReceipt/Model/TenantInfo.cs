/*
 * Holds everything one rent receipt shows: tenant details, amounts and dates kept as text, payment
 * mode, message, three addresses, signature settings and identifiers. Two read-only helpers derive
 * display values and are excluded from JSON.
 */
using System;
using System.Text;
using System.Security.Permissions;
using System.Windows.Controls;
using EvmeFen.RentReceipt.ViewModel;
using EvmeFen.RentReceipt.Resources;
using Newtonsoft.Json;


namespace EvmeFen.RentReceipt.Model
{
    public class TenantInfo
    {
        public TenantInfo()
        {
            // Only TenantName gets a non-null default; every other string property stays null
            // until it is assigned.
            TenantName = String.Empty;
        }
        public string TenantName { get; set; }

        public string TenantEmail { get; set; }

        public string AmountPaid { get; set; }

        public string AmountDue { get; set; }

        public string AccountHandle { get; set; }

        public string DateRentFrom { get; set; }

        public string DateRentTill { get; set; }

        public string DateReceiptCreation { get; set; }

        public string ReceiptNumber { get; set; }

        public string ReceiptTitle { get; set; }

        public ModeOfPayment ModeOfPayment { get; set; }

        public string ModeOfPayementText { get; set; }

        public string MessageToTenant { get; set; }

        public Address PropertyAddress { get; set; }

        public Address SenderAddress { get; set; }

        public Address ReceiverAddress { get; set; }

        public long TransactionID { get; set; }
        public string AccountName { get; set; }
        public int RentDueOn { get; set; }

        [JsonIgnore]
        public string ShowPropertyAddress
        {
            get
            {
                // PropertyAddress is read without a check, so it must be set before this getter
                // runs.
                StringBuilder propertyDetails = new StringBuilder();
                propertyDetails.AppendFormat("{0}, {1}, {2}, {3}", PropertyAddress.Street, PropertyAddress.City, PropertyAddress.State, PropertyAddress.ZipCode);
                // This run of separators appears only when City and State are both empty. For
                // example, "1 Main", "", "", "12345" becomes "1 Main 12345", while a single empty
                // part leaves ", ," in the text.
                propertyDetails.Replace(", , ,", "");
                return propertyDetails.ToString();
            }
        }

        [JsonIgnore]
        public double StrToDoublAmountPaid
        {
            get
            {
                double amountPaid = 0;
                // Parses with the current culture and the default number styles. A null, empty or
                // currency-prefixed AmountPaid such as "$50" fails to parse, and the result is 0.
                Double.TryParse(this.AmountPaid, out amountPaid);
                return amountPaid;
            }
        }
        public string PropertyTagName { get; set; }
        public ParentDetails ParentInfo { get; set; }
        public RequestType RequestType { get; set; }
        public bool UseSignature { get; set; }
        public SignatureRequestType SignatureRequestType { get; set; }
        public Signature Signature { get; set; }
    }
}
