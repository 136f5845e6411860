/*
 * Holds the rent-receipt state shared between the host and the receipt windows in one eager
 * singleton. Each entry point follows the same pattern: it loads JSON or a passed object into the
 * instance's fields, opens a RentReceiptBaseWindow of a given WindowType modally through
 * ShowDialog, and then reads the same fields back, returning them as JSON or an empty string.
 * Because the fields are the only channel between caller and window, they must be set before
 * ShowDialog and read only after it returns. ShowDialog registers the window handle with the app
 * manager and calls DimWindow around the modal call. It logs any exception instead of rethrowing.
 */
using Newtonsoft.Json;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.RentReceipt.Model;
using EvmeFen.RentReceipt.Views.Base;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Interop;

namespace EvmeFen.RentReceipt
{
    public class RentReceiptHelper
    {
        /// <summary>
        /// Created once by the static initializer; the private constructor keeps this the only
        /// instance.
        /// </summary>
        private static readonly RentReceiptHelper rentHelperInstance = new RentReceiptHelper();
        public string OwnerEmailAdress { get; set; }
        public ObservableCollection<TenantInfo> TenantList;
        public List<DesignerData> RentDesignerData;
        public List<long> DeletedItemList;

        /// <summary>
        /// Gives every collection and object a value, so nothing is null before the first call;
        /// SelectedTenant starts as an empty TenantInfo, not null.
        /// </summary>
        RentReceiptHelper()
        {
            this.Tenants = new List<TenantInfo>();
            this.SelectedTenant = new TenantInfo();
            this.TenantList = new ObservableCollection<TenantInfo>();
            this.RentDesignerData = new List<DesignerData>();
            this.DeletedItemList = new List<long>();
            this.SignatureData = new Signature();
        }

        public static RentReceiptHelper Instance {
            get {
                return rentHelperInstance;
            }
        }

        /// <summary>
        /// Returns the tenant left in SelectedTenant as JSON, or an empty string when the dialog
        /// did not end with a true result.
        /// </summary>
        public string RentReceipt(string tenantJson)
        {
            this.Tenants = JsonConvert.DeserializeObject<List<TenantInfo>>(tenantJson);
            Window windowToShow = null;
            windowToShow = new RentReceiptBaseWindow(WindowType.RENT_RECEIPT);
            if (null != windowToShow)
            {
                // ShowDialog returns false for a cancelled or null result and also after a logged
                // exception, so all of these clear the selection.
                if (!RentReceiptHelper.ShowDialog(windowToShow))
                {
                    this.SelectedTenant = null;
                }
            }

            return this.SelectedTenant != null ? JsonConvert.SerializeObject(this.SelectedTenant) : "";
        }

        /// <summary>
        /// Input that deserializes to null, such as the JSON literal null, becomes an empty list.
        /// The list is serialized after the dialog whatever its result.
        /// </summary>
        public string RentReceiptDesigner(string tenantJson)
        {
            this.RentDesignerData = JsonConvert.DeserializeObject<List<DesignerData>>(tenantJson);

            if (this.RentDesignerData == null)
            {
                this.RentDesignerData = new List<DesignerData>();
            }

            Window windowToShow = new RentReceiptBaseWindow(WindowType.RENT_DESIGNER);

            if (null != windowToShow)
            {
                RentReceiptHelper.ShowDialog(windowToShow);
            }

            return this.RentDesignerData != null ? JsonConvert.SerializeObject(this.RentDesignerData) : string.Empty;
        }

        public string ShowRentReceipt(string tenantJson)
        {
            // TenantList is replaced wholesale. DeletedItemList is cleared here, so only ids deleted
            // during this call are returned.
            this.TenantList = JsonConvert.DeserializeObject<ObservableCollection<TenantInfo>>(tenantJson);
            this.DeletedItemList.Clear();

            Window windowToShow = new RentReceiptBaseWindow(WindowType.VIEW_RECEIPT);

            if (null != windowToShow)
            {
                RentReceiptHelper.ShowDialog(windowToShow);
            }

            // An empty string rather than "[]" tells the caller that nothing was deleted.
            string deletedItems = string.Empty;
            if (this.DeletedItemList.Count > 0)
            {
                deletedItems = JsonConvert.SerializeObject(this.DeletedItemList);
            }

            return deletedItems;
        }
        /// <summary>
        /// Only replaces SignatureData; no window is opened here.
        /// </summary>
        public void SetSignature(string signJson)
        {
            this.SignatureData = JsonConvert.DeserializeObject<Signature>(signJson);
        }

        /// <summary>
        /// Reuses the shared Tenants list, emptying it so it holds just this tenant, and sets
        /// ViewTenantMode only while the dialog is open.
        /// </summary>
        public void ViewTentantDetail(TenantInfo tenantInfo)
        {
            this.Tenants.Clear();
            this.ViewTenantMode = true;
            this.Tenants.Add(tenantInfo);
            Window windowToShow = null;
            windowToShow = new RentReceiptBaseWindow(WindowType.RENT_RECEIPT);
            if (null != windowToShow)
            {
                RentReceiptHelper.ShowDialog(windowToShow);
                // ShowDialog catches its own exceptions, so this reset is reached even when the
                // dialog fails.
                this.ViewTenantMode = false;
            }
        }

        /// <summary>
        /// Overwrites any earlier selection; the dialog result is ignored.
        /// </summary>
        public void PrintPreview(TenantInfo tenantInfo)
        {
            this.SelectedTenant = tenantInfo;
            Window windowToShow = null;
            windowToShow = new RentReceiptBaseWindow(WindowType.PREVIEW_RECEIPT);
            if (null != windowToShow)
            {
                RentReceiptHelper.ShowDialog(windowToShow);
            }
        }

        /// <summary>
        /// Returns true only when the window's ShowDialog yields exactly true.
        /// </summary>
        public static bool ShowDialog(Window windowToShow)
        {
            bool nRet = false;
            try
            {
                IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                // The handle is created before ShowDialog, so the real window handle is registered
                // even though the window has not been shown yet.
                appManager.SetManagedChildWindow(new WindowInteropHelper(windowToShow).EnsureHandle());
                appManager.DimWindow(false);
                // Blocks until the window closes.
                bool? dialogResult = windowToShow.ShowDialog();
                if (dialogResult.HasValue == true &&
                    dialogResult.Value == true)
                {
                    nRet = true;
                }
                appManager.DimWindow(true);
                // Clears the registered child handle once the dialog has closed.
                appManager.SetManagedChildWindow(IntPtr.Zero);
            }
            catch (Exception exception)
            {
                IErrorReport errorReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                errorReport.LogData("RentReceiptHelper::ShowDialog - " + exception.Message, Intuit.Dalvevik.Quicken.Interface.ErrorReport.logType.exErrLogError);
            }
            return nRet;
        }
        /// <summary>
        /// Replaced by RentReceipt and changed in place by ViewTentantDetail.
        /// </summary>
        public List<TenantInfo> Tenants { get; private set; }
        public TenantInfo SelectedTenant { get; set; }
        public Signature SignatureData { get; set; }
        public bool ViewTenantMode { get; set; }
    }
}
