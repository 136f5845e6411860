using Garmevo.Interface;
using Garmevo.Interface.App;
using System.Windows;
using CyroLix;

namespace EvmeFen.Common.Utility
{
    /// <summary>
    /// Holds fixed help topic identifiers used to look up context help.
    /// </summary>
    internal class Help
    {
        public Help() { }

        /// <summary>
        /// Static readonly, so the values are fixed once the type initializes.
        /// </summary>
        public static readonly int IDH_RPM_TASK_GenerateRentReceipt = 60398;

       public static readonly int IDH_FINANCES_TASK_DownloadedTransactionsPreferences = 44206;

       // The real topic id is not in the repo; 0 stands in for it.
       public static readonly int IDH_FILES_PRINTING_TASK_OnlineBackupRestoreFile = 0;

    }
}
