using System;
using System.Collections.Generic;
using System.Linq;
using EvmeFen.Dashboard.Helper;
using EvmeFen.Dashboard.Models;
using EvmeFen.Dashboard.ViewModel.TilesViewModel;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Xunit;

namespace EvmeFen.Dashboards.Tests
{
    public class DashboardTilesTests
    {
        private sealed class ErrorLog : IErrorReport
        {
            public string Last;
            public void LogData(string data, logType type) { Last = data; }
        }

        private static string Day(int daysBack)
        {
            return DateTime.Today.AddDays(-daysBack).ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Host JSON: recent transactions, top payees and reminders tiles shown in their order, net
        /// worth hidden (with its data), top movers not applicable (no investing account).
        /// </summary>
        private static string HostJson()
        {
            return @"{ ""datasetId"": 7, ""dashboard"": {
  ""accounts"": [ { ""qid"": 1, ""handle"": 3, ""name"": ""Checking"" } ],
  ""transactions"": [
    { ""qid"": 10, ""accountHandle"": 3, ""date"": """ + Day(0) + @""", ""amount"": -300, ""payee"": ""Grocer"", ""categoryType"": 1, ""fullCategoryName"": ""Food:Groceries"" },
    { ""qid"": 11, ""accountHandle"": 3, ""date"": """ + Day(1) + @""", ""amount"": -100, ""payee"": ""Fuel Co"", ""categoryType"": 1, ""fullCategoryName"": ""Auto:Fuel"" },
    { ""qid"": 12, ""accountHandle"": 3, ""date"": """ + Day(1) + @""", ""amount"": 500, ""payee"": ""Employer"", ""categoryType"": 0, ""fullCategoryName"": ""Salary"" },
    { ""qid"": 13, ""accountHandle"": 3, ""date"": """ + Day(20) + @""", ""amount"": -50, ""payee"": ""Grocer"", ""categoryType"": 1, ""fullCategoryName"": ""Food:Groceries"" } ],
  ""reminders"": [
    { ""qid"": 20, ""name"": ""Rent"", ""dueDate"": """ + DateTime.Today.AddDays(3).ToString("yyyy-MM-dd") + @""", ""amount"": -900 },
    { ""qid"": 21, ""name"": ""Pay"", ""income"": true, ""dueDate"": """ + DateTime.Today.AddDays(2).ToString("yyyy-MM-dd") + @""", ""amount"": 500 },
    { ""qid"": 22, ""name"": ""Later"", ""dueDate"": """ + DateTime.Today.AddDays(40).ToString("yyyy-MM-dd") + @""", ""amount"": -5 } ],
  ""networth"": [ { ""qid"": 3, ""startDate"": """ + Day(100) + @""",
    ""assets"": [ { ""date"": """ + Day(200) + @""", ""amount"": 80 }, { ""date"": """ + Day(90) + @""", ""amount"": 100 }, { ""date"": """ + Day(30) + @""", ""amount"": 150 } ],
    ""liabilities"": [ { ""date"": """ + Day(90) + @""", ""amount"": -50 }, { ""date"": """ + Day(60) + @""", ""amount"": -60 } ] } ],
  ""tileData"": [
    { ""qid"": 1, ""type"": 1, ""filter"": 3, ""order"": 1, ""visibleState"": true, ""tileName"": ""Top Payees"" },
    { ""qid"": 2, ""type"": 2, ""order"": 0, ""visibleState"": true, ""tileName"": ""Recent"" },
    { ""qid"": 3, ""type"": 7, ""filter"": 5, ""order"": 2, ""visibleState"": false, ""tileName"": ""Net Worth"" },
    { ""qid"": 4, ""type"": 4, ""order"": 3, ""visibleState"": true, ""tileName"": ""Movers"" },
    { ""qid"": 5, ""type"": 6, ""order"": 4, ""visibleState"": true, ""billsViewIndex"": 1, ""tileName"": ""Bills"" } ] } }";
        }

        [Fact]
        public void HostJsonBuildsTheVisibleTilesWithTheirData()
        {
            DashboardHelper helper = DashboardHelper.Instance;
            helper.SetDashboardData(HostJson());

            Assert.Equal(new uint[] { 2, 1, 5 }, helper.Tiles.Select(t => t.Qid).ToArray());

            var recent = (RecentTransactionsViewModel)helper.Tiles[0];
            Assert.Equal(new uint[] { 10, 12, 11 }, recent.DataSource.Select(t => t.Qid).ToArray());
            Assert.Equal("Groceries", recent.DataSource[0].CategoryName);
            Assert.Equal("(3)", recent.TileSubHeader);

            // Last 30 days: income drops out, the grocer's two payments add up.
            var payees = (TopPayeesViewModel)helper.Tiles[1];
            Assert.Equal(new[] { "Grocer", "Fuel Co" }, payees.PayeeItems.Select(p => p.Payee).ToArray());
            Assert.Equal(350, payees.PayeeItems[0].Amount);
            Assert.StartsWith("78% ", payees.PayeeItems[0].PercentagePayee);

            // The Bills view: due within the next 7 days, income left out.
            var bills = (RemindersViewModel)helper.Tiles[2];
            Assert.Equal(new[] { "Rent" }, bills.Reminders.Select(r => r.Name).ToArray());
        }

        [Fact]
        public void NetWorthTileShowsEachDatesBalancesAndTheLastOnesAsTotals()
        {
            DashboardHelper helper = DashboardHelper.Instance;
            helper.SetDashboardData(HostJson());
            var netWorth = new NetWorthViewModel(helper.DashboardData.Collection.TilesData.Single(t => t.Qid == 3));
            netWorth.BuildDataSource();

            // Dates of both series from the start date on; balances are carried, not added up.
            Assert.Equal(new[] { Day(90), Day(60), Day(30) }, netWorth.NetworthData.Select(p => p.Date).ToArray());
            Assert.Equal(new double[] { 100, 100, 150 }, netWorth.NetworthData.Select(p => p.Asset).ToArray());
            Assert.Equal(new double[] { -50, -60, -60 }, netWorth.NetworthData.Select(p => p.Liability).ToArray());
            Assert.Equal(150, netWorth.TotalAsset);
            Assert.Equal(60, netWorth.TotalLiability);
            Assert.Equal(90, netWorth.TotalNetworth);
        }

        [Fact]
        public void BadHostJsonKeepsTheDashboardAndIsLogged()
        {
            var log = new ErrorLog();
            IoC.Register<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport", log);
            DashboardHelper helper = DashboardHelper.Instance;
            helper.SetDashboardData(HostJson());

            helper.SetDashboardData("{\"dashboard\": {\"transactions\": 5}}");
            helper.SetDashboardData(" ");
            helper.SetDashboardData("null");

            Assert.Equal(7UL, helper.DashboardData.DatasetId);
            Assert.Equal(3, helper.Tiles.Count);
            Assert.StartsWith("Exception in DashboardHelper::SetDashboardData", log.Last);
        }

        [Fact]
        public void TileCopiesAndDeletesKeepOneTileOfEachType()
        {
            DashboardHelper helper = DashboardHelper.Instance;
            helper.SetDashboardData(HostJson());
            List<TileDataPersistence> tiles = helper.DashboardData.Collection.TilesData;
            TileDataPersistence recent = tiles.Single(t => t.Qid == 2);

            Assert.False(helper.DeleteTile(recent));
            helper.DuplicateTile(2);
            TileDataPersistence copy = tiles.Single(t => t.Qid == 6);
            Assert.Equal(TileTypeEnum.RecentTransaction, copy.TileType);
            Assert.Equal(new uint[] { 2, 6, 1, 5 }, helper.Tiles.Select(t => t.Qid).ToArray());

            Assert.True(helper.DeleteTile(copy));
            Assert.DoesNotContain(copy, tiles);
            Assert.Equal(1, tiles.Single(t => t.Qid == 1).TileOrder);
        }

        [Fact]
        public void TileNamesMustBeNewNonBlankAndShort()
        {
            DashboardHelper helper = DashboardHelper.Instance;
            helper.SetDashboardData(HostJson());

            Assert.Equal(string.Empty, helper.TileNameValidation("My payees", "Top Payees"));
            Assert.Equal(string.Empty, helper.TileNameValidation("Top Payees", "Top Payees"));
            Assert.NotEqual(string.Empty, helper.TileNameValidation("  ", "Top Payees"));
            Assert.NotEqual(string.Empty, helper.TileNameValidation(new string('x', 65), "Top Payees"));
            Assert.NotEqual(string.Empty, helper.TileNameValidation("recent", "Top Payees"));
        }
    }
}
