/*
 * Lists date-range filters for dashboard tiles; values are implicit, so Last7Days is 0 and
 * Last12Months is 12, and inserting a member renumbers every member after it.
 */
namespace EvmeFen.Dashboard.Models
{
    public enum TileFilterEnum
    {
        Last7Days,

        ThisMonth,

        LastMonth,

        Last30Days,

        ThisQuarter,

        Last90days,

        LastQuarter,

        Last6Months,

        ThisYear,

        LastYear,

        Last14Days,

        Last5Years,

        Last12Months
    }
}
