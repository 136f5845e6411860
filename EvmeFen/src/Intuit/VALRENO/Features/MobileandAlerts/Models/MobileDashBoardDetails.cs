using System.Windows;

namespace EvmeFen.MobileandAlerts.Models
{
    /// <summary>
    /// Presentation data for handling mobile dashboard data
    /// </summary>
    internal class MobileDashBoardDetails
    {
        /// <summary>
        /// Property to transform Raw data to MobileDashboard specific Datas
        /// </summary>
        public bool IsDataFileEmpty
        {
            get;
            set;
        }

        /// <summary>
        /// Display Mobile Tour window metrics
        /// </summary>
        public static bool DisplayMobileTour { get; set; }

        /// <summary>
        /// Cloud Acct state
        /// </summary>
        public static bool IsAcctSynced { get; set; }

        /// <summary>
        /// Total number of sync accounts
        /// </summary>
        public static int TotalSyncableAccounts { get; set; }
        /// <summary>
        /// Total number of actually synced accounts
        /// </summary>
        public static int ActualSyncedAccounts { get; set; }

        /// <summary>
        /// Dashboard locaiton property
        /// </summary>
        public static Point LocateDashBoard { get; set; }

        /// <summary>
        /// Dashboard width property
        /// </summary>
        public static double DashBoardWidth { get; set; }

        /// <summary>
        /// Dashboard Height property
        /// </summary>
        public static double DashBoardHeight { get; set; }

        /// <summary>
        /// Cloud Acct name
        /// </summary>
        public static string CloudAcctName { get; set; }

        /// <summary>
        /// Cloud Acct Id
        /// </summary>
        public static string CloudAccountId { get; set; }

        /// <summary>
        /// Cloud LastAcct Synced
        /// </summary>
        public static string LastSyncTime { get; set; }

    }

    /// <summary>
    /// Handle Syncing account properties 
    /// Which is used for DashBoard cloudpopup viewmodel
    /// </summary>
    public class SyncAccountInfo
    {
        /// <summary>
        /// Contructor
        /// </summary>
        public SyncAccountInfo()
        {
            // Defaults to empty rather than null so that name lists built from these entries hold
            // no nulls.
            AccountName = string.Empty;
        }

        /// <summary>
        /// Account Name 
        /// </summary>
        public string AccountName
        {
            get;
            set;
        }
    }
}
