/*
 * Pairs each LaunchPad topic with a tutorial page address and a display title. The pairing rests
 * only on the naming pattern X and XTitle, so adding a topic means adding both constants.
 */
namespace Intuit.VALRENO.Features.LaunchPad.Model
{
    /// <summary>
    /// Being const, these values are inlined into any calling assembly at compile time, so a
    /// changed value needs those callers rebuilt.
    /// </summary>
    public class LaunchPadUrl
    {
        public const string Account = "https://tutorials.example/LaunchPad_Accounts/story.html";
        public const string AccountTitle = "Add Accounts";

        public const string Bills = "https://tutorials.example/LaunchPad_Bills/story.html";
        public const string BillsTitle = "Add Bills";

        public const string Budget = "https://tutorials.example/LaunchPad_Budget/story.html";
        public const string BudgetTitle = "Budgets";

        public const string Categories = "https://tutorials.example/LaunchPad_Categories/story.html";
        public const string CategoriesTitle = "Categories";

        public const string Investment = "https://tutorials.example/LaunchPad_Investments/story.html";
        public const string InvestmentTitle = "Add Investment Accounts";

        public const string Tax = "https://tutorials.example/LaunchPad_Taxes/story.html";
        public const string TaxTitle = "Tax";
    }
}
