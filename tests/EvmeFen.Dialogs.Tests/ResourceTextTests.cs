using EvmeFen.Common.Resources;
using EvmeFen.PasswordResetHandler.Resource;
using Xunit;
using R = EvmeFen.AddAccount.Resources.AddAccountResource;

namespace EvmeFen.Dialogs.Tests
{
    /// <summary>
    /// Mono can't load AddAccount, SecurityQuestionsPageVM or DatasetsDeleteVm (WPF types): their
    /// expressions on the texts run here as written.
    /// </summary>
    public class ResourceTextTests
    {
        // AddAccount.SetAccountTypeClickType: the first caption found.
        private static int ClickedType(string text) =>
            text.Contains(R.ConnectedAccounts) || text.Contains(R.ConnectedLoanAccounts) ? 0
            : text.Contains(R.OfflineAccounts) || text.Contains(R.OfflineLoanAccounts) ? 1
            : text.Contains(R.OtherAssetsAndLiabilities) ? 2 : text.Contains(R.BusinessAccounts) ? 3 : -1;

        // AddAccount.OnMouseEnter and GetAccountTypeOnMouseLeave: the first "Click" caption found.
        private static int HoveredType(string text) => new[] { 0, 0, 1, 1, 2, 3, -1 }[System.Array.FindIndex(new[] { R.ConnectedAccountsClick,
            R.ConnectedLoanAccountsClick, R.OfflineAccountsClick, R.OfflineLoanAccountsClick, R.OtherAssetsAndLiabilitiesClick, R.BusinessAccountsClick, text }, text.Contains)];

        [Fact]
        public void EachAddAccountTabPicksItsOwnAccountTypeWhetherPlainOrSelected()
        {
            string[][] tabs =
            {
                new[] { R.ConnectedAccounts, R.ConnectedAccountsClick, R.ConnectedLoanAccounts, R.ConnectedLoanAccountsClick },
                new[] { R.OfflineAccounts, R.OfflineAccountsClick, R.OfflineStarterAccounts, R.OfflineStarterAccountsClick, R.OfflineLoanAccounts, R.OfflineLoanAccountsClick },
                new[] { R.OtherAssetsAndLiabilities, R.OtherAssetsAndLiabilitiesClick }, new[] { R.BusinessAccounts, R.BusinessAccountsClick },
            };
            for (int type = 0; type < tabs.Length; type++)
            {
                foreach (string caption in tabs[type])
                {
                    Assert.Equal(type, ClickedType(caption));
                    Assert.Equal(type, HoveredType(caption));
                }
            }
        }

        [Fact]
        public void SecurityQuestionAndDeleteHeaderAreFormattedFromTheirTexts()
        {
            Assert.Equal("What did you do after you passed the graduation  exam?", string.Format(PasswordResetResource.securityquestion1, 2));
            Assert.Equal("Delete \"Home\"", string.Format(FeaturesCommon.DatasetDeleteHeader, "Home"));
        }
    }
}
