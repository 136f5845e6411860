/*
 * Holds one bond holding in one account for income calculations: its share basis, coupon terms,
 * maturity, holding status, exchange rate and the transactions gathered for it.
 */
using System;
using System.Collections.Generic;

namespace EvmeFen.Bonds.Models
{
    public class BondIncomePosition
    {
        public int SecRef { get; set; }
        public int AccountHandle { get; set; }
        public string AccountName { get; set; }
        public string SecurityName { get; set; }
        public double SharesBasis { get; set; }
        public bool HasCoupon { get; set; }
        public double CouponRate { get; set; }
        public int PaymentsPerYear { get; set; }
        public bool HasMaturity { get; set; }
        public DateTime? MaturityDate { get; set; }
        public bool IsCurrentlyHeld { get; set; }
        /// <summary>
        /// Defaults to 1.0, so amounts pass through unconverted when no rate is set.
        /// </summary>
        public double HomeRate { get; set; } = 1.0;
        /// <summary>
        /// Get-only and created empty, so the list is never null; callers add to it rather than
        /// replace it.
        /// </summary>
        public List<BondIncomeTransaction> Transactions { get; } = new List<BondIncomeTransaction>();
    }
}
