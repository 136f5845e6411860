using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WebHeaderCollection = System.Net.WebHeaderCollection;
using System.Configuration;
using System.Reflection;
using System.Threading;
using CyroLix.Authentication;
using EvmeFen.AccountSubtotal.Models;
using EvmeFen.MemPayeeList;
using EvmeFen.MerchantOrder;
using EvmeFen.RetailOrderCategorization;
using EvmeFen.RetailOrderCategorization.ViewModel;
using EvmeFen.Tests;
using Garmevo.Interface;
using Garmevo.Interface.Net;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Newtonsoft.Json;
using Tests.Shared;
using Xunit;

namespace EvmeFen.Accounts.Tests
{
    /// <summary>
    /// Accounts and payees features as the host runs them: the host's app manager records what it is
    /// sent (answering from hostAnswer), the data services run on a stand-in at 127.0.0.1.
    /// </summary>
    [Collection("CommonAppData")]
    public partial class AccountsAndPayeesTests : IDisposable
    {
        private readonly ServiceStandIn service = new ServiceStandIn();
        private readonly List<string> sentToHost = new List<string>();
        private Func<string, object> hostAnswer = name => null;

        public AccountsAndPayeesTests()
        {
            File.WriteAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GarmevoConfigURL.ini"),
                new[] { "[GarmevoConfigURL]", "QCS_BaseServerURL=" + service.BaseUrl });
            IoC.Register("Garmevo.Interface.Auth.IAuth", Plain<IAuth>.Of((name, args) => name == "GetQCSDatasetID" ? (object)7UL : null));
            IoC.Register("Garmevo.Interface.App.ICQWAppManager", Plain<IQWAppManager>.Of((name, args) =>
            {
                lock (sentToHost)
                {
                    sentToHost.Add(name + ":" + string.Join(",", args));
                }
                return hostAnswer(name);
            }));
            IoC.Register("Garmevo.Interface.App.IBehaviorTracker", Plain<IBehaviorTracker>.Of((name, args) => null));
            IoC.Register(typeof(IErrorReport).ToString(), Plain<IErrorReport>.Of((name, args) => null));
            IoC.Register<IWebResponse>(typeof(IWebResponse).ToString(), new WebResponse());
            // Signed in and online: the auth headers come back empty.
            IoC.Register("CyroLix.Authentication.IAuthenticationServices", Plain<IAuthenticationServices>.Of((name, args) =>
            {
                if (name == "RequestAuthHeadersManaged")
                {
                    args[0] = new WebHeaderCollection();
                }
                return name == "IsConnectedToInternet" ? (object)true : null;
            }));
            IoC.Register("CyroLix.Authentication.IOAuthServices", Plain<IOAuthServices>.Of((name, args) => name == "IsSessionValid" ? (object)true : null));
            // The data services' base URL is a setting of the features; it points at the stand-in.
            var features = (ApplicationSettingsBase)typeof(MerchantOrdersVm).Assembly.GetType("EvmeFen.Properties.Features").GetProperty("Default").GetValue(null);
            features["ServiceBaseURL"] = service.BaseUrl;
        }

        public void Dispose()
        {
            service.Dispose();
        }

        private static object SubtotalVm(string total, params string[] amounts)
        {
            var data = new AccountSubtotalData
            {
                TotalAmount = total,
                AccountSubtotals = amounts.Select(amount => new Subtotal { Amount = amount }).ToList()
            };
            Type vm = typeof(AccountSubtotalData).Assembly.GetType("EvmeFen.AccountSubtotal.ViewModels.AccountSubtotalVM");
            try
            {
                return Activator.CreateInstance(vm, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { data }, null);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        [Fact]
        public void AccountSubtotalsShowAsCurrencyAndUnreadableAmountsStayBlank()
        {
            object vm = SubtotalVm("1250.75", "12.50", "-3", "n/a");

            Assert.Equal("$1250.75", vm.GetType().GetProperty("TotalAmount").GetValue(vm));
            var subtotals = (List<Subtotal>)vm.GetType().GetProperty("AccountSubtotals").GetValue(vm);
            Assert.Equal(new[] { "$12.50", "-$3", "" }, subtotals.Select(subtotal => subtotal.Amount));
        }

        [Fact]
        public void AccountSubtotalWithoutItsListFails()
        {
            var data = new AccountSubtotalData { TotalAmount = "1" };
            Type vm = typeof(AccountSubtotalData).Assembly.GetType("EvmeFen.AccountSubtotal.ViewModels.AccountSubtotalVM");

            var error = Assert.Throws<TargetInvocationException>(() => Activator.CreateInstance(vm, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new object[] { data }, null));
            Assert.IsType<NullReferenceException>(error.InnerException);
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
