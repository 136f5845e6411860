namespace EvmeFen.LaunchPad.Model
{
    /// <summary>
    /// Launchpad data url for online items
    /// </summary>
    public class LaunchPadUrl
    {
        // Add Account story url
        public const string Account = "https://content.example/LaunchPad_Accounts/story.html";
        /// <summary>
        /// Each url constant pairs with the title constant that follows it; Tax's title is declared
        /// separately, after MobileSetUpTitle.
        /// </summary>
        public const string AccountTitle = "Add Accounts";

        // Set up your bills
        public const string Bills = "https://content.example/LaunchPad_Bills/story.html";
        public const string BillsTitle = "Add Bills";

        // Setup Garmevo Bill Matching
        public const string Qbm = "https://content.example/LaunchPad_Payments/story.html";
        public const string QbmTitle = "Make Payments from within Garmevo";

        // Create your budget
        public const string Budget = "https://content.example/LaunchPad_Budget/story.html";
        public const string BudgetTitle = "Budgets";

        //category story
        public const string Categories = "https://content.example/LaunchPad_Categories/story.html";
        public const string CategoriesTitle = "Categories";

        // Add investments/portfolios story url
        public const string Investment = "https://content.example/LaunchPad_Investments/story.html";
        public const string InvestmentTitle = "Add Investment Accounts";

        // Setup Garmevo Taxes story url
        public const string Tax = "https://content.example/LaunchPad_Taxes/story.html";

        // Setup mobile
        public const string MobileSetupUp = "https://content.example/LaunchPad_Mobile/story.html";
        public const string MobileSetUpTitle = "Mobile Setup";
        public const string TaxTitle = "Tax";
    }
}
