using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using EvmeFen.Common.Utility;
using EvmeFen.Dashboard.Models;
using EvmeFen.Dashboard.Resources;
using EvmeFen.Dashboard.View;
using EvmeFen.Dashboard.View.Popups;
using EvmeFen.Dashboard.ViewModel;
using EvmeFen.Dashboard.ViewModel.TilesViewModel;
using Garmevo.Capabilities.Collection;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Newtonsoft.Json;

namespace EvmeFen.Dashboard.Helper
{
    /// <summary>
    /// Entry of the home tab dashboard: holds the data the host sends, builds the tiles from it,
    /// keeps the tile settings and opens the dashboard popups.
    /// </summary>
    public partial class DashboardHelper
    {
        /// <summary>
        /// Account filter of a tile. SelectAccount (CustomSelection) means the user picked the
        /// accounts, which the host answers per account.
        /// </summary>
        public enum AccTypeFilterEnum
        {
            AllAccounts = 0,
            SelectAccount = 8,
            CustomSelection = SelectAccount
        }

        private const int TileNameMinLength = 1;
        private const int TileNameMaxLength = 64;

        public static DashboardHelper Instance { get; } = new DashboardHelper();

        public static IBehaviorTracker Tracker
        {
            get { return IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker"); }
        }

        private DashboardHelper()
        {
            DashboardData = new DashboardData();
            Tiles = new ObservableCollection<TilesViewModelBase>();
        }

        public DashboardData DashboardData { get; private set; }

        /// <summary>
        /// The visible tiles, in their order.
        /// </summary>
        public ObservableCollection<TilesViewModelBase> Tiles { get; private set; }

        public bool IsUserCustomizedSettngsModified { get; set; }

        /// <summary>
        /// Raised when the tiles were rebuilt or the background changed.
        /// </summary>
        public event EventHandler DashboardChanged;

        public bool IsWhiteBackground { get; private set; }

        public KeyedObservableCollection<Transaction> Transactions
        {
            get { return DashboardData.Collection.Transactions; }
        }

        public KeyedObservableCollection<Transaction> Spending
        {
            get { return DashboardData.Collection.Spending; }
        }

        public bool HasAccount
        {
            get { return DashboardData.Collection.Accounts.Count > 0; }
        }

        public bool HasInvestmentAccount
        {
            get { return DashboardData.HasInvestmentAccount; }
        }

        /// <summary>
        /// Investment tiles are offered only when the data file has an investing account.
        /// </summary>
        public bool ShowInvestmentTiles
        {
            get { return DashboardData.HasInvestmentAccount; }
        }

        public bool IsStarterSku
        {
            get
            {
                IAuth auth = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
                if (auth == null)
                    return false;
                string skuName = auth.GetSkuName();
                return string.Compare(skuName, "QNUE", StringComparison.OrdinalIgnoreCase) == 0 ||
                       string.Compare(skuName, "STARTER", StringComparison.OrdinalIgnoreCase) == 0;
            }
        }

        /// <summary>
        /// Takes the dashboard data the host sends (JSON) and rebuilds the tiles from it. Blank,
        /// "null" or unreadable JSON keeps the data already held.
        /// </summary>
        public void SetDashboardData(string dashboardJson)
        {
            if (string.IsNullOrWhiteSpace(dashboardJson))
                return;

            try
            {
                DashboardData data = JsonConvert.DeserializeObject<DashboardData>(dashboardJson);
                if (data == null || data.Collection == null)
                    return;

                foreach (Transaction transaction in data.Collection.Transactions)
                    transaction.ProcessData();
                foreach (Transaction transaction in data.Collection.Spending)
                    transaction.ProcessData();

                DashboardData = data;
                BuildTiles();
            }
            catch (Exception e)
            {
                IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport")?.LogData("Exception in DashboardHelper::SetDashboardData - " + e.Message, logType.LOGTYPE_ERROR);
            }
        }

        /// <summary>
        /// Builds a view model for every visible, applicable tile, in tile order, and fills it.
        /// </summary>
        public void BuildTiles()
        {
            List<TileDataPersistence> tilesData = DashboardData.Collection.TilesData.OrderBy(x => x.TileOrder).ToList();
            ObservableCollection<TilesViewModelBase> tiles = new ObservableCollection<TilesViewModelBase>();
            int position = 0;
            foreach (TileDataPersistence tileData in tilesData)
            {
                tileData.ProcessData();
                if (!tileData.TileVisible || !tileData.IsApplicable)
                    continue;

                TilesViewModelBase tile = CreateTile(tileData);
                if (tile == null)
                    continue;

                tile.Qid = tileData.Qid;
                tile.Position = position;
                tileData.RenderedIndex = position++;
                tile.BuildDataSource();
                tiles.Add(tile);
            }
            Tiles = tiles;
            DashboardChanged?.Invoke(this, EventArgs.Empty);
        }

        private static TilesViewModelBase CreateTile(TileDataPersistence tileData)
        {
            TilesViewModelBase categorizeTile = null;
            CreateCategorizeTile(tileData, ref categorizeTile);
            if (categorizeTile != null)
                return categorizeTile;

            Func<TileDataPersistence, TilesViewModelBase> create;
            return TileCreators.TryGetValue(tileData.TileType, out create) ? create(tileData) : null;
        }

        /// <summary>
        /// The view model of each tile type (the two categorizing tiles come from
        /// CreateCategorizeTile).
        /// </summary>
        private static readonly Dictionary<TileTypeEnum, Func<TileDataPersistence, TilesViewModelBase>> TileCreators =
            new Dictionary<TileTypeEnum, Func<TileDataPersistence, TilesViewModelBase>>()
            {
                { TileTypeEnum.TopPayee, tileData => new TopPayeesViewModel(tileData) },
                { TileTypeEnum.RecentTransaction, tileData => new RecentTransactionsViewModel(tileData) },
                { TileTypeEnum.InvestmentTopMovers, tileData => new InvestmentTopMoversViewModel(tileData) },
                { TileTypeEnum.InvestmentPortfolioValue, tileData => new PortfolioBalanceViewModel(tileData) },
                { TileTypeEnum.Reminders, tileData => new RemindersViewModel(tileData) },
                { TileTypeEnum.NetWorth, tileData => new NetWorthViewModel(tileData) },
                { TileTypeEnum.IncomeExpense, tileData => new IncomeExpenseViewModel(tileData) }
            };

        /// <summary>
        /// The tiles that open categorizing in the host (top spending, uncategorized).
        /// </summary>
        static partial void CreateCategorizeTile(TileDataPersistence tileData, ref TilesViewModelBase tile);

        /// <summary>
        /// Every account type passes a filter other than the user's own selection, which callers
        /// ask the host about.
        /// </summary>
        public bool CanIncludeThisAccount(int accountType, int accountSubType, int accountFilterType)
        {
            return accountFilterType != (int)AccTypeFilterEnum.SelectAccount;
        }

        /// <summary>
        /// Saves one tile's settings in the data file.
        /// </summary>
        public void UpdateDB(TileDataPersistence tileData)
        {
            string tileJson = JsonConvert.SerializeObject(new List<TileDataPersistence>() { tileData });
            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager")?.StoreTileOrder(tileJson);
        }

        /// <summary>
        /// Saves the tile and rebuilds every tile with the same Qid, after its account filter
        /// changed.
        /// </summary>
        public void RefreshCustomAccountFilterData(TileDataPersistence tileData)
        {
            UpdateDB(tileData);
            foreach (TilesViewModelBase tile in Tiles.Where(x => x.Qid == tileData.Qid))
                tile.BuildDataSource();
        }

        public void SendMixpanelTitleClickEventData(string tileName)
        {
            Tracker?.TrackFeatureEvent("dashboard:cardTitleClick;cardTitle:" + tileName);
        }

        /// <summary>
        /// True when a tile's place in the list differs from the place it was drawn at.
        /// </summary>
        public bool IsTilePostionChanged(List<TileDataPersistence> tiles)
        {
            for (int i = 0; i < tiles.Count; i++)
            {
                if (tiles[i].RenderedIndex != i)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Numbers the tiles in the order given, saves that order and rebuilds the tiles.
        /// </summary>
        public void RePositionTiles(List<TileDataPersistence> tiles)
        {
            for (int i = 0; i < tiles.Count; i++)
                tiles[i].TileOrder = i;
            StoreTileOrder();
            BuildTiles();
        }

        private void StoreTileOrder()
        {
            string orderJson = JsonConvert.SerializeObject(DashboardData.Collection.TilesData);
            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager")?.StoreTileOrder(orderJson);
        }

        public string GetTileOriginalName(TileTypeEnum tileType)
        {
            TileDataPersistence tile = new TileDataPersistence() { TileType = tileType };
            tile.ProcessData();
            return tile.Name;
        }

        public string GetTileNameToolTipMessage(string tileOriginalName)
        {
            string format = DashboardResource.TileNameToolTipMessage;
            if (string.IsNullOrEmpty(format))
                return tileOriginalName;
            return string.Format(format, tileOriginalName);
        }

        /// <summary>
        /// Rebuilds the tiles after tiles were shown, hidden or restored; a newly shown tile goes
        /// last.
        /// </summary>
        public void RefreshDashboardTilesVisibleState(bool storeOrder, bool restored, bool tileShown)
        {
            if (tileShown)
            {
                int order = 0;
                foreach (TileDataPersistence tile in DashboardData.Collection.TilesData.OrderBy(x => x.TileOrder))
                    tile.TileOrder = order++;
            }
            if (storeOrder)
                StoreTileOrder();
            BuildTiles();
        }

        /// <summary>
        /// Removes a tile. The last tile of a type is kept unless forced (a copy that only the
        /// cancelled customize session made).
        /// </summary>
        public bool DeleteTile(TileDataPersistence tileData, bool force = false)
        {
            List<TileDataPersistence> tiles = DashboardData.Collection.TilesData;
            TileDataPersistence tile = tiles.Find(x => x.Qid == tileData.Qid);
            if (tile == null)
                return false;
            if (!force && tiles.Count(x => x.TileType == tile.TileType) < 2)
                return false;

            tiles.Remove(tile);
            foreach (TileDataPersistence other in tiles.Where(x => x.TileOrder > tile.TileOrder))
                other.TileOrder--;
            return true;
        }

        /// <summary>
        /// Shows renamed headers on the built tiles.
        /// </summary>
        public void RefreshTileOnRename(List<TileDataPersistence> tilesData)
        {
            foreach (TilesViewModelBase tile in Tiles)
            {
                TileDataPersistence data = tilesData.Find(x => x.Qid == tile.Qid);
                if (data != null)
                    tile.TileHeader = data.TileName;
            }
        }

        /// <summary>
        /// An empty string when the new name can be used, else the reason it can't.
        /// </summary>
        public string TileNameValidation(string newTileName, string oldTileName)
        {
            string name = newTileName == null ? string.Empty : newTileName.Trim();
            if (name.Length < TileNameMinLength)
                return DashboardResource.TileNameValidationMinLength ?? "TileNameValidationMinLength";
            if (name.Length > TileNameMaxLength)
                return DashboardResource.TileNameValidationMaxLength ?? "TileNameValidationMaxLength";
            if (name.Any(c => char.IsControl(c)))
                return DashboardResource.TileNameValidationSpecialCharacter ?? "TileNameValidationSpecialCharacter";
            if (name != oldTileName && DashboardData.Collection.TilesData.Any(x => string.Equals(x.TileName, name, StringComparison.OrdinalIgnoreCase)))
                return DashboardResource.TileNameValidationSameName ?? "TileNameValidationSameName";
            return string.Empty;
        }

        public void UpdateTileName(uint tileQid, string newTileName)
        {
            TileDataPersistence tile = DashboardData.Collection.TilesData.Find(x => x.Qid == tileQid);
            if (tile == null)
                return;
            tile.TileName = newTileName;
            UpdateDB(tile);
        }

        /// <summary>
        /// Adds a copy of a tile right after it, under a new Qid, and saves the order.
        /// </summary>
        public void DuplicateTile(int tileQid)
        {
            List<TileDataPersistence> tiles = DashboardData.Collection.TilesData;
            TileDataPersistence source = tiles.Find(x => x.Qid == (uint)tileQid);
            if (source == null)
                return;

            TileDataPersistence copy = new TileDataPersistence(source);
            copy.Qid = tiles.Max(x => x.Qid) + 1;
            copy.TileOrder = source.TileOrder + 1;
            foreach (TileDataPersistence other in tiles.Where(x => x.TileOrder > source.TileOrder))
                other.TileOrder++;
            tiles.Add(copy);
            StoreTileOrder();
            BuildTiles();
        }

        /// <summary>
        /// Shows every tile type once, in type order, and saves that order.
        /// </summary>
        public void RestoreDefaultTiles()
        {
            List<TileDataPersistence> tiles = DashboardData.Collection.TilesData;
            foreach (TileDataPersistence extra in tiles.GroupBy(x => x.TileType).SelectMany(g => g.OrderBy(x => x.Qid).Skip(1)).ToList())
                tiles.Remove(extra);
            foreach (TileDataPersistence tile in tiles)
            {
                tile.TileOrder = (int)tile.TileType;
                tile.TileVisible = true;
            }
            tiles.Sort((first, second) => first.TileOrder.CompareTo(second.TileOrder));
            StoreTileOrder();
            BuildTiles();
        }

        /// <summary>
        /// Opens the dashboard panel over the host's window; the host then places it with
        /// UpdateWindowPosition.
        /// </summary>
        public DashboardMainPanel CreateDashboardMainPanel(IntPtr hostWindow)
        {
            DashboardMainPanel panel = new DashboardMainPanel(hostWindow);
            panel.Show();
            return panel;
        }

        public void CustomizeTiles()
        {
            Tracker?.TrackFeatureEvent("dashboard:customizeView");
            UtilityClass.ShowDialog(new CustomizeTiles());
        }

        public void ShowDashboardIntro(int xCoordinate, int yCoordinate)
        {
            DashboardIntro intro = new DashboardIntro();
            intro.Placement = System.Windows.Controls.Primitives.PlacementMode.AbsolutePoint;
            intro.HorizontalOffset = xCoordinate;
            intro.VerticalOffset = yCoordinate;
            intro.IsOpen = true;
        }

        public void ShowHomeTabOptions(int xCoordinate, int yCoordinate, int optionsMode, bool zeroDataState)
        {
            HomeTabOptions options = new HomeTabOptions(optionsMode, zeroDataState);
            options.Placement = System.Windows.Controls.Primitives.PlacementMode.AbsolutePoint;
            options.HorizontalOffset = xCoordinate;
            options.VerticalOffset = yCoordinate;
            options.StaysOpen = false;
            options.IsOpen = true;
        }

        public void ChangeBackgroundColor(bool whiteBackgroundColor)
        {
            IsWhiteBackground = whiteBackgroundColor;
            DashboardChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Drops the held data and tiles, as for a newly opened data file.
        /// </summary>
        public void ReInitialize()
        {
            DashboardData = new DashboardData();
            Tiles = new ObservableCollection<TilesViewModelBase>();
            IsUserCustomizedSettngsModified = false;
            DashboardChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
