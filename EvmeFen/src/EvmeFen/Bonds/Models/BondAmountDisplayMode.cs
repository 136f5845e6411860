/*
 * Enumerates three display scales for bond amounts: cents, dollars, thousands.
 */
namespace EvmeFen.Bonds.Models
{
   public enum BondAmountDisplayMode
    {
        Cents,
        Dollars,
        Thousands
    }
}
