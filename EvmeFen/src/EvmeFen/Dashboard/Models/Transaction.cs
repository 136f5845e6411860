/*
 * Models transactions read from JSON, together with their split lines and display helpers. After
 * deserialization, ProcessData takes the parent and leaf category names from each colon-separated
 * full category name and copies Payee into PayeeDisplayName. CopyIfDifferent later merges a
 * refreshed copy of the same transaction into an existing instance. The OpenAccountRegister
 * command, built in the constructor, asks the application manager to open the register at this
 * transaction's account handle and index.
 */
using Newtonsoft.Json;
using Garmevo.Capabilities.Collection;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Interface;
using System.Collections.Generic;
using System.Linq;
using System;
namespace EvmeFen.Dashboard.Models
{
    public class SplitData
    {
        /// <summary>
        /// The names start empty rather than null, so ProcessData's Split calls have a string to
        /// work on when the JSON omits them.
        /// </summary>
        public SplitData()
        {
            FullCategoryName = string.Empty;
            ParentCategoryName = string.Empty;
            CategoryName = string.Empty;
        }

        [JsonProperty("amount")]
        public double Amount { get; set; }

        [JsonProperty("fullCategoryName")]
        public string FullCategoryName { get; set; }

        [JsonProperty("categoryQid")]
        public uint CategoryQid { get; set; }

        [JsonProperty("categoryType")]
        public ushort CategoryType { get; set; }

        //Display name for transaction or account category
        [JsonProperty("categoryName")]
        public string CategoryName { get; set; }

        [JsonIgnore]
        public string ParentCategoryName { get; set; }
    }

    public class Transaction : KeyedObservableItemBase
    {
        public Transaction()
        {
            FullCategoryName = string.Empty;
            ParentCategoryName = string.Empty;
            CategoryName = string.Empty;
            Splits = new List<SplitData>();
            // The command is created once per instance, is bound to OnOpenAccountRegister, and is
            // skipped by JSON.
            OpenAccountRegister = new DelegateCommand(OnOpenAccountRegister);
        }

        [JsonProperty("accountHandle")]
        public ushort AccountHandle { get; set; }

        [JsonProperty("categoryQid")]
        public uint CategoryQid { get; set; }

        [JsonProperty("date")]
        public string Date { get; set; }

        [JsonProperty("amount")]
        public double Amount { get; set; }

        [JsonProperty("payee")]
        public string Payee { get; set; }

        [JsonProperty("accountType")]
        public ushort AccountType { get; set; }

        [JsonProperty("accountSubType")]
        public ushort AccountSubType { get; set; }

        [JsonProperty("accountName")]
        public string AccountName { get; set; }

        [JsonProperty("index")]
        public uint TransactionIndex { get; set; }

        [JsonProperty("fullCategoryName")]
        public string FullCategoryName { get; set; }

        [JsonProperty("categoryType")]
        public ushort CategoryType { get; set; }

        [JsonProperty("splits")]
        public List<SplitData> Splits { get; set; }

        [JsonIgnore]
        public string SplitTooltipCategoryName
        {
            get
            {
                // The tooltip has one line per split in list order, and it matches
                // SplitTooltipAmount line for line so the two align.
                List<string> names = Splits.Select(splitData => splitData.CategoryName).ToList();
                return string.Join(Environment.NewLine, names);
            }
        }

        [JsonIgnore]
        public string SplitTooltipAmount
        {
            get
            {
                // C2 uses the current culture, unlike the fixed en-US formatting in SecurityData.
                List<string> names = Splits.Select(splitData => splitData.Amount.ToString("C2")).ToList();
                return string.Join(Environment.NewLine, names);
            }
        }
        /// <summary>
        /// Category display name for category or account category name for transfers
        /// </summary>
        [JsonIgnore]
        public string CategoryName { get; set; }

        /// <summary>
        /// Display name for the parent category name , In case of Account category , its just account name
        /// </summary>
        [JsonIgnore]
        public string ParentCategoryName { get; set; }

        [JsonIgnore]
        public string PayeeDisplayName { get; set; }

        [JsonIgnore]
        public DelegateCommand OpenAccountRegister { get; set; }

        [JsonIgnore]
        public string ShortDate
        {
            get
            {
                DateTime date;
                // A missing or unparseable date shows today's date instead, in the same short
                // month-and-day form.
                if (!DateTime.TryParse(Date, out date))
                    return DateTime.Today.ToString("MMM d");
                return date.ToString("MMM d");
            }
        }

        /// <summary>
        /// Flag to show the split text
        /// </summary>
        [JsonIgnore]
        public bool ShowSplitText
        {
            get
            {
                // This is true only when CategoryName equals the literal "--Splits--". ProcessData
                // normally sets CategoryName to the last colon-separated segment of
                // FullCategoryName.
                return CategoryName == "--Splits--";
            }
        }

        public void CopyIfDifferent(Transaction transaction)
        {
            // Only a refresh of the same transaction is merged, so a different Qid leaves this
            // instance untouched.
            if (this.Qid != transaction.Qid)
                return;

            // AccountName and CategoryName follow their ids: each is copied only when
            // AccountHandle or CategoryQid differs, respectively.
            if (AccountHandle != transaction.AccountHandle)
            {
                AccountHandle = transaction.AccountHandle;
                AccountName = transaction.AccountName;
            }

            if (AccountType != transaction.AccountType)
                AccountType = transaction.AccountType;

            if (AccountSubType != transaction.AccountSubType)
                AccountSubType = transaction.AccountSubType;

            if (CategoryQid != transaction.CategoryQid)
            {
                CategoryQid = transaction.CategoryQid;
                CategoryName = transaction.CategoryName;
            }

            if (Date != transaction.Date)
                Date = transaction.Date;

            // Amounts within 0.001 of each other count as equal, so 10.0 against 10.0004 leaves
            // the stored value alone.
            if (Math.Abs(Amount - transaction.Amount) > 0.001)
                Amount = transaction.Amount;

            if (Payee != transaction.Payee)
                Payee = transaction.Payee;

            if (FullCategoryName != transaction.FullCategoryName)
                FullCategoryName = transaction.FullCategoryName;

            if (ParentCategoryName != transaction.ParentCategoryName)
                ParentCategoryName = transaction.ParentCategoryName;

            if (PayeeDisplayName != transaction.PayeeDisplayName)
                PayeeDisplayName = transaction.PayeeDisplayName;

            // Splits is always replaced, and both transactions then share the same list instance.
            Splits = transaction.Splits;
        }

        public void ProcessData()
        {
            // A name such as "Food:Dining:Lunch" gives the parent "Food" and the category "Lunch",
            // while a name with no colon fills both with the whole string.
            string[] strParts = FullCategoryName.Split(':');
            if (strParts.Length > 0)
            {
                ParentCategoryName = strParts[0];
                CategoryName = strParts[strParts.Length - 1];
            }

            // Each split gets the same parent and leaf treatment as the transaction itself.
            foreach (SplitData split in Splits)
            {
                string[] splitStrParts = split.FullCategoryName.Split(':');
                if (splitStrParts.Length > 0)
                {
                    split.ParentCategoryName = splitStrParts[0];
                    split.CategoryName = splitStrParts[splitStrParts.Length - 1];
                }
            }

            // PayeeDisplayName is reset to the raw payee on every call.
            PayeeDisplayName = Payee;
        }

        private void OnOpenAccountRegister()
        {
            // The app manager is resolved by a string key on each invocation, and AccountHandle
            // and TransactionIndex are passed as the account and transaction to go to.
            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").GoToRegisterTxn(AccountHandle, TransactionIndex);
        }
    }
}
