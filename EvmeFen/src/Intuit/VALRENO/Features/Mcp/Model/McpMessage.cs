/*
 * Numbered from FiIdentifiers at 1 to EwcFiIdentifiers at 8, so a zero default names none.
 */
namespace Intuit.VALRENO.Features.Mcp.Model
{
     public enum McpMessage
     {
         FiIdentifiers = 1,
         AggregationTypes,
         Bills,
         HasBudget,
         AccountTypes,
         LastAggregationErrorCodes,
         DcFiIdentifiers,
         EwcFiIdentifiers,
     }
}
