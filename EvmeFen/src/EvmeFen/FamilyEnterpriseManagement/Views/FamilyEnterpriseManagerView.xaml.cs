/*
 * Hosts the entity-management view model in a Page and connects it to its native or WPF host. The
 * serialized management data given to the constructor is held until Loaded, then pushed into the
 * helper singleton before the view model is refreshed and the parent window is resized to this
 * page's size. When the view model asks to close, a WPF window owner is closed directly; otherwise
 * WM_CLOSE is posted to the native parent handle.
 */
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.FamilyEnterpriseManagement;
using EvmeFen.FamilyEnterpriseManagement.ViewModel;
using Garmevo.Interface;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace EvmeFen.FamilyEnterpriseManagement.Views
{
    /// <summary>
    /// Interaction logic for FamilyEnterpriseManagerView.xaml
    /// </summary>
    public partial class FamilyEnterpriseManagerView : Page
    {
        /// <summary>
        /// Standard Win32 window-close message id, used with PostMessage when no WPF Window owns
        /// this page.
        /// </summary>
        private const uint WM_CLOSE = 0x0010;
        private readonly FamilyEnterpriseManagerViewModel viewModel;
        private readonly string cfeMgmntData;

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr GetParent(IntPtr hWnd);

        public FamilyEnterpriseManagerView(string windowTitle, int helpTopicId, string cfeMgmntData)
        {
            this.cfeMgmntData = cfeMgmntData;
            // The view model exists before InitializeComponent and is set as DataContext right
            // after it, so bindings resolve against it.
            viewModel = new FamilyEnterpriseManagerViewModel(windowTitle, helpTopicId);
            InitializeComponent();
            this.DataContext = viewModel;

            viewModel.RequestClose += this.OnRequestClose;
            this.Loaded += this.OnLoaded;
            this.Unloaded += this.OnUnloaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Empty or whitespace data leaves the helper untouched, and the view model keeps what
            // it read at construction.
            if (!string.IsNullOrWhiteSpace(this.cfeMgmntData))
            {
                FamilyEnterpriseManagementHelper.Instance.SetManagementData(this.cfeMgmntData);
                viewModel.RefreshFromManagementData();
            }

            // Page Width and Height are rounded to whole pixels for the resize; for example, 837.4
            // becomes 837.
            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager")?.ResizeParentWindow(
                viewModel.Title,
                (int)Math.Round(Width),
                (int)Math.Round(Height));
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Loaded is detached here, so if this page is loaded again the data is not reapplied
            // and the parent is not resized again.
            this.Loaded -= this.OnLoaded;
            viewModel.RequestClose -= this.OnRequestClose;
        }

        /// <summary>
        /// Refreshes the management data.
        /// </summary>
        public void RefreshManagementData()
        {
            viewModel.RefreshFromManagementData();
        }

        private void OnRequestClose(object sender, EventArgs e)
        {
            Window window = Window.GetWindow(this);
            if (window != null)
            {
                window.Close();
                return;
            }

            // With no WPF Window, the page is expected to sit in an HwndSource, and closing has to
            // go through its native handle.
            HwndSource hwndSource = PresentationSource.FromVisual(this) as HwndSource;
            if (hwndSource != null && hwndSource.Handle != IntPtr.Zero)
            {
                IntPtr parentHandle = GetParent(hwndSource.Handle);
                // The parent handle is used when there is one, otherwise the source's own handle.
                // PostMessage queues the close asynchronously and its result is ignored.
                PostMessage(parentHandle == IntPtr.Zero ? hwndSource.Handle : parentHandle, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
            }
        }
    }
}
