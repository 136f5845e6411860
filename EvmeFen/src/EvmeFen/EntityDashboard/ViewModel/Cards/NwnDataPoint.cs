/*
 * Pairs one year with one net worth value.
 */
namespace EvmeFen.EntityDashboard.ViewModel.Cards
{
    public class NwnDataPoint
    {
        public int Year { get; set; }
        public double NetWorth { get; set; }
    }
}
