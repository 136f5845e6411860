using System.Collections.Generic;
namespace EvmeFen.EntityDashboard.ViewModel.Cards
{
    /// <summary>
    /// One year of the host's net worth breakdown (the BD* lines of the NWN data): balances by
    /// entity, asset class and security, plus the year's category, investment and adjustment
    /// contributions. Dictionaries start empty so lines can be summed into them.
    /// </summary>
    public class NwnBreakdownYearData
    {
        public Dictionary<string, double> EntityVals { get; } = new Dictionary<string, double>();
        public Dictionary<int, NwnAclsEntry> AclsVals { get; } = new Dictionary<int, NwnAclsEntry>();
        public Dictionary<string, double> SecVals { get; } = new Dictionary<string, double>();
        public double CashVal { get; set; }
        public double OtherVal { get; set; }
        public Dictionary<string, double> CatInc { get; } = new Dictionary<string, double>();
        public Dictionary<string, double> CatExp { get; } = new Dictionary<string, double>();
        public Dictionary<string, double> InvDelta { get; } = new Dictionary<string, double>();
        public double BalAdjVal { get; set; }
        public double ExtTransVal { get; set; }
        public double AddedVal { get; set; }
        public double RemovedVal { get; set; }
    }
}
