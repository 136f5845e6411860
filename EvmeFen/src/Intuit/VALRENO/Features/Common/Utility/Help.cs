/*
 * Holds two integer identifiers as static readonly fields, visible only inside this assembly.
 */
using System.Windows.Controls;

namespace Intuit.VALRENO.Features.Common.Utility
{
    internal class Help
    {
        public static readonly int IDH_RPM_TASK_GenerateRentReceipt = 60398;
        public static readonly int IDH_FINANCES_TASK_DownloadedTransactionsPreferences = 44206;
    }
}
