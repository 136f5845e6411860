/*
 * Four values numbered 0 to 3; eBankingGlobal is the default.
 */
namespace EvmeFen.UserMessage
{
    public enum C2RType
    {
        eBankingGlobal,
        eBankingIndivisual,
        eInvestingGlobal,
        eInvestingIndivisual
    }
}
