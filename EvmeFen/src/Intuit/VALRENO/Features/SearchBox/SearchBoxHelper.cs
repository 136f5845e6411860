/*
 * Shows the search box as a modal dialog. It goes through one shared instance, which the static
 * field initializer creates.
 */
using System;
using System.Windows;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Capabilities.Helper;
using Intuit.Dalvevik.Quicken.Interface;

namespace EvmeFen.SearchBox
{
    public class SearchBoxHelper
    {

        private static readonly SearchBoxHelper searchBoxHelper =new SearchBoxHelper();

        private SearchBoxHelper()
        {
            
        }

        public static SearchBoxHelper Instance
        {
            get
            {
                return searchBoxHelper;
            }
        }


        public void ShowSearchBoxDialog()
        {
            Views.SearchBox searchBox = new Views.SearchBox();
            Garmevo.Capabilities.Helper.ModalDialogHelper.SetParent(searchBox);

            // The handle is created with EnsureHandle and registered before ShowDialog blocks.
            // After the dialog closes, DimWindow(true) runs and the managed child is cleared.
            // There is no try/catch here, so any exception reaches the caller.
            IQWAppManager manager = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
            manager.SetManagedChildWindow(new System.Windows.Interop.WindowInteropHelper(searchBox).EnsureHandle());
            manager.DimWindow(false);
            searchBox.ShowDialog();
            manager.DimWindow(true);
            manager.SetManagedChildWindow(IntPtr.Zero);
        }
    }
}
