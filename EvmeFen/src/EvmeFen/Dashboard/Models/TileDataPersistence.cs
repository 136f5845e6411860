/*
 * Describes one dashboard tile. It combines JSON-mapped settings that are saved (type, filter,
 * order, visibility, tile name, account filter, bills view index) with UI state such as
 * applicability, editing and icon flags. The copy constructor clones a tile for display, deriving
 * its header and icon flags instead of copying them. ProcessData fills Name from localized
 * resources and decides IsApplicable from the tile type. Setting TileVisible raises ItemChanged so
 * listeners can react to visibility changes.
 */
using Newtonsoft.Json;
using Garmevo.BillPay.Models;
using Garmevo.Capabilities.Collection;
using EvmeFen.Dashboard.Helper;
using EvmeFen.Dashboard.Resources;
using System;
using Telerik.Windows.Data;

namespace EvmeFen.Dashboard.Models
{
    //Persisted data for a dashboard tile.
    public class TileDataPersistence : KeyedObservableItemBase, INotifyItemChanged
    {
        /// <summary>
        /// Json.NET uses this public parameterless constructor; every flag starts false and every
        /// string null until deserialization or ProcessData fills them.
        /// </summary>
        public TileDataPersistence()
        {

        }
        /// <summary>
        /// Copy Constructor for TileData.
        /// </summary>
        /// <param name="tileData"></param>
        public TileDataPersistence(TileDataPersistence tileData)
        {
            // Qid lives on the base class and is copied there, so the clone keeps the original's
            // key.
            base.Qid = tileData.Qid;
            TileType = tileData.TileType;
            TileFilter = tileData.TileFilter;
            TileOrder = tileData.TileOrder;
            TileVisible = tileData.TileVisible;
            MaxFilterRange = tileData.MaxFilterRange;
            Name = tileData.Name;
            TileName = tileData.TileName;
            IsApplicable = tileData.IsApplicable;
            AllowEditing = tileData.AllowEditing;
            RenderedIndex = tileData.RenderedIndex;
            TileNameToolTip = tileData.TileNameToolTip;
            AccountFilterType = tileData.AccountFilterType;
            // The header comes from the persisted TileName, not from the source's TileHeader, and
            // the rename text box starts with that same text.
            TileHeader = tileData.TileName;
            TileNameTextBox = TileHeader;
            ShowRenameTextBox = tileData.ShowRenameTextBox;
            // Icon flags are reset rather than copied: rename is shown, delete is hidden, and
            // duplicate is hidden only for the top-movers tile.
            ShowRenameIcon = true;
            ShowDuplicateIcon = TileTypeEnum.InvestmentTopMovers != TileType;
            ShowDeleteIcon = false;
            BillsViewIndex = tileData.BillsViewIndex;
        }

        [JsonProperty("type")]
        public TileTypeEnum TileType { get; set; }

        [JsonProperty("filter")]
        public TileFilterEnum TileFilter { get; set; }

        [JsonProperty("order")]
        public int TileOrder { get; set; }

        [JsonProperty("visibleState")]
        public bool TileVisible
        {
            get 
            {
                return tileVisible;
            }
            set
            {
                tileVisible = value;
                // The event is raised on every set, even when the value is unchanged, and it
                // passes null event args, so subscribers must not read the args.
                ItemChanged?.Invoke(this, null);
            }
        }

        [JsonProperty("accountFilterType")]
        public int AccountFilterType { get; set; }

        [JsonIgnore]
        public int MaxFilterRange { get; set; }

        [JsonProperty("tileName")]
        public string TileName { get; set; }

        [JsonProperty("billsViewIndex")]
        public int BillsViewIndex { get; set; }

        [JsonIgnore]
        public string Name { get; set; }

        [JsonIgnore]
        public bool IsApplicable { get; set; }

        [JsonIgnore]
        public bool AllowEditing { get; set; }

        [JsonIgnore]
        public int RenderedIndex { get; set; }

        [JsonIgnore]
        public string TileNameToolTip { get; set; }

        public bool ShowRenameTextBox { get; set; }

        public bool ShowDeleteIcon { get; set; }

        public bool ShowDuplicateIcon { get; set; }

        public bool ShowRenameIcon { get; set; }

        private string tileHeader;

        public string TileHeader
        {
            get { return tileHeader; }
            set
            {
                tileHeader = value;
            }
        }

        private bool tileVisible;

        private string tileNameTextBox;

        public string TileNameTextBox
        {
            get { return tileNameTextBox; }
            set { tileNameTextBox = value; }
        }

        /// <summary>
        /// In this class, only the TileVisible setter raises this event.
        /// </summary>
        public event EventHandler<ItemChangedEventArgs> ItemChanged;

        /// <summary>
        /// Adding visible name according to the localization and whether the tile is applicable
        /// </summary>
        public void ProcessData()
        {

            // Both flags are reset to true on each call, so AllowEditing always ends up true and
            // only the two investment tile types can end up not applicable.
            AllowEditing = true;
            IsApplicable = true;

            if (TileTypeEnum.InvestmentTopMovers == TileType ||
                TileTypeEnum.InvestmentPortfolioValue == TileType)
            {
                IsApplicable = DashboardHelper.Instance.ShowInvestmentTiles;
            }

            // Tile types without a case keep whatever Name they already had.
            switch (TileType)
            {
                case (TileTypeEnum.Spending):
                    Name = DashboardResource.TileTopSpending;
                    break;

                case (TileTypeEnum.TopPayee):
                    Name = DashboardResource.TileTopPayee;
                    break;

                case (TileTypeEnum.UncategorizedTransaction):
                    Name = DashboardResource.TileUncategorized;
                    break;

                case (TileTypeEnum.RecentTransaction):
                    Name = DashboardResource.TileRecentTransactions;
                    break;

                case (TileTypeEnum.InvestmentTopMovers):
                    Name = DashboardResource.TileInvestmentTopMovers;
                    break;
                case (TileTypeEnum.InvestmentPortfolioValue):
                    Name = DashboardResource.TilePortfolioBalance;
                    break;

                case (TileTypeEnum.Reminders):
                    Name = DashboardResource.ReminderHeader;
                    break;
                case (TileTypeEnum.NetWorth):
                    Name = DashboardResource.NetWorthHeader;
                    break;
                case (TileTypeEnum.IncomeExpense):
                    Name = DashboardResource.IncomeAndExpenseHeader;
                    break;
            }
        }
    }
}
