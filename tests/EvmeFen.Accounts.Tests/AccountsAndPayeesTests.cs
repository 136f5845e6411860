using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using EvmeFen.MemPayeeList;
using EvmeFen.MerchantOrder;
using EvmeFen.RetailOrderCategorization;
using EvmeFen.RetailOrderCategorization.ViewModel;
using EvmeFen.Tests;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Tests.Shared;
using Xunit;

namespace EvmeFen.Accounts.Tests
{
    /// <summary>
    /// Accounts and payees features as the host runs them: the host's app manager records what it is
    /// sent (answering from hostAnswer), the user is signed in through the program's sign-in
    /// services, the data services run on a stand-in at 127.0.0.1.
    /// </summary>
    [Collection("CommonAppData")]
    public partial class AccountsAndPayeesTests : IDisposable
    {
        private readonly ServiceStandIn service = new ServiceStandIn();
        private readonly List<string> sentToHost = new List<string>();
        private readonly SignedIn signedIn;
        private Func<string, object> hostAnswer = name => null;

        public AccountsAndPayeesTests()
        {
            signedIn = new SignedIn(service.BaseUrl, name => name == "GetQCSDatasetID" ? (object)7UL : null);
            IoC.Register("Garmevo.Interface.App.ICQWAppManager", Plain<IQWAppManager>.Of((name, args) =>
            {
                lock (sentToHost)
                {
                    sentToHost.Add(name + ":" + string.Join(",", args));
                }
                return hostAnswer(name);
            }));
            IoC.Register("Garmevo.Interface.App.IBehaviorTracker", Plain<IBehaviorTracker>.Of((name, args) => null));
        }

        public void Dispose()
        {
            signedIn.Dispose();
            service.Dispose();
        }

        [Fact]
        public void MerchantOrdersLoadAndUnlinkReachesTheHost()
        {
            service.Answer("/preferences/user", "{\"rocInfo\":{\"rocEnabledDatasetList\":[\"3\",\"7\"]}}");
            hostAnswer = name => name == "GetMerchantSettings" ? "{\"rocLastSyncTime\":0,\"retailer\":\"A\"}" : name == "IsROCEnabled" ? (object)true : null;
            var vm = new MerchantOrdersVm();

            vm.LoadData("{\"orderResources\":[{\"id\":\"o1\",\"matchedTxId\":\"tx9\"},{\"id\":\"o2\"}],\"feedbackItems\":[{}]}");
            vm.UnlinkOrder.Execute(null);

            Assert.Equal(new[] { "o1", "o2" }, vm.Orders.Select(order => order.Id));
            Assert.Equal("o1", vm.SelectedOrder.Id);
            Assert.Single(vm.FeedbackItems);
            Assert.Equal(new[] { "3", "7" }, vm.RocEnabledDatasets.Select(item => item.DatasetId));
            Assert.True(vm.RocEnabledDatasets.Single(item => item.DatasetId == "7").IsCurrent);
            Assert.Contains("\"ROC Enabled\": true", vm.RocSettingsJson);
            Assert.Contains("PerformMerchantOrderAction:UnlinkFromTransaction,{\"txId\":\"tx9\"}", sentToHost);
        }

        [Fact]
        public void UnmatchedOrderIsNotUnlinkedAndUnreadableOrdersKeepTheList()
        {
            var vm = new MerchantOrdersVm();
            vm.LoadData("{\"orderResources\":[{\"id\":\"o2\"}]}");

            vm.UnlinkOrder.Execute(null);
            vm.LoadData("not json");

            Assert.DoesNotContain(sentToHost, call => call.StartsWith("PerformMerchantOrderAction"));
            Assert.Equal("o2", vm.Orders.Single().Id);
        }

        [Fact]
        public void CategorizationUploadReachesTheHostAndClosesOnSuccess()
        {
            service.Answer("/preferences/user", "{\"rocInfo\":{\"rocEnabledDatasetList\":[\"7\"]}}");
            hostAnswer = name => name == "PerformMerchantOrderAction" ? (object)4 : null;
            var vm = new ActivateCategoriesDialogViewModel();
            var closed = new ManualResetEventSlim();
            bool? result = null;
            vm.RequestClose += ok => { result = ok; closed.Set(); };

            vm.ContinueCommand.Execute(null);

            Assert.True(closed.Wait(TimeSpan.FromSeconds(20)));
            Assert.True(result);
            Assert.Contains("PerformMerchantOrderAction:UploadRetailOrders,", sentToHost);
            Assert.Contains("InvokeFeature:UnassignMerchant", sentToHost);
        }

        [Fact]
        public void CategorizationUploadTheHostRefusesShowsTheRetry()
        {
            hostAnswer = name => name == "PerformMerchantOrderAction" ? (object)0 : null;
            var vm = new ActivateCategoriesDialogViewModel();
            bool closed = false;
            vm.RequestClose += ok => closed = true;

            vm.ContinueCommand.Execute(null);

            SpinWait.SpinUntil(() => vm.IsUploadFailed, TimeSpan.FromSeconds(20));
            Assert.True(vm.IsUploadFailed);
            Assert.False(closed);
            Assert.DoesNotContain("InvokeFeature:UnassignMerchant", sentToHost);
        }

        [Fact]
        public void CurrentDatasetIsAddedToTheRocPreferencesOnce()
        {
            service.Answer("/preferences/user", "{\"theme\":\"dark\",\"rocInfo\":{\"rocEnabledDatasetList\":[\"3\"]}}");

            Assert.True(ROCPreferenceService.UpdateROCUserPreference());
            Assert.Contains("PUT /preferences/user", service.Requests);

            service.Requests.Clear();
            service.Answer("/preferences/user", "{\"rocInfo\":{\"rocEnabledDatasetList\":[\"3\",\"7\"]}}");
            Assert.True(ROCPreferenceService.UpdateROCUserPreference());
            Assert.DoesNotContain("PUT /preferences/user", service.Requests);
        }

        [Fact]
        public void RocPreferencesUnreachableMeansNotEnabled()
        {
            Assert.False(ROCPreferenceService.UpdateROCUserPreference());
            Assert.False(ROCPreferenceService.IsROCEnabledForDataset("7"));
            Assert.Empty(ROCPreferenceService.GetROCEnabledDatasets());
        }

        [Fact]
        public void MemorizedPayeesFromTheHostAreSearchedByName()
        {
            MemPayeeListHelper.Instance.RepopulateData("{\"memPayees\":[{\"qid\":1,\"description\":\"Corner Grocer\",\"type\":\"1\"},{\"qid\":2,\"description\":\"Power Co\",\"type\":\"1\"}]}");
            var list = MemPayeeListHelper.Instance.MemorizedPayeeListVm;

            list.SearchString = "grocer";

            Assert.Equal(new uint[] { 1 }, list.MemorizedPayeeList.MemorizedPayees.Select(payee => payee.Qid));
            Assert.Equal("1 payee found", list.MemorizedPayeeList.PayeeDetails);
        }
    }
}
