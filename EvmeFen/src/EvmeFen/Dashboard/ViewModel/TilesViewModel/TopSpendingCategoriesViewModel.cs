/*
 * Builds the data behind a dashboard pie-chart card of spending by parent category and reacts to
 * hovers and clicks on it. BuildTopSpendingCategory takes the shared spending transactions and
 * keeps those inside the selected date range and account filter. It sums their amounts per parent
 * category through AddToSpendingItemsList and publishes at most six slices, folding the smaller
 * ones into "Others". The legend hover handler reads SpendingItems and TotalAmount from the last
 * build to show one slice's amount and share in the chart centre. Filter changes are written to
 * the card's own TileDataPersistence, whose TileFilter the click handlers also pass on when they
 * open categorization.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.Dashboard.Helper;
using EvmeFen.Dashboard.Models;
using EvmeFen.Dashboard.Resources;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Telerik.Windows.Controls.Legend;

namespace EvmeFen.Dashboard.ViewModel.TilesViewModel
{
    public class TopSpendingCategoriesViewModel : TilesViewModelBase
    {
        /// <summary>
        /// Per-card settings (date filter, account filter type, Qid) that the handlers read and
        /// that OnFilterChange and UpdateFilter write; it is built in the constructor from the
        /// argument.
        /// </summary>
        private readonly TileDataPersistence tileData;
        private string totalSpendingAmount;
        private string totalSpendingPercentage;

        /// <summary>
        /// Date ranges this card offers. The constructor adds one display name per entry, in this
        /// order, to FilterDataSource, and UpdateFilter maps a position in FilterDataSource back to
        /// an entry here.
        /// </summary>
        public readonly TileFilterEnum[] TopSpendingFilter = {
                TileFilterEnum.Last30Days, TileFilterEnum.ThisMonth,
                TileFilterEnum.LastMonth, TileFilterEnum.ThisQuarter,
                TileFilterEnum.LastQuarter, TileFilterEnum.ThisYear,
                TileFilterEnum.LastYear
            };
        /// <summary>
        /// Number of slices shown. When there are more categories, the first five keep their own
        /// slice and the sixth becomes "Others".
        /// </summary>
        public readonly int TopSpendingCategoryDisplayNumber = 6;

        /// <summary>
        /// Shown in the chart centre when no single slice is hovered, because the whole total is
        /// displayed then.
        /// </summary>
        public readonly string DefaultValuePercentString = "100%";

        public TopSpendingCategoriesViewModel(TileDataPersistence tileData)
        {
            TileType = TileTypeEnum.Spending;
            TileHeader = tileData.TileName;
            ShowTileFilter = true;

            foreach (var item in TopSpendingFilter)
            {
                FilterDataSource.Add(Utility.Instance.GetFilterName((int)item));
            }

            UpdateButtonCommand = new DelegateCommand(OnUpdateButtonCommand);
            MouseLeftClickCommand = new DelegateCommand<object>(OnMouseLeftClick);
            TitleClickCommand = new DelegateCommand(OnTileTitleClickCommandHandler);
            RadLegendMouseOverCommandHandler = new DelegateCommand<object>(OnRadLegendMouseOverCommandHandler);
            PieChartMouseClickCommandHandler = new DelegateCommand<object>(OnPieChartMouseClickCommandHandler);

            TotalSpendingPercentage = DefaultValuePercentString;

            // From here on the card works on its own TileDataPersistence instance built from the
            // argument; the lines below still read the argument itself.
            this.tileData = new TileDataPersistence(tileData);

            TileAccountFilterType = tileData.AccountFilterType;
            SetAccountFilter(TileAccountFilterType);
            SetTileNameToolTip(DashboardResource.TileTopSpending);
            AccountFilterToolTipMessage = GetAccountFilterName((DashboardHelper.AccTypeFilterEnum)TileAccountFilterType, tileData.Qid);
            // DefaultFilterDataSource is indexed by the TileFilterEnum value, so the stored filter
            // selects its header text; BuildTopSpendingCategory later derives the date range from
            // this header.
            tileFilterHeader = DefaultFilterDataSource[(int)tileData.TileFilter];

        }

        public DelegateCommand UpdateButtonCommand { get; set; }
        public DelegateCommand<Object> RadLegendMouseOverCommandHandler { get; set; }
        public DelegateCommand<object> PieChartMouseClickCommandHandler { get; set; }
        public DelegateCommand<object> MouseLeftClickCommand { get; set; }

        private void OnUpdateButtonCommand()
        {
            DashboardHelper.Tracker.TrackFeatureEvent("dashboard:cardUpdate;cardTitle:Top Spending Categories");

            StartOneStepUpdate();
        }

        /// <summary>
        /// Gets total spending amount and Percentage on mouse over legends point
        /// </summary>
        /// <param name="sender"></param>
        private void OnRadLegendMouseOverCommandHandler(Object sender)
        {
            // A null sender leaves the centre text unchanged. A non-string or empty sender, or no
            // data yet, resets it to the total and 100%.
            if (sender != null)
            {
                string categoryType = sender as string;
                if (!string.IsNullOrEmpty(categoryType) && SpendingItems != null)
                {
                    foreach (var item in SpendingItems)
                    {
                        // Example: with TotalAmount 1000 and a slice of 250, the centre shows
                        // "$250" and the percentage that CalculatePercentageValue returns for
                        // (1000, 250), followed by "%".
                        if (item.CategoryName == categoryType)
                        {
                            TotalSpendingAmount = FormatToCurrency(item.CategoryValue);
                            TotalSpendingPercentage = Utility.Instance.CalculatePercentageValue(TotalAmount, item.CategoryValue)
                                                      + "%";
                        }
                    }
                }
                else
                {
                    TotalSpendingAmount = FormatToCurrency(Math.Round(TotalAmount));
                    TotalSpendingPercentage = DefaultValuePercentString;
                }
            }
        }

        /// <summary>
        /// calls the smartcat based on pie chart mouse click for accessing slice information
        /// </summary>
        /// <param name="sender"></param>
        private void OnPieChartMouseClickCommandHandler(object sender)
        {
            var value = sender as string;
            if (value != null && !string.IsNullOrEmpty(value))
            {
                IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                // "Others" has no single category, so "-1" is passed in place of a category id,
                // and the call uses only two arguments.
                if (value == "Others")
                {
                    appManager.StartCategorizingTxns("-1", (int)tileData.TileFilter);
                }
                else
                {
                    // Any other slice is matched by name to its item, whose category id is passed
                    // on as the category argument.
                    var category = SpendingItems?.FirstOrDefault(x => x.CategoryName == value);
                    appManager.StartCategorizingTxns(category?.CategoryQid.ToString(), (int)tileData.TileFilter, true);
                }

                DashboardHelper.Tracker.TrackFeatureEvent("dashboard:topSpendingPieChartClick");
            }
        }

        private void OnMouseLeftClick(Object sender)
        {
            var legendItemCollection = sender as LegendItemCollection;
            if (legendItemCollection != null)
            {

                var legendelements = legendItemCollection.Where(x => x.IsHovered).ToList();

                if (legendelements.Count > 0)
                {
                    // The hovered legend item is traced through its presenter, cast to a chart
                    // DataPoint, to the SpendingCategoryItem bound to it; a failed cast leaves
                    // category null.
                    var category = (legendelements[0].Presenter as Telerik.Charting.DataPoint)?.DataItem as SpendingCategoryItem;

                    var appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                    // Branches the same way as the pie slice click: "Others" passes "-1" and any
                    // other item passes its CategoryQid. Only the first hovered legend item is
                    // used.
                    if (category?.CategoryName == "Others")
                    {
                        appManager.StartCategorizingTxns("-1", (int)tileData.TileFilter);
                    }
                    else
                    {
                        appManager.StartCategorizingTxns(category?.CategoryQid.ToString(), (int)tileData.TileFilter,
                            true);
                    }

                    DashboardHelper.Tracker.TrackFeatureEvent("dashboard:topSpendingLegendClick");
                }
            }
        }

        private void OnTileTitleClickCommandHandler()
        {
            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            // Opens categorization for "-1" with this card's date filter, account filter type and
            // Qid.
            appManager?.StartCategorizingTxns("-1", (int)tileData.TileFilter, false, false, TileAccountFilterType, (ushort)tileData.Qid);

            DashboardHelper.Instance.SendMixpanelTitleClickEventData(DashboardResource.TileTopSpending);
        }

        /// <summary>
        /// Plain auto-property. BuildTopSpendingCategory raises the change notification itself
        /// after replacing the collection.
        /// </summary>
        public ObservableCollection<SpendingCategoryItem> SpendingItems { get; set; }

        public string TotalSpendingAmount
        {
            get { return totalSpendingAmount; }
            set { totalSpendingAmount = value; RaisePropertyChanged("TotalSpendingAmount"); }
        }

        public string TotalSpendingPercentage
        {
            get { return totalSpendingPercentage; }
            set { totalSpendingPercentage = value; RaisePropertyChanged("TotalSpendingPercentage"); }
        }

        /// <summary>
        /// Absolute value of the net sum over every aggregated category. BuildTopSpendingCategory
        /// sets it, and it is the 100% base for slice percentages.
        /// </summary>
        public double TotalAmount { get; set; }

        public override void BuildDataSource()
        {
            BuildTopSpendingCategory();
        }

        /// <summary>
        /// Data item for Spending categories items list
        /// </summary>
        public class SpendingCategoryItem
        {
            public string CategoryName { get; set; }
            public Double CategoryValue { get; set; }
            public string PercentageSpending { get; set; }
            public uint CategoryQid { get; set; }
        }
        /// <summary>
        /// Create Data source for the Top Spending Categories with max number of 5 items if avilable then combined as others
        /// </summary>
        public void BuildTopSpendingCategory()
        {
            TotalAmount = 0.0;

            var spendingTransactions = DashboardHelper.Instance.Spending.ToList();

            var rangeStartDate = DateTime.Today;
            var rangeEndDate = DateTime.Today;
            // Both dates start at today and are replaced according to the selected filter header
            // text.
            GetFilterDateRange(ref rangeStartDate, ref rangeEndDate, TileFilterHeader);

            var listOfTransaction = GetBankingTransactionAsPerDateRange(spendingTransactions, rangeStartDate, rangeEndDate);

            SpendingItems = new ObservableCollection<SpendingCategoryItem>();
            List<SpendingCategoryItem> spendingItemsList = new List<SpendingCategoryItem>();

            var appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            // Each transaction must pass the account filter. With SelectAccount, the app manager
            // checks the account against this card's custom selection by Qid; otherwise, account
            // type and subtype are matched against the filter type.
            foreach (var transactionItem in listOfTransaction)
            {
                if (TileAccountFilterType == (int)DashboardHelper.AccTypeFilterEnum.SelectAccount)
                {
                    if (!appManager.IsCustomAccountSelected(tileData.Qid.ToString(), transactionItem.AccountHandle))
                        continue;
                }
                else
                {
                    if (!DashboardHelper.Instance.CanIncludeThisAccount(transactionItem.AccountType, transactionItem.AccountSubType, TileAccountFilterType))
                        continue;
                }

                // A split transaction contributes each split under its own category and the
                // parent's category is ignored, so no amount is counted twice.
                if (transactionItem.Splits.Count == 0)
                {
                    AddToSpendingItemsList(spendingItemsList, transactionItem.CategoryType, transactionItem.ParentCategoryName, transactionItem.Amount, transactionItem.CategoryQid);
                }
                else
                {
                    foreach (var splitTxn in transactionItem.Splits)
                    {
                        AddToSpendingItemsList(spendingItemsList, splitTxn.CategoryType, splitTxn.ParentCategoryName, splitTxn.Amount, splitTxn.CategoryQid);
                    }
                }
            }

            // Taken before any sign is changed and over every category, including any whose net
            // sum is positive. Example: sums of -600, -300 and +100 give a TotalAmount of 800.
            TotalAmount = Math.Abs(spendingItemsList.Sum(item => item.CategoryValue));

            // Only categories whose net sum is negative are charted; their values are flipped to
            // positive and given a share of TotalAmount.
            var dataWithNegativeCategoryValues = spendingItemsList.Where(item => item.CategoryValue < 0).ToList();
            foreach (var spendingItem in dataWithNegativeCategoryValues)
            {
                spendingItem.CategoryValue = Math.Abs(spendingItem.CategoryValue);
                spendingItem.PercentageSpending = Utility.Instance.CalculatePercentageSpending(TotalAmount, spendingItem.CategoryValue);
            }

            dataWithNegativeCategoryValues = dataWithNegativeCategoryValues.OrderByDescending(x => x.CategoryValue).ToList();

            // With more than six categories, the top five values are summed and the sixth entry is
            // reused as "Others" holding the rest. Example: 500, 400, 300, 200, 100, 80, 50, 20
            // with TotalAmount 1650 gives a top five of 1500, so Others becomes 150 and the list
            // is cut to six. The reused entry keeps its old CategoryQid, but the click handlers
            // test the name first.
            if (dataWithNegativeCategoryValues.Count > TopSpendingCategoryDisplayNumber)
            {
                int i = 0;
                double total = 0.0;
                int range = TopSpendingCategoryDisplayNumber - 1;
                foreach (var dataItem in dataWithNegativeCategoryValues)
                {
                    if (i < range)
                    {
                        total += dataItem.CategoryValue;
                    }
                    i++;
                }

                dataWithNegativeCategoryValues[range].CategoryValue = Math.Abs(TotalAmount - total);
                dataWithNegativeCategoryValues[range].CategoryName = "Others";
                dataWithNegativeCategoryValues[range].PercentageSpending = Utility.Instance.CalculatePercentageSpending(TotalAmount, dataWithNegativeCategoryValues[range].CategoryValue);
                dataWithNegativeCategoryValues = dataWithNegativeCategoryValues.GetRange(0, TopSpendingCategoryDisplayNumber);
            }

            // Replaced with a new collection rather than edited, so the notification at the end is
            // what makes the chart rebind.
            SpendingItems = new ObservableCollection<SpendingCategoryItem>(dataWithNegativeCategoryValues);
            //RadPie chart centre formatting
            if (SpendingItems.Count > 0)
            {
                // The centre text and the card subheader show the rounded total; for example,
                // 1234.4 becomes "$1,234".
                IsDataPresent = true;
                TotalSpendingAmount = FormatToCurrency(Math.Round(TotalAmount));
                TileSubHeader = TotalSpendingAmount;
            }
            else
            {
                // With nothing to show, IsAccountAdded records whether any account exists.
                IsDataPresent = false;
                TileSubHeader = string.Empty;
                IsAccountAdded = DashboardHelper.Instance.HasAccount;
            }

            RaisePropertyChanged("SpendingItems");
        }

        /// <summary>
        /// Adds one amount to the running list, merging by parent category name.
        /// </summary>
        private static void AddToSpendingItemsList(List<SpendingCategoryItem> spendingItemsList, ushort categoryType, string parentCategoryName, double amount, uint categoryQid)
        {
            // Income, bill presentment, transfer, sales tax, tax line and classed payroll
            // categories never count as spending and are dropped here.
            switch (categoryType)
            {
                case ((ushort)CategoryTypeEnum.IncomeCategory):
                case ((ushort)CategoryTypeEnum.BillPresentmentCategory):
                case ((ushort)CategoryTypeEnum.TransferCategory):
                case ((ushort)CategoryTypeEnum.SalesTaxCategory):
                case ((ushort)CategoryTypeEnum.TaxLinesCategory):
                case ((ushort)CategoryTypeEnum.ClassedPayrollCategory):
                    return;
            }

            // Blank or whitespace parent names are grouped together under "Uncategorized".
            if (string.IsNullOrWhiteSpace(parentCategoryName))
            {
                parentCategoryName = "Uncategorized";
            }

            // Amounts with the same parent name are summed into one item, which keeps the category
            // id of the first amount seen. Example: splits of -20 and -30 under "Food" produce one
            // "Food" item of -50.
            var item = spendingItemsList.Find(x => x.CategoryName == parentCategoryName);
            if (item != null)
            {
                item.CategoryValue += amount;
                return;
            }

            // PercentageSpending is left unset here; BuildTopSpendingCategory fills it only for
            // charted items.
            var spendingItem = new SpendingCategoryItem
            {
                CategoryName = parentCategoryName,
                CategoryValue = amount,
                CategoryQid = categoryQid
            };

            spendingItemsList.Add(spendingItem);
        }

        /// <summary>
        /// Maps the chosen header to a filter by its position in DefaultFilterDataSource, the same
        /// list the constructor reads by enum value.
        /// </summary>
        public override void OnFilterChange()
        {
            var index = DefaultFilterDataSource.IndexOf(TileFilterHeader);
            tileData.TileFilter = (TileFilterEnum)index;

            // Brings the dashboard's shared tile list into line with this card's
            // TileDataPersistence before UpdateDB saves it.
            DashboardHelper.Instance.DashboardData.Collection.TilesData.Where(x => x.Qid == Qid).ToList().ForEach(s =>
            {
                s.TileFilter = tileData.TileFilter;
            });

            DashboardHelper.Instance.UpdateDB(tileData);
            DashboardHelper.Tracker.TrackFeatureEvent("dashboard:dateRangeFilter;cardTitle:TopSpendingCategories;filter:" + tileData.TileFilter);
        }

        /// <summary>
        /// Format amount value to currency.
        /// </summary>
        /// <param name="Input"></param>
        /// <returns></returns>
        public static string FormatToCurrency(double Input)
        {
            // Formats with the en-US currency symbol and thousands separators and no decimals; for
            // example, 1234.4 gives "$1,234". Any exception gives an empty string.
            try
            {
                System.Globalization.CultureInfo customCulture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
                customCulture.NumberFormat.NumberNegativePattern = 0;
                return String.Format(customCulture, "{0:C0}", Input);
            }
            catch (Exception)
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Unlike OnFilterChange, this looks the name up in FilterDataSource and maps the position
        /// through TopSpendingFilter, so an unknown name ends up as Last30Days. It neither saves
        /// nor rebuilds.
        /// </summary>
        public override void UpdateFilter(string filterName)
        {
            tileFilterHeader = filterName;
            var index = FilterDataSource.IndexOf(tileFilterHeader);
            // if index is negative value, index is set to zero.
            if(index == -1)
            {
                index = 0;
            }
            tileData.TileFilter = TopSpendingFilter[index];
        }

        /// <summary>
        /// Applies the chosen account filter to this card's settings, rebuilds the chart at once
        /// and records the choice.
        /// </summary>
        public override void OnTileAccountFilterCommand(object sender)
        {
            var accountFilterName = sender as string;
            TileAccountFilterType = GetAccountFilter(accountFilterName);
            DoPerformAccountFilter(TileAccountFilterType, tileData);
            BuildDataSource();
            string TrackingAccountFilterString = "dashboard:accountsFilter;cardTitle:Top Spending Categories;accountFilter:" + accountFilterName;
            DashboardHelper.Tracker.TrackFeatureEvent(TrackingAccountFilterString);
        }

        /// <summary>
        /// Raises the change notification for ShowDeleteTile explicitly after setting it.
        /// </summary>
        public override void SetShowDeleteTile(bool bShow)
        {
            ShowDeleteTile = bShow;
            RaisePropertyChanged("ShowDeleteTile");
        }
    }
}
