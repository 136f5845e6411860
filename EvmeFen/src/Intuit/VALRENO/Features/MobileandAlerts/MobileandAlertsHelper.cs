using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;
using EvmeFen.MobileandAlerts.Models;
using EvmeFen.MobileandAlerts.Views;
using Newtonsoft.Json;

using Intuit.Dalvevik.Quicken.Interface;
using Garmevo.Capabilities.Helper;

namespace EvmeFen.MobileandAlerts
{
    /// <summary>
    /// This has basic functionality for using mobile and alerts page in Quicken.
    /// Gets the data contract objects from equivalent CPP code,
    /// has methods to call CPP equivalent code with necessary change at CS level also
    /// </summary>
    public class MobileandAlertsHelper
    {
        //Static Instance
        private static readonly MobileandAlertsHelper mobileandAlertsHelper = new MobileandAlertsHelper();

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        private MobileandAlertsHelper()
        {
            // Creating an obj to initialize with default vaule
            DashBoardDetails = new MobileDashBoardDetails();

            // Creating an Account details list obj
            SyncAccountsInfo = new List<SyncAccountInfo>();

            // The tour flag starts true, so the tour can show at most once per process.
            MobileDashBoardDetails.DisplayMobileTour = true;
        }
        #endregion

        #region Internal properties
        /// <summary>
        /// Instance for mobile and alerts helper class
        /// </summary>
        public static MobileandAlertsHelper Instance
        {
            get { return mobileandAlertsHelper; }
        }

        /// <summary>
        /// Properties of mobile and alerts dashboard model
        /// </summary>
        internal MobileDashBoardDetails DashBoardDetails { get; set; }

        /// <summary>
        /// Properties of acccount sync status model
        /// </summary>
        public List<SyncAccountInfo> SyncAccountsInfo { get; private set; } 
        #endregion

        #region Public methods

        /// <summary>
        /// Gets the cloud account ID and name using the app manager
        /// </summary>
        public void Initialize()
        {
            string cloudAcctName = "";
            string cloudGUID = "";
            string accountId = "";

            var appManager = IoC.Resolve<Intuit.Dalvevik.Quicken.Capabilities.App.IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
            appManager.GetCloudSyncInfo(ref accountId, ref cloudAcctName, ref cloudGUID);

            MobileDashBoardDetails.CloudAcctName = cloudAcctName;
            MobileDashBoardDetails.CloudAccountId = accountId;
        }

        /// <summary>
        /// methoid to show the quicken mobile page to user
        /// </summary>
        /// <param name="isAcctSynced"></param>
        public void ShowQuickenMobileTourWindow(bool isAcctSynced)
        {
            // The tour shows only while the DisplayMobileTour flag is set and the account is not
            // synced.
            if (MobileDashBoardDetails.DisplayMobileTour == true && !isAcctSynced)
            {
                var objTourWindow = new MobileTourWindow();

                ModalDialogHelper.SetParent(objTourWindow);

                var appManager = IoC.Resolve<Intuit.Dalvevik.Quicken.Capabilities.App.IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");

                // A null app manager still lets the tour show, just without dimming or a managed
                // child window.
                if (appManager != null)
                {
                    appManager.SetManagedChildWindow(new WindowInteropHelper(objTourWindow).EnsureHandle());
                    appManager.DimWindow(false);
                }

                objTourWindow.ShowDialog();
                
                //Once the Tour Window is shown it is not displayed again
                MobileDashBoardDetails.DisplayMobileTour = false;

                // Restores the main window in the opposite order to the setup before ShowDialog.
                if (appManager != null)
                {
                    appManager.DimWindow(true);
                    appManager.SetManagedChildWindow(IntPtr.Zero);
                }
            }
        }

        /// <summary>
        /// populate details for mobile and alerts dash board 
        /// which is based on value sent from CPP data file empty and accunt synced or not
        /// </summary>
        /// <param name="dataFileEmpty"></param>
        /// <param name="IsAcctSynced"></param>
        /// <param name="nSyncableAccts"></param>
        public void SetMobilePageLaunchInfo(bool dataFileEmpty, bool IsAcctSynced, int nSyncableAccts)
        {
            // Written to the instance's DashBoardDetails, while the other two values are written
            // to MobileDashBoardDetails statics.
            DashBoardDetails.IsDataFileEmpty = dataFileEmpty;
            MobileDashBoardDetails.IsAcctSynced = IsAcctSynced;
            MobileDashBoardDetails.TotalSyncableAccounts = nSyncableAccts;
        }

        /// <summary>
        /// Populate details for mobile and alerts dash board 
        /// which is based on value sent from CPP no. of account synced and total syncable account
        /// </summary>
        /// <param name="nSyncableAccts"></param>
        /// <param name="nSyncedAccts"></param>
        public void SetMobileSyncedAccountInfo(int nSyncableAccts, int nSyncedAccts, string lastSyncTime)
        {
            MobileDashBoardDetails.TotalSyncableAccounts = nSyncableAccts;
            MobileDashBoardDetails.ActualSyncedAccounts = nSyncedAccts;
            MobileDashBoardDetails.LastSyncTime = lastSyncTime;
        }

        /// <summary>
        /// This converts the sync account info json into object and sets Datacontract object
        /// </summary>
        /// <param name="acctsInfoJsonData"></param>
        public void PopulateSyncAccountInfo(string acctsInfoJsonData)
        {
            // Replaces the whole list; the JSON text "null" leaves SyncAccountsInfo null.
            SyncAccountsInfo = JsonConvert.DeserializeObject<List<SyncAccountInfo>>(acctsInfoJsonData);
        }

        #endregion
        /// <summary>
        /// Sets the cloud account name
        /// </summary>
        /// <param name="cloudAccountName"></param>
        public void SetCloudAccountName(string cloudAccountName)
        {
            MobileDashBoardDetails.CloudAcctName = cloudAccountName;
        }
    }
}
