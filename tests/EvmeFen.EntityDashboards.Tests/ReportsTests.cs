using System.Linq;
using EvmeFen.Reports.Models;
using EvmeFen.Reports.ViewModels;
using Newtonsoft.Json;
using Xunit;

namespace EvmeFen.EntityDashboards.Tests
{
    /// <summary>
    /// The report customization dialog's logic: the report the host sends as JSON, the tab view
    /// models that edit it, and the JSON that goes back (ReportsAndGraphsCenterHelper.ShowReportCustomization).
    /// </summary>
    public class ReportsTests
    {
        private const string ReportJson = @"{ ""reportData"": {
            ""accounts"": [ { ""name"": ""Checking"", ""qid"": 1, ""checked"": true }, { ""name"": ""Savings"", ""qid"": 2, ""checked"": false } ],
            ""categories"": [ { ""name"": ""Food"", ""qid"": 10, ""checked"": true }, { ""name"": ""Food:Dining"", ""qid"": 11, ""checked"": true },
                              { ""name"": ""Auto"", ""qid"": 12, ""checked"": true }, { ""name"": ""Auto:ZZZZZ"", ""qid"": 13, ""checked"": true } ],
            ""payees"": [ { ""name"": ""No Payee"", ""qid"": 20 }, { ""name"": ""Grocer"", ""qid"": 21 }, { ""name"": ""Bakery"", ""qid"": 22 } ],
            ""miscellaneousData"": {
                ""AdditionalReportDataValue"": [ { ""title"": ""Spending"" } ],
                ""DatePrimaryDateRangeStrings"": [ { ""value"": ""Year to date"", ""startDate"": ""1/1/2026"", ""endDate"": ""12/14/2026"" },
                                                   { ""value"": ""Custom dates"", ""startDate"": ""2/1/2026"", ""endDate"": ""3/1/2026"" } ] },
            ""customData"": { ""accountData"": { ""panelOn"": true }, ""categoryData"": { ""panelOn"": true },
                              ""payeeData"": { ""panelOn"": true }, ""tagsData"": { ""panelOn"": false },
                              ""commonData"": { ""isCustomizationFirst"": true } },
            ""dateType"": { ""showPrimaryDateType"": true, ""selectedPrimaryIndex"": 7 } } }";

        private static ReportCustomizationVm Open()
        {
            return new ReportCustomizationVm(JsonConvert.DeserializeObject<ReportModel>(ReportJson));
        }

        [Fact]
        public void CustomizationTabsWriteTheUsersChoicesIntoTheReportJson()
        {
            ReportCustomizationVm vm = Open();
            Assert.Equal("Spending", vm.Title);
            Assert.Equal("Show Report", vm.ReportOkActionText);
            Assert.True(vm.ShowAccountTab && vm.ShowCategoryTab && vm.ShowPayeeTab);
            Assert.False(vm.ShowTagsTab);

            var categories = new CategoryTabVm(vm);
            // "Food:Dining" hangs under "Food"; the ZZZZZ entry is left out of the tree.
            Assert.Equal(new[] { "Food", "Auto" }, categories.CategoryItemList.Select(c => c.CategoryName));
            CategoryItem food = categories.CategoryItemList[0];
            Assert.Equal("Dining", Assert.Single(food.SubcategoryName).CategoryName);
            Assert.Same(food.SubcategoryName[0], categories.SearchCategoryItemByName(categories.CategoryItemList.ToList(), "din"));
            food.IsCategorySelected = false;
            categories.OnCategorySelectionCommand(food);
            categories.SaveData();

            var accounts = new AccountTabVm(vm);
            accounts.SelectAllItemCommand.Execute(null);
            accounts.SaveData();

            var payees = new PayeeTabVm(vm);
            Assert.Equal(1, payees.SearchPayee("GRO"));
            Assert.Equal(-1, payees.SearchPayee("zz"));

            string json = JsonConvert.SerializeObject(vm.ReportModel);
            ReportModel back = JsonConvert.DeserializeObject<ReportModel>(json);
            Assert.Equal(new[] { false, false, true, true }, back.ReportData.Categories.Select(c => c.IsCategorySelected));
            Assert.False(back.ReportData.CustomData.CategoryData.IncludeAllCategorySelection);
            Assert.True(back.ReportData.Accounts.All(a => a.IsAccountSelected));
            Assert.True(back.ReportData.CustomData.AccountData.IncludeAllAccountSelection);
        }

        [Fact]
        public void CustomizationRejectsNoAccountsAndAStaleDateIndex()
        {
            ReportCustomizationVm vm = Open();
            // The saved primary index 7 is past the list, so the first range is taken.
            Assert.Equal(0, vm.PrimaryDateSelectedIndex);
            vm.UpdateFromAndToText();
            Assert.Equal("1/1/2026", vm.FromText);
            Assert.False(vm.ShowPrimaryCustomDateRage());
            vm.PrimaryDateSelectedIndex = 1;
            Assert.True(vm.ShowPrimaryCustomDateRage());

            var accounts = new AccountTabVm(vm);
            accounts.ClearAllItemCommand.Execute(null);
            Assert.False(accounts.CheckAccountSelectionValidation());
        }
    }
}
