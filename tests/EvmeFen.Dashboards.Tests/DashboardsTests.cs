using System;
using System.Globalization;
using System.Threading;
using EvmeFen.Bonds.Models;
using EvmeFen.FamilyEnterpriseManagement;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvmeFen.Dashboards.Tests
{
    public class FamilyEnterpriseManagementTests
    {
        /// <summary>Records what the feature logs.</summary>
        private sealed class ErrorLog : IErrorReport
        {
            public string Last;
            public void LogData(string data, logType type) { Last = data; }
        }

        [Fact]
        public void HostJsonSetsManagementData_BadOrBlankJsonKeepsIt()
        {
            var log = new ErrorLog();
            IoC.Register<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport", log);
            FamilyEnterpriseManagementHelper helper = FamilyEnterpriseManagementHelper.Instance;

            helper.SetManagementData("{\"syncTurnedOn\":true,\"syncedAccounts\":7,\"leftOutAccounts\":2}");
            Assert.True(helper.ManagementData.SyncTurnedOn);
            Assert.Equal(7, helper.ManagementData.SyncedAccounts);
            Assert.Equal(2, helper.ManagementData.LeftOutAccounts);

            helper.SetManagementData("{not json");
            helper.SetManagementData("  ");
            helper.SetManagementData("null");
            Assert.Equal(7, helper.ManagementData.SyncedAccounts);
            Assert.StartsWith("Exception in FamilyEnterpriseManagementHelper::SetManagementData", log.Last);
        }
    }

    public class BondFiguresTests
    {
        [Fact]
        public void ValueAndYieldColumnsFollowTheirModes()
        {
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                // 10 bonds of face 100 at a rate of 1: face value 1000, market value 1050.
                var row = new BondRow { SharesDbl = 10, ValueDbl = 1050, CouponRate = 5, YieldToMaturity = 4.2 };
                Assert.Equal("1,050", BondValueColumnFormatter.Format(row.ValueDbl, row.FaceValueDbl, BondValueColumnMode.Value, BondAmountDisplayMode.Dollars));
                Assert.Equal("50.00", BondValueColumnFormatter.Format(row.ValueDbl, row.FaceValueDbl, BondValueColumnMode.Premium, BondAmountDisplayMode.Cents));
                Assert.Equal("5.00%", BondValueColumnFormatter.Format(row.ValueDbl, row.FaceValueDbl, BondValueColumnMode.PremiumPercent, BondAmountDisplayMode.Thousands));
                Assert.Equal("0.00%", BondValueColumnFormatter.Format(0, 0, BondValueColumnMode.PremiumPercent, BondAmountDisplayMode.Dollars));
                Assert.Equal("2", BondValueColumnFormatter.FormatAggregate(2100, 2000, BondValueColumnMode.Value, BondAmountDisplayMode.Thousands));

                Assert.Equal("4.20%", BondYieldColumnFormatter.Format(row.CouponRate, row.YieldToMaturity, row.CouponDollarPerYear, BondYieldColumnMode.YieldToMaturity, BondAmountDisplayMode.Dollars));
                Assert.Equal(50.0, BondYieldColumnFormatter.EffectiveValue(row.CouponRate, row.YieldToMaturity, row.CouponDollarPerYear, BondYieldColumnMode.CouponDollarPerYear));
                Assert.Equal(string.Empty, BondYieldColumnFormatter.FormatAggregate(50, BondYieldColumnMode.CouponPercent, BondAmountDisplayMode.Dollars));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }
    }
}
