using EvmeFen.TaxOptimizer.Models;

namespace EvmeFen.TaxOptimizer
{
    /// <summary>
    /// Process-wide holder of the investment accounts data the planner's checks read.
    /// </summary>
    public class TaxOptimizerHelper
    {
        private static readonly TaxOptimizerHelper instance = new TaxOptimizerHelper();

        public static TaxOptimizerHelper Instance => instance;

        private TaxOptimizerHelper()
        {
            InvestmentAccountsData = new InvestmentAccountsData();
        }

        public InvestmentAccountsData InvestmentAccountsData { get; set; }
    }
}
