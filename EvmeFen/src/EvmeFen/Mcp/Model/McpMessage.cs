/*
 * Numbers eight message kinds explicitly from 1 to 8, so a value of zero matches no member.
 */
namespace EvmeFen.Mcp.Model
{
    public enum McpMessage
    {
        FiIdentifiers = 1,
        AggregationTypes = 2,
        Bills = 3,
        HasBudget = 4,
        AccountTypes = 5,
        LastAggregationErrorCodes = 6,
        DcFiIdentifiers = 7,
        EwcFiIdentifiers = 8
    }
}
