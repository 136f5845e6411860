using System;

namespace EvmeFen.Bonds.Models
{
    /// <summary>
    /// One holding as the maturity chart sees it. MaturityDate may be null, and HasMaturity is
    /// stored separately rather than derived from it.
    /// </summary>
    public class BondMaturityPosition
    {
        public int SecRef { get; set; }
        public int AccountHandle { get; set; }
        public string AccountName { get; set; }
        public string SecurityName { get; set; }
        public double SharesDbl { get; set; }
        public double Price { get; set; }
        public double ValueDbl { get; set; }
        public string BondType { get; set; }
        public string DurationBucket { get; set; }
        public bool HasMaturity { get; set; }
        public DateTime? MaturityDate { get; set; }
        /// <summary>
        /// Per-row exchange rate from the security's native currency to the reporting currency.
        /// </summary>
        public double HomeRate { get; set; } = 1.0;

        /// <summary>
        /// Dollar amount at par: shares × 100 × current exchange rate.
        /// </summary>
        public double FaceValueDbl
        {
            // Uses the same formula as BondRow.FaceValueDbl, so both views agree. For example, 20
            // shares at a rate of 0.8 gives 20 × 100 × 0.8 = 1600.
            get { return SharesDbl * 100.0 * HomeRate; }
        }
    }
}
