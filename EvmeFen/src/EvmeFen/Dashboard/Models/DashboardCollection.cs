/*
 * Holds every dataset the dashboard renders, each mapped to one key of the JSON "dashboard"
 * object. The constructor fills each property with an empty instance, so a new object, or one read
 * from JSON that omits a key, can be enumerated without null checks. Transactions and Spending
 * share the Transaction type, and Networth and IncomeExpense share NetworthData, so each pair
 * carries the same shape of data.
 */
using Newtonsoft.Json;
using Garmevo.Capabilities.Collection;
using System.Collections.Generic;
using Garmevo.BillPay.Models;

namespace EvmeFen.Dashboard.Models
{
    public class DashboardCollection
    {
        public DashboardCollection()
        {
            Accounts = new KeyedObservableCollection<Account>();
            Categories = new KeyedObservableCollection<Category>();
            Transactions = new KeyedObservableCollection<Transaction>();
            Spending = new KeyedObservableCollection<Transaction>();
            InvestmentTopMovers = new InvestmentTopMovers();
            // TilesData is a plain List rather than a keyed observable collection, so changes to
            // it raise no collection notifications.
            TilesData = new List<TileDataPersistence>();
            Reminders = new KeyedObservableCollection<Reminders>();
            Billers = new BillerDetailsCollection();
            PortfolioBalance = new KeyedObservableCollection<PortfolioBalance>();
            Networth = new KeyedObservableCollection<NetworthData>();
            IncomeExpense = new KeyedObservableCollection<NetworthData>();
        }

        [JsonProperty("accounts")]
        public KeyedObservableCollection<Account> Accounts { get; set; }

        [JsonProperty("categories")]
        public KeyedObservableCollection<Category> Categories { get; set; }

        [JsonProperty("transactions")]
        public KeyedObservableCollection<Transaction> Transactions { get; set; }

        [JsonProperty("spending")]
        public KeyedObservableCollection<Transaction> Spending { get; set; }

        [JsonProperty("topMovers")]
        public InvestmentTopMovers InvestmentTopMovers { get; set; }

        [JsonProperty("portfolio")]
        public KeyedObservableCollection<PortfolioBalance> PortfolioBalance { get; set; }

        [JsonProperty("tileData")]
        public List<TileDataPersistence> TilesData { get; set; }

        /// <summary>
        /// Although internal, this is still read and written by Json.NET because the JsonProperty
        /// attribute opts non-public members in, while code outside the assembly cannot reach it.
        /// </summary>
        [JsonProperty("reminders")]
        internal KeyedObservableCollection<Reminders> Reminders
        {
            get; set;
        }

        [JsonProperty("billers")]
        internal BillerDetailsCollection Billers
        {
            get; set;
        }

        [JsonProperty("networth")]
        public KeyedObservableCollection<NetworthData> Networth { get; set; }

        [JsonProperty("incomeExpense")]
        public KeyedObservableCollection<NetworthData> IncomeExpense { get; set; }
    }
}
