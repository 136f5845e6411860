/*
 * Wraps the app manager with the calls the migration dialog needs: counting documents for an
 * account and period, uploading, starting cloud sync, and building the account and period lists.
 * The account list is parsed from a JSON string the manager returns, and the period list comes
 * from localized resources. The manager is resolved on the first access to Instance, so every
 * method must be reached through Instance.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.Migration.Resources;
using Garmevo.Interface;

namespace EvmeFen.Migration.Model
{
    public class AccountDetails
    {
        /// <summary>
        /// Maps the JSON field AccountName onto this property during deserialization.
        /// </summary>
        [JsonProperty("AccountName")]
        public string AccountListElement
        {
            get;
            set;
        }
    }
    public class MigrationInfo
    {
        #region Singleton

        public static MigrationInfo Instance
        {
            get
            {
                // Double-checked lock: the outer test skips locking after the first call, and the
                // inner one stops two threads from both resolving the manager.
                if (migrationInfoInitialized == false)
                {
                    lock (migrationInfoSyncObject)
                    {
                        if (migrationInfoInitialized == false)
                        {
                            migrationInfoInstance.qwAppManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                            migrationInfoInitialized = true;
                        }
                    }
                }
                return migrationInfoInstance;
            }
        }

        private static readonly MigrationInfo migrationInfoInstance = new MigrationInfo();
        private static bool migrationInfoInitialized = false;
        private static readonly object migrationInfoSyncObject = new object();
        private IQWAppManager qwAppManager;
        #endregion

        private MigrationInfo()
        {
        }

        #region IMigrationInfoMethods
        public uint GetNoOfDocuments(int accountSelection, int monthIndex, ref ulong lTotalSize)
        {
            return qwAppManager.GetNoOfDocuments(accountSelection, monthIndex, ref lTotalSize);
        }

        public bool UploadDocumentToCloud()
        {
            return qwAppManager.MigratDocumentToCloud();
        }

        public void StartDocMigrationCloudsync()
        {
            qwAppManager.StartDocMigrationCloudsync();
        }

        public ObservableCollection<string> GetAccountSyncInfo()
        {
            ObservableCollection<string> lstAccountNames = new ObservableCollection<string>();
            try
            {
                // Expects a JSON array of objects with an AccountName field. A null result makes
                // the foreach throw. On any exception the list keeps whatever names were added
                // before the failure.
                List<AccountDetails> accGuid = JsonConvert.DeserializeObject<List<AccountDetails>>(qwAppManager.GetAccountSyncInfo());
                foreach (AccountDetails account in accGuid)
                {
                    lstAccountNames.Add(account.AccountListElement);
                }
            }
            catch(System.Exception)
            {

            }
            // Appended in every case, so the list is never empty and this entry's index is always
            // Count - 1, which the dialog uses as its default selection.
            lstAccountNames.Add("All Synced Accounts");
            return lstAccountNames;
        }

        public ObservableCollection<string> GetTimeIntervalsList()
        {
            // Four fixed entries; their order sets the index of each period.
            return new ObservableCollection<string> { DocMigrationResource.Period_0, DocMigrationResource.Period_1, DocMigrationResource.Period_2, DocMigrationResource.Period_3 };
        }
        #endregion
    }
}
