/*
 * Holds one income date-range mode and its display name; IsGroup and IsSeparator are always false.
 */
namespace EvmeFen.Bonds.Models
{
    public class BondIncomeDateRangeOption
    {
        public BondIncomeDateRangeMode Mode { get; set; }
        public string Name { get; set; }
        public bool IsGroup { get { return false; } }
        public bool IsSeparator { get { return false; } }
    }
}
