/*
 * Wraps the app manager resolved from IoC and gives the migration view models document counts,
 * single-document uploads, the cloud sync start, the account list and the period list. The single
 * instance is created statically, but the manager is resolved only on the first Instance read,
 * under a lock. GetNoOfDocuments, UploadDocumentToCloud and StartDocMigrationCloudsync pass
 * straight through to the manager. GetAccountSyncInfo turns the manager's JSON into display
 * strings.
 */
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Design;
using IServiceProvider = System.IServiceProvider;
using Newtonsoft.Json;
using EvmeFen.Properties;
using EvmeFen.Migration.Resources;

namespace EvmeFen.Migration.Model
{
    /// <summary>
    /// MigrationInfo
    /// </summary>
    public class MigrationInfo
    {
        #region Private Variables

        /// <summary>
        /// instance variable
        /// </summary>
        private static readonly MigrationInfo migrationInfoInstance = new MigrationInfo();

        /// <summary>
        /// instance initialized flag
        /// </summary>
        private static bool migrationInfoInitialized = false;

        /// <summary>
        /// sync object
        /// </summary>
        private static readonly object migrationInfoSyncObject = new object();

        IQWAppManager qwAppManager;

        #endregion

        #region Public Methods

        /// <summary>
        /// Instance of MigrationInfo
        /// </summary>
        public static MigrationInfo Instance
        {
            get
            {
                // Double-checked: the unlocked test skips the lock once the flag is set, and the
                // second test inside the lock stops two racing threads from both resolving the
                // manager.
                if (!migrationInfoInitialized)
                {
                    lock (migrationInfoSyncObject)
                    {
                        if (!migrationInfoInitialized)
                        {
                            migrationInfoInstance.qwAppManager = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");                            
                            migrationInfoInitialized = true;
                        }
                    }
                }
                return migrationInfoInstance;
            }
        }

        /// <summary>
        /// lTotalSize is passed by ref for the manager to fill. DocMigrationDialogVm divides it by
        /// the measured download speed to estimate the upload time.
        /// </summary>
        public uint GetNoOfDocuments(int accountSelection,int monthIndex, ref ulong lTotalSize)
        {
            return qwAppManager.GetNoOfDocuments(accountSelection, monthIndex,ref lTotalSize);
        }

        public bool UploadDocumentToCloud()
        {
            // The progress worker calls this once per expected document and counts only the true
            // results.
            return qwAppManager.MigratDocumentToCloud();
        }

        public void StartDocMigrationCloudsync()
        {
            qwAppManager.StartDocMigrationCloudsync();
        }

        public ObservableCollection<string> GetAccountSyncInfo()
        {
            ObservableCollection<string> accountsList = new ObservableCollection<string>();
            // Any failure in fetching or parsing keeps the names added so far and falls through to
            // the final entry. This includes a JSON null, which deserializes to a null list that
            // foreach cannot walk.
            try
            {
                List<AccountDetails> account = JsonConvert.DeserializeObject<List<AccountDetails>>(qwAppManager.GetAccountSyncInfo());
                foreach (AccountDetails details in account)
                {
                    accountsList.Add(details.AccountListElement);
                }
            }
            catch (Exception)
            {

            }
            // Appended last in every case, so the list has at least one entry.
            // DocMigrationDialogVm selects this entry by default through Count - 1.
            accountsList.Add("All Synced Accounts");
            return accountsList;
        }

        public ObservableCollection<string> GetTimeIntervalsList()
        {
            // Holds four entries, Period_0 to Period_3. The selected index is passed to
            // GetNoOfDocuments as monthIndex.
            ObservableCollection<string> periodList = new ObservableCollection<string>()
                { EvmeFen.Migration.Resources.DocMigrationResource.Period_0, EvmeFen.Migration.Resources.DocMigrationResource.Period_1, EvmeFen.Migration.Resources.DocMigrationResource.Period_2, EvmeFen.Migration.Resources.DocMigrationResource.Period_3 };
            return periodList;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// PRIVATE Constructor
        /// </summary>
        private MigrationInfo()
        {
        }
        #endregion
    }
}
