using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows;
using Newtonsoft.Json;
using EvmeFen.RentReceipt.Model;
using EvmeFen.RentReceipt.Views.Base;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;

namespace EvmeFen.RentReceipt
{
    /// <summary>
    /// This is the class RentReceicptHelper for Rent Receipt.
    /// </summary>
    public class RentReceiptHelper
    {
        #region Public Methods
        /// <summary>
        /// This method is used to show the rent receipt dialog for the given tenants.
        /// </summary>
        /// <param name="tenantJson">Json of the tenant list</param>
        /// <returns>Json of the selected tenant, or an empty string</returns>
        public string RentReceipt(string tenantJson)
        {
            // Replaces the tenant list the windows read from this singleton; a JSON "null" leaves
            // Tenants null.
            Tenants = JsonConvert.DeserializeObject<List<TenantInfo>>(tenantJson);
            Window windowToShow = null;
            windowToShow = new RentReceiptBaseWindow(WindowType.RENT_RECEIPT);
            if (windowToShow != null)
            {
                // Any result other than true, including an error caught in ShowDialog, clears the
                // selection so nothing is returned.
                if (!RentReceiptHelper.ShowDialog(windowToShow))
                {
                    SelectedTenant = null;
                }
            }

            if (SelectedTenant != null)
            {
                // Only a true dialog result keeps SelectedTenant, which the receipt window is
                // expected to set.
                return JsonConvert.SerializeObject(SelectedTenant);
            }
            else
            {
                // An empty string, not null, means no tenant was chosen.
                return "";
            }            
        }

        /// <summary>
        /// Gets and sets the tenant info used by the UI.
        /// </summary>
        public List<TenantInfo> Tenants {get; private set;}

        /// <summary>
        /// This method is used for rent designer.
        /// </summary>
        public string RentReceiptDesigner(string tenantJson)
        {
            // The designer window edits this shared list in place, and whatever it holds at close
            // is serialized back.
            RentDesignerData = JsonConvert.DeserializeObject<List<DesignerData>>(tenantJson);
            if (RentDesignerData == null)
            {
                // Null JSON is replaced with an empty list so the designer always has a list to
                // work with.
                RentDesignerData = new List<DesignerData>();
            }

            Window windowToShow = new RentReceiptBaseWindow(WindowType.RENT_DESIGNER);
            if (windowToShow != null)
            {
                // The dialog result is ignored; changes are returned whether or not the user
                // confirmed.
                RentReceiptHelper.ShowDialog(windowToShow);
            }

            if (RentDesignerData != null)
            {
                return JsonConvert.SerializeObject(RentDesignerData);
            }
            return string.Empty;
        }

        /// <summary>
        /// This method is used to show rent receipt to Ui Viewer for view receipt or print review.
        /// </summary>
        /// <returns>Json of the deleted receipt ids</returns>
        public string ShowRentReceipt(string tenantJson)
        {
            TenantList = JsonConvert.DeserializeObject<ObservableCollection<TenantInfo>>(tenantJson);
            // Only ids deleted during this call are returned.
            DeletedItemList.Clear();
            Window windowToShow = new RentReceiptBaseWindow(WindowType.VIEW_RECEIPT);
            if (windowToShow != null)
            {
                RentReceiptHelper.ShowDialog(windowToShow);
            }

            // With no deletions the caller gets "" rather than an empty JSON array.
            string deleteItemList = "";
            // Delete Receipts
            if (DeletedItemList.Count > 0 )
            {
               deleteItemList = JsonConvert.SerializeObject(DeletedItemList);
            }
            return deleteItemList;
        }

        /// <summary>
        /// This method is used to set signature.
        /// </summary>
        /// <param name="signJson"></param>
        public void SetSignature(string signJson)
        {
            SignatureData = JsonConvert.DeserializeObject<Signature>(signJson);
        }

        /// <summary>
        /// This method is used for a specific tenant details selected for View Receipt only.
        /// </summary>
        /// <param name="tenantInfo">TenantInfo</param>
        public void ViewTentantDetail(TenantInfo tenantInfo)
        {
            // Tenants is reused as a one-item list for the view window; the previous list is
            // discarded.
            Tenants.Clear();
            ViewTenantMode = true;
            Tenants.Add(tenantInfo);
            Window windowToShow = null;
            windowToShow = new RentReceiptBaseWindow(WindowType.RENT_RECEIPT);
            if (windowToShow != null)
            {
                RentReceiptHelper.ShowDialog(windowToShow);
                // The flag is cleared after the blocking dialog returns; if the dialog throws
                // before that, it can stay set.
                ViewTenantMode = false;
            }
        }

        /// <summary>
        /// This method is used for preview print rent report for each tenant.
        /// </summary>
        /// <param name="tenantInfo">TenantInfo</param>
        public void PrintPreview(TenantInfo tenantInfo)
        {
            // The preview window reads the tenant from the singleton, so it must be set before the
            // window opens.
            SelectedTenant = tenantInfo;  
            Window windowToShow = null;
            windowToShow = new RentReceiptBaseWindow(WindowType.PREVIEW_RECEIPT);
            if (windowToShow != null)
            {
                RentReceiptHelper.ShowDialog(windowToShow);
            }
        }
        #endregion
        
        /// <summary>
        /// This method is all Windows setting center and show it.
        /// </summary>
        /// <param name="windowToShow">Current windows</param>
        /// <returns></returns>
        public static bool ShowDialog(Window windowToShow)
        {
            bool bRetVal = false;
            try
            {
                IQWAppManager qwAppManager = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Garmevo.Interface.App.ICQWAppManager");
                // The handle is created and taken before ShowDialog, when the window has not yet been shown.
                qwAppManager.SetManagedChildWindow(new System.Windows.Interop.WindowInteropHelper(windowToShow).EnsureHandle());
                // DimWindow(false) while the dialog is open, true afterwards, with the child
                // handle cleared, in that order.
                qwAppManager.DimWindow(false);

                bool? dialogResult = windowToShow.ShowDialog();
                // A null or false result both count as not confirmed.
                if (dialogResult.HasValue && dialogResult.Value)
                {
                    bRetVal = true;
                }
                // If ShowDialog throws, these restore calls are skipped; the exception is only
                // logged.
                qwAppManager.DimWindow(true);
                qwAppManager.SetManagedChildWindow(IntPtr.Zero);
            }
            catch (Exception ex)
            {
                IErrorReport mErrorReport = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Garmevo.Interface.ErrorReport.IErrorReport");
                // Errors are swallowed and logged, so callers see only a false return.
                mErrorReport.LogData("RentReceiptHelper::ShowDialog - " + ex.Message, logType.NONAME);
            }
            
            return bRetVal;
        }

        #region Propeties
        /// <summary>
        /// Gets or sets the owner e-mail address.
        /// </summary>
        public string OwnerEmailAdress { get; set; }
        #endregion

        #region Private Variables
        /// <summary>
        /// Tenant List for observable collection
        /// </summary>
        public ObservableCollection<TenantInfo> TenantList;

        /// <summary>
        /// rentHelperInstance: singleton object
        /// </summary>
        private static readonly RentReceiptHelper rentHelperInstance = new RentReceiptHelper();

        /// <summary>
        /// TenantInfo details from Json string
        /// </summary>
        public TenantInfo SelectedTenant { get; set; }

         /// <summary>
         /// RentDesignerData to be shared with UI
         /// </summary>
        public List<DesignerData> RentDesignerData;
        /// <summary>
        /// Signature from Json string
        /// </summary>
        public Signature SignatureData { get; set; }

        /// <summary>
        /// DeletedItemList for observable collection
        /// </summary>
	    public List<long> DeletedItemList;

        /// <summary>
        /// Whether it's in the tenant view mode or not.
        /// </summary>
        public bool ViewTenantMode { get; set; }

        #endregion

        #region Construction, Destruction and Initialization

        /// <summary>
        /// Initializes a new instance of the <see cref="RentReceiptHelper"/> class.
        /// </summary>
        private RentReceiptHelper()
        {
            // Every collection starts non-null so the views can bind before any JSON has been
            // loaded.
            Tenants = new List<TenantInfo>();
            SelectedTenant = new TenantInfo();
            TenantList = new ObservableCollection<TenantInfo>();
            RentDesignerData = new List<DesignerData>();
            DeletedItemList = new List<long>();
            SignatureData = new Signature();
        }
        #endregion

        #region Class Properties
        /// <summary>
        /// Gets the instance.
        /// </summary>
        public static RentReceiptHelper Instance
        {
            get
            {
                return rentHelperInstance;
            }
        }

        #endregion
    }  
}
