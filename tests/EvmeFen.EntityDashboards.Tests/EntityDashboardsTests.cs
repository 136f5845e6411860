using System.Globalization;
using System.Linq;
using System.Threading;
using EvmeFen.EntityDashboard.ViewModel;
using EvmeFen.EntityDashboard.ViewModel.Cards;
using EvmeFen.EntityManagement.ViewModels;
using Xunit;

namespace EvmeFen.EntityDashboards.Tests
{
    /// <summary>
    /// The entity dashboard panels' figures, built from the tab-separated feeds the host pushes
    /// through EntityDashboardHost.Set*Data (the card view models that parse them), and the Manage
    /// Entities tree's balances.
    /// </summary>
    public class EntityDashboardsTests
    {
        private const string FundsFlowFeed =
            "PERIOD\tLAST12\t0\t0\t1\tJul 1, 2025 - Jun 30, 2026\r\n" +
            "BUBBLE\tSmith Trust\t1\t100000\t250000\n" +
            "BUBBLE\tSmith LLC\t2\t5000\t4000\t0\n" +
            "BUBBLE\tShort\n" +
            "XFER\t1\t2\t700\n" +
            "XFER\t2\t1\t300\n" +
            "SOURCE\tSalary\t1500\t0\n" +
            "USE\tTaxes\t400\t0\n" +
            "SRCTX\t5\t1\t2025-01-01\tChecking\tPay\t\n" +
            "SRCTX\t0\t1500\t2025-02-01\tChecking\tPay\t\n" +
            "TOTAL\t105000\t254000\t1500\t400\n" +
            "NET_FLOWS\t1\n" +
            "UNKNOWN\tx\n";

        [Fact]
        public void FundsFlowFeedBuildsBubblesBlocksTotalsAndNetFlows()
        {
            var vm = new FundsFlowViewModel();
            vm.ParseFundsFlowData(FundsFlowFeed);

            Assert.True(vm.IsDataPresent);
            Assert.Equal(new[] { "Smith Trust", "Smith LLC" }, vm.Entities.Select(e => e.Name));
            Assert.Equal("Jul 1, 2025 - Jun 30, 2026", vm.PeriodRangeText);
            Assert.Equal(1, vm.SelectedDateRange);
            // Net mode keeps one flow per opposing pair: 700 out, 300 back.
            var flow = Assert.Single(vm.DisplayTransfers);
            Assert.Equal(400, flow.Amount);
            Assert.Equal(300, flow.GrossIn);
            // The out-of-range SRCTX line is dropped; the other attaches to the first source.
            Assert.Single(vm.Sources[0].Top);
            Assert.Equal("$105K", vm.StartTotalText);
            Assert.Equal("$149K", vm.NetChangeText);
            Assert.Equal("-$1.50M", vm.FormatAmount(-1500000));

            vm.NetEntityFlows = false;
            Assert.Equal(new double[] { 700, 300 }, vm.DisplayTransfers.Select(t => t.Amount));
        }

        [Fact]
        public void FundsFlowEmptyFeedClearsTheDiagram()
        {
            var vm = new FundsFlowViewModel();
            vm.ParseFundsFlowData(FundsFlowFeed);
            int redraws = 0;
            vm.DiagramChanged += (s, e) => redraws++;

            vm.ParseFundsFlowData("");

            Assert.False(vm.IsDataPresent);
            Assert.Empty(vm.Entities);
            Assert.Empty(vm.DisplayTransfers);
            Assert.Equal("$0", vm.EndTotalText);
            Assert.Equal(1, redraws);
        }

        [Fact]
        public void AssetAllocationFeedBuildsBarsLegendAndSelection()
        {
            var vm = new AssetAllocationViewModel();
            vm.ParseAssetAllocationData(
                "FLAGS\t1\t0\n" +
                "ENTITY\t7\t1\tFamily\n" +
                "ENTITY\t3\t0\tSmith Trust\n" +
                "SELECTED_FILTER\t3\n" +
                "BAR\tSmith Trust\t0\t1\tStocks\t60.5\t2\tBonds\t0\tx\tBad\t5\t4\tCash\t39.5\n" +
                "TOTAL_BAR\tTotal\t0\t1\tStocks\t100\n");

            Assert.True(vm.HasGroupSupport);
            Assert.Equal(2, vm.BarItems.Count);
            // Zero shares and triples whose class id is not a number give no segment.
            Assert.Equal(new[] { "Stocks", "Cash" }, vm.BarItems[0].Segments.Select(s => s.ClassName));
            Assert.True(vm.BarItems[1].IsTotal);
            Assert.Equal(new[] { 1, 4 }, vm.LegendItems.Select(s => s.ClassId));
            Assert.Equal(3, vm.SelectedEntity.AoIndex);
            // A separator stands between the groups and the first entity.
            Assert.Equal(new[] { false, true, false }, vm.EntityItems.Select(i => i.IsSeparator));

            vm.ParseAssetAllocationData(null);
            Assert.Equal(2, vm.BarItems.Count);
        }

        [Fact]
        public void ManageEntitiesBalancesRollUpAccountsAndSkipDeletedEntities()
        {
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                var trust = new Entity { EntityName = "Trust" };
                trust.Accounts.Add(new Account { AcctName = "Checking", BalanceCents = 123456 });
                trust.Accounts.Add(new Account { AcctName = "Card", BalanceCents = -23456 });
                var llc = new Entity { EntityName = "LLC" };
                llc.Accounts.Add(new Account { AcctName = "Loan", BalanceCents = -250000 });
                var group = new EntityGroup { GroupName = "Family" };
                group.Entities.Add(trust);
                group.Entities.Add(llc);

                Assert.Equal("$1,000.00", trust.Balance);
                Assert.Equal("2 accounts", trust.AccountCountText);
                Assert.Equal("-$1,500.00", group.Balance);

                llc.IsDeleted = true;
                Assert.Equal("$1,000.00", group.Balance);
                Assert.Equal("1 entity", group.EntityCountText);
                trust.IsDeleted = true;
                Assert.Equal(string.Empty, group.Balance);
                Assert.True(group.IsEmpty);
                Assert.Equal(string.Empty, new Entity().Balance);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }
    }
}
