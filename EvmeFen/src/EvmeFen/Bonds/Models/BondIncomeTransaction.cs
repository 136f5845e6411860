/*
 * Holds one bond income entry: its date and amount.
 */
using System;

namespace EvmeFen.Bonds.Models
{
    public struct BondIncomeTransaction
    {
        public DateTime Date;
        public double Amount;
    }
}
