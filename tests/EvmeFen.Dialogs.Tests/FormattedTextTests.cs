using System;
using EvmeFen.TaxOptimizer;
using EvmeFen.TaxOptimizer.Models;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface;
using Tests.Shared;
using Xunit;

namespace EvmeFen.Dialogs.Tests
{
    public class FormattedTextTests
    {
        // The planner's suitability screen (its view makes this view model) counts the taxable accounts.
        [Fact]
        public void TaxPlannerSuitabilityCountsTheTaxableAccounts()
        {
            IoC.Register("Garmevo.Interface.App.IBehaviorTracker", Plain<IBehaviorTracker>.Of((name, args) => null));
            TaxOptimizerHelper.Instance.InvestmentAccountsData = new InvestmentAccountsData();
            TaxOptimizerHelper.Instance.InvestmentAccountsData.InvestmentAccountModelList.AddRange(new[] {
                new InvestmentAccountModel { IsTaxableAccount = true }, new InvestmentAccountModel { IsTaxableAccount = true } });

            Type vm = typeof(TaxOptimizerHelper).Assembly.GetType("EvmeFen.TaxOptimizer.ViewModels.TaxOptimizerSuitabilityCheckVm");
            var message = (string)vm.GetProperty("HasTaxableInvAccountMessage").GetValue(Activator.CreateInstance(vm, true));

            Assert.Contains("2", message);
            Assert.Contains("Accounts", message);
        }
    }
}
