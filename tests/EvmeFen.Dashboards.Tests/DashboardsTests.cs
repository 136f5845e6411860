using EvmeFen.FamilyEnterpriseManagement;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Xunit;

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
}
