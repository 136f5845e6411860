using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EvmeFen.AddAccount.Institutions;
using Newtonsoft.Json;
using Xunit;

namespace EvmeFen.Accounts.Tests
{
    /// <summary>
    /// The add-account wizard's account discovery over made data.
    /// </summary>
    public class AddAccountTests
    {
        private static string Row(int index, int initialAddAcct, int linkedHandle, params int[] linkTargets)
        {
            var targets = string.Join(",", linkTargets.Select(h => "{\"Handle\":" + h + ",\"Name\":\"Old " + h + "\",\"Linked\":" + (h == linkedHandle ? "true" : "false") + "}"));
            return "{\"accountIndex\":" + index + ",\"accountName\":\"Acct " + index + "\",\"accountSelected\":true,\"accountNeedsEnablng\":true,\"initialAddAcct\":" + initialAddAcct +
                   ",\"currentLinkedHacct\":" + linkedHandle + ",\"accountAddAcctSelection\":[{\"Value\":0,\"Name\":\"Add to Garmevo\"},{\"Value\":1,\"Name\":\"Don't add to Garmevo\"}," +
                   "{\"Value\":2,\"Name\":\"Link to\",\"accountLinkToAccounts\":[" + targets + "]}]}";
        }

        private static object DiscoveryVm(string json)
        {
            Type vm = typeof(AccountDiscoveryList).Assembly.GetType("EvmeFen.AddAccount.ViewModel.AccountDiscoveryVm");
            return Activator.CreateInstance(vm, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { json }, null);
        }

        [Fact]
        public void DiscoveredAccountsGoBackAddedLinkedOrIgnoredAndALinkedAccountIsOfferedToNoOtherRow()
        {
            object vm = DiscoveryVm("[" + Row(0, 2, 55, 55, 56) + "," + Row(1, 0, 0, 55, 56) + "," + Row(2, 1, 0, 55, 56) + "]");
            var rows = (List<AccountDiscoveryList>)vm.GetType().GetProperty("DiscoveredAccountList").GetValue(vm);

            Assert.Equal(new[] { 56 }, rows[1].AccountAddAcctSelection[2].LinkToAccounts.Select(a => a.Handle));
            Assert.Equal("Add all non-linked accounts", vm.GetType().GetProperty("StrAddAll").GetValue(vm));

            var sent = JsonConvert.DeserializeObject<List<AccountDiscoveryList>>((string)vm.GetType().GetMethod("RetrieveAccountListData").Invoke(vm, null));
            Assert.Equal(new[] { 1, 0, 2 }, sent.Select(r => r.AccountAddAcctOption));
            Assert.Equal(new[] { 55, 0, 0 }, sent.Select(r => r.AccountHandle));
            Assert.Equal(new[] { true, true, false }, sent.Select(r => r.AccountSelected));
        }

        [Fact]
        public void ADiscoveredRowWithNoActionsGoesBackWithTheOthers()
        {
            object vm = DiscoveryVm("[" + Row(0, 0, 0) + ",{\"accountIndex\":1,\"accountName\":\"Acct 1\",\"accountSelected\":true,\"accountAddAcctSelection\":[]}]");

            var sent = JsonConvert.DeserializeObject<List<AccountDiscoveryList>>((string)vm.GetType().GetMethod("RetrieveAccountListData").Invoke(vm, null));
            Assert.Equal(new[] { 0, 1 }, sent.Select(r => r.AccountIndex));
        }

        [Fact]
        public void AddAllAndIgnoreAllSetEveryRowAndUntickingALinkFreesItsTarget()
        {
            object vm = DiscoveryVm("[" + Row(0, 1, 0, 55, 56) + "," + Row(1, 2, 55, 55, 56) + "]");
            var rows = (List<AccountDiscoveryList>)vm.GetType().GetProperty("DiscoveredAccountList").GetValue(vm);
            Action<string> run = name => ((dynamic)vm.GetType().GetProperty(name).GetValue(vm)).Execute(null);

            run("AddAllCmd");
            Assert.Equal(new[] { 0, 2 }, rows.Select(r => r.CurrentAddAcct.Value));

            rows[1].IsAcctSelected = false;
            Assert.Equal(0, rows[1].CurrentLinkedHacct);
            Assert.Equal(new[] { 55, 56 }, rows[0].AccountAddAcctSelection[2].LinkToAccounts.Select(a => a.Handle));

            run("IgnoreAllCmd");
            Assert.Equal(new[] { 1, 1 }, rows.Select(r => r.CurrentAddAcct.Value));
        }

        [Fact]
        public void NoDiscoveredAccountsSendAnEmptyList()
        {
            object vm = DiscoveryVm(null);

            Assert.Equal("[]", vm.GetType().GetMethod("RetrieveAccountListData").Invoke(vm, null));
        }
    }
}
