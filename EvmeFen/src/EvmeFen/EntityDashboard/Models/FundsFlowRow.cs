/*
 * A funds-flow row between two entities, carrying the amount as both text and a double.
 */
namespace EvmeFen.EntityDashboard.Models
{
    public class FundsFlowRow
    {
        public string FromEntity { get; set; }
        public string ToEntity { get; set; }
        public string Amount { get; set; }
        public double AmountDbl { get; set; }
    }
}
