/*
 * Lists the amount comparisons a condition can use, numbered 0 to 3 in declared order.
 */
using System.Windows;

namespace EvmeFen.MemPayeeList.Data
{
    public enum MemConditionTypes
    {
        MEM_TX_EQUAL = 0,
        MEM_TX_BETWEEN,
        MEM_TX_GREATERTHAN,
        MEM_TX_LESSTHAN
    }
}
