using System;
using System.Collections.Generic;
using System.Linq;
using EvmeFen.MemPayeeList;
using EvmeFen.MemPayeeList.Data;
using EvmeFen.MemPayeeList.ViewModel;
using Garmevo.Capabilities.App;
using Newtonsoft.Json;
using Xunit;

namespace EvmeFen.Accounts.Tests
{
    /// <summary>
    /// The memorized payee list's edit, use, lock and never-auto-categorize decisions, its filters,
    /// grouping and rule texts, over a list the host sends.
    /// </summary>
    public partial class AccountsAndPayeesTests
    {
        // A payee's lastUsed field (to add to Payee's) dated two years ago, which counts as unused.
        private static readonly string UsedTwoYearsAgo = ",\"lastUsed\":\"" + DateTime.Today.AddYears(-2).ToString("yyyy-MM-dd") + "\"";

        private static string Payee(uint qid, string description, string more = "")
        {
            return "{\"qid\":" + qid + ",\"description\":\"" + description + "\",\"type\":\"1\",\"lastUsed\":\"" + DateTime.Today.ToString("yyyy-MM-dd") + "\"" + more + "}";
        }

        private static MemorizedPayeeListVm PayeeList(params string[] payees)
        {
            var vm = new MemorizedPayeeListVm();
            vm.PopulateModelData("{\"deleteFrequency\":6,\"memPayees\":[" + string.Join(",", payees) + "]}");
            return vm;
        }

        private static string Sent(MemPayeeAction action, object arg)
        {
            return "PerformMemPayeeAction:" + action + "," + arg;
        }

        [Fact]
        public void EditAndUseGoToTheHostForOnePayeeOnly()
        {
            var vm = PayeeList(Payee(1, "A"), Payee(2, "B"));
            var rows = vm.MemorizedPayeeList.MemorizedPayees;
            sentToHost.Clear();

            vm.EditCommand.Execute(rows[0]);
            vm.EditCommand.Execute(rows.ToList());
            vm.UseCommand.Execute(rows.Skip(1).ToList());
            vm.UseCommand.Execute(rows.ToList());

            Assert.Equal(new[] { Sent(MemPayeeAction.MemPayeeEdit, 1), Sent(MemPayeeAction.MemPayeeUse, 2) }, sentToHost);
        }

        [Fact]
        public void LockingASelectionLocksEveryPayeeUnlessAllAreLocked()
        {
            var vm = PayeeList(Payee(1, "A", ",\"locked\":true"), Payee(2, "B"));
            var rows = vm.MemorizedPayeeList.MemorizedPayees.ToList();
            sentToHost.Clear();

            vm.LockCommand.Execute(rows);
            Assert.Equal(new[] { Sent(MemPayeeAction.MemPayeeUnlock, 1), Sent(MemPayeeAction.MemPayeeUnlock, 2) }, sentToHost);
            Assert.All(rows, row => Assert.True(row.Locked));

            sentToHost.Clear();
            vm.LockCommand.Execute(rows);
            Assert.Equal(new[] { Sent(MemPayeeAction.MemPayeeLock, 1), Sent(MemPayeeAction.MemPayeeLock, 2) }, sentToHost);
            Assert.All(rows, row => Assert.False(row.Locked));
        }

        [Fact]
        public void NeverAutoCategorizeTogglesTheWholeGroupOnceAndLeavesRulesAlone()
        {
            // 1 and 2 share a name; 3 carries a rule in that group; 4 is another payee.
            var vm = PayeeList(Payee(1, "A"), Payee(2, "A"), Payee(3, "A", ",\"rulePresent\":true,\"isAmountFilterSet\":true,\"neverAutoCat\":true"), Payee(4, "B"));
            var rows = vm.MemorizedPayeeList.OriginalMemorizedPayees;
            sentToHost.Clear();

            vm.NeverAutoCatCommand.Execute(rows.Take(2).ToList());

            Assert.Equal(new[] { true, true, false, false }, rows.Select(row => row.NeverAutoCat));
            Assert.Equal(new[] { Sent(MemPayeeAction.MemPayeeUseAllPayee, 1), Sent(MemPayeeAction.MemPayeeUseAllPayee, 2) }, sentToHost);
        }

        [Fact]
        public void PayeeFiltersKeepTheTypeLockedAndUnusedPayeesAndOfferDeletingUnused()
        {
            var vm = PayeeList(Payee(1, "Check"), Payee(2, "Online", ",\"electronicPayment\":true"), Payee(3, "Pay", ",\"type\":\"2\",\"locked\":true"), Payee(4, "Old", UsedTwoYearsAgo));
            Func<IEnumerable<uint>> shown = () => vm.MemorizedPayeeList.MemorizedPayees.Select(payee => payee.Qid);

            vm.FiltersSelection = 4;
            Assert.Equal(new uint[] { 2 }, shown());
            vm.FiltersSelection = 3;
            Assert.Equal(new uint[] { 1, 4 }, shown());
            vm.FiltersSelection = 0;
            vm.Locked = true;
            Assert.Equal(new uint[] { 3 }, shown());
            vm.Locked = false;
            vm.Unused = true;
            Assert.Equal(new uint[] { 4 }, shown());
            Assert.True(vm.ShowUnusedDelete);
            Assert.True(vm.LastUsedColumn);
            Assert.True(vm.ShowResetButton);

            vm.ClearFilters.Execute(null);
            Assert.Equal(new uint[] { 1, 2, 3, 4 }, shown());
            Assert.False(vm.ShowUnusedDelete);
        }

        [Fact]
        public void UnusedFilterWithLockedOffShowsLockedPayeesToo()
        {
            var vm = PayeeList(Payee(3, "Pay", ",\"locked\":true" + UsedTwoYearsAgo), Payee(4, "Old", UsedTwoYearsAgo));

            vm.Unused = true;
            Assert.Equal(new uint[] { 3, 4 }, vm.MemorizedPayeeList.MemorizedPayees.Select(payee => payee.Qid));
        }

        [Fact]
        public void RowsOfOnePayeeShowTheNameOnceAndShareTheirBand()
        {
            var vm = PayeeList(Payee(1, "A"), Payee(2, "A"), Payee(3, "B"), Payee(4, "C"));
            var rows = vm.MemorizedPayeeList.MemorizedPayees;

            Assert.Equal(new[] { true, false, true, true }, rows.Select(row => row.ShowPayeeName));
            Assert.Equal(new[] { true, true, false, true }, rows.Select(row => row.UseAlternateColor));

            vm.SortInitiated(false);
            Assert.All(rows, row => Assert.True(row.ShowPayeeName && !row.UseAlternateColor));
        }

        [Fact]
        public void AReloadKeepsTheSelectedPayeeAndClearsNeverAutoCategorizeOnRules()
        {
            var vm = PayeeList(Payee(1, "A"), Payee(2, "B"));
            vm.SelectedPayee = vm.MemorizedPayeeList.MemorizedPayees[1];

            vm.PopulateModelData("{\"memPayees\":[" + Payee(9, "Z") + "," + Payee(2, "B", ",\"isAccountFilterSet\":true,\"neverAutoCat\":true") + "]}", true);

            Assert.Equal(2u, vm.SelectedPayee.Qid);
            Assert.False(vm.SelectedPayee.NeverAutoCat);
        }

        [Fact]
        public void ColumnChoicesGoToTheHostOnlyWhenTheyChange()
        {
            var vm = PayeeList(Payee(1, "A"));

            vm.MemoColumn = true;
            vm.MemoColumn = true;
            vm.TagColumn = false;
            vm.MemoColumn = false;

            Assert.Equal(new[] { Sent(MemPayeeAction.MemPayeeColMemo, 1), Sent(MemPayeeAction.MemPayeeColMemo, 0) }, sentToHost.Where(call => call.StartsWith("PerformMemPayeeAction")));
        }

        [Fact]
        public void KeyCommandsArePassedOnOnlyWhileTheSearchBoxHasFocus()
        {
            var vm = PayeeList(Payee(1, "A"));
            var passed = new List<char>();
            vm.ExecuteAppCmdRequest += (sender, key) => passed.Add(key);

            vm.ExecuteAppCommand('a');
            vm.SearchBoxFocusedCommand.Execute(null);
            vm.ExecuteAppCommand('b');
            vm.SearchBoxLostFocusCommand.Execute(null);
            vm.ExecuteAppCommand('c');

            Assert.Equal(new[] { 'b' }, passed);
        }

        [Fact]
        public void PayeeRulesReadAsTheirConditionsAndActions()
        {
            var rule = JsonConvert.DeserializeObject<MemorizedPayees>("{\"description\":\"Grocer\",\"isAmountFilterSet\":true,\"ruleConditionType\":" + (int)MemConditionTypes.MEM_TX_GREATERTHAN +
                ",\"ruleAmountStart\":1234.5,\"isAccountFilterSet\":true,\"selectedAccounts\":1,\"concatenatedAccountNames\":\";Checking;\",\"category\":\"Food\",\"memo\":\"m\",\"renameToPayee\":\"Grocer Inc\",\"type\":\"1\",\"electronicPayment\":true}");

            Assert.Equal("Payee Name is Grocer\nAND Amount is greater than $1,234.50\nAND Account is", rule.FormattedIfCondition);
            Assert.Equal("Checking", rule.FormattedAccountCondition);
            Assert.Equal("Update Category to Food\nUpdate Memo to m\nAND Rename Payee to Grocer Inc", rule.FormattedThenRules);
            Assert.Equal("Onln", rule.TypeAsString);
            Assert.Equal("1,234,567", MemPayeeListHelper.ConvertAmount(1234567.891, 9));
        }
    }
}
