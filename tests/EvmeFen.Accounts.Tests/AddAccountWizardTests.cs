using System.Linq;
using EvmeFen.AddAccount;
using EvmeFen.AddAccount.Models;
using EvmeFen.AddAccount.Utility;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Tests.Shared;
using Xunit;

namespace EvmeFen.Accounts.Tests
{
    /// <summary>
    /// The add-account wizard's institution search, the CQAT institution list and the session the wizard
    /// keeps between its dialogs, with the directory service on the stand-in.
    /// </summary>
    public partial class AccountsAndPayeesTests
    {
        private const string Directory = "[" +
            "{\"id\":1,\"name\":\"First Made Bank\",\"url\":\"https://firstmade.example/\",\"bidFrequency\":9,\"ofx\":{\"bid\":101,\"dcServices\":[\"BANKING\"],\"wcServices\":[\"BANKING\"]}}," +
            "{\"id\":2,\"name\":\"Bank of Tests\",\"url\":\"https://bot.example\",\"bidFrequency\":1,\"ewcServices\":[\"LOAN\"]}," +
            "{\"id\":3,\"name\":\"Credit Union Two\",\"url\":\"https://bankish.example\",\"bidFrequency\":5,\"plaid\":{\"id\":\"ins_3\",\"name\":\"CU Two\"}}]";

        [Fact]
        public void InstitutionSearchFindsByNameOrAddressStartingMatchesFirstAndTheLoanFlowKeepsLoanInstitutions()
        {
            service.Answer("/institutions?search=bank", Directory);
            var model = new InstitutionModel();

            model.LoadFromDirectory("bank");

            Assert.Equal(new[] { "Bank of Tests", "First Made Bank", "Credit Union Two" }, model.Search("Bank", false).Select(i => i.Name));
            Assert.Equal(new[] { "Bank of Tests" }, model.Search("bank", true).Select(i => i.Name));
            Assert.Empty(model.Search("ba", false));
            Assert.True(model.GetInstitution(1).IsAdvancedOptionVisible());
            Assert.False(model.GetInstitution(2).IsAdvancedOptionVisible());
        }

        [Fact]
        public void AFailedDirectoryRequestAddsNothing()
        {
            var model = new InstitutionModel();

            model.LoadFromDirectory("nothing here");

            Assert.Equal(0, model.Count);
            Assert.Contains("GET /institutions?search=nothing%20here", service.Requests);
        }

        [Fact]
        public void CqatInstitutionListRecordsAreFoundByNameAndBrokenLinesAreSkipped()
        {
            string record = string.Join("\t", "4242", "", "", "Made Brokerage ", "https://mb.example", "555 0100", "", "", "BANKING, INVESTMENT&X", "BANKING", "", "WEBCONNECT", "", "");
            var model = new InstitutionModel();

            model.LoadCQATFIList(record + "\n" + "not\ta\trecord");

            var institution = model.GetFIValue("made brokerage");
            Assert.Equal(1, model.Count);
            Assert.Equal(4242, institution.Ofx.Bid);
            Assert.Equal(new[] { "BANKING", "INVESTMENT" }, institution.Ofx.DcServices);
            Assert.True(institution.IsInvestingAccount());
            Assert.Null(model.GetFIValue("Other Bank"));
        }

        [Fact]
        public void TheWizardSessionKeepsConsentAndSearchUntilCancelled()
        {
            AddAccountHelper.Instance.InstitutionModel.Load(Directory);
            AddAccountHelper.SetIntuitConsentContinueFlag(true);
            AddAccountHelper.SearchResults.Add(AddAccountHelper.Instance.InstitutionModel.GetInstitution(3));
            Utility.SetLastSearchResults(true);

            Assert.True(AddAccountHelper.IsIntuitConsentContinueClicked());
            Assert.True(AddAccountHelper.IsMultiAggInstitution(3));
            Assert.False(AddAccountHelper.IsMultiAggInstitution(1));
            Assert.False(AddAccountHelper.IsMultiAggInstitution(99));

            AddAccountHelper.ClearSessionInfo();

            Assert.False(AddAccountHelper.IsIntuitConsentContinueClicked());
            Assert.Empty(AddAccountHelper.SearchResults);
            Assert.False(Utility.GetLastSearchResults());
        }

        [Fact]
        public void TheWizardShowsTheTabsOfTheEdition()
        {
            string sku = "STARTER";
            IoC.Register("Garmevo.Interface.Auth.IAuth", Plain<IAuth>.Of((name, args) => name == "GetSkuName" ? sku : null));

            Assert.Equal(2, Utility.NumberOfAccounts());
            sku = "hab";
            Assert.Equal(4, Utility.NumberOfAccounts());
            sku = "Deluxe";
            Assert.Equal(3, Utility.NumberOfAccounts());
        }
    }
}
