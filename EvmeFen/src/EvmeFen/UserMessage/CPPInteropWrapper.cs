

/*
 * Defines a four-member global or individual banking and investing type, and a No/Yes enum valued
 * zero and one.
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
    public enum YesNo
    {
        No = 0,
        Yes = 1
    }
}
