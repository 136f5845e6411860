using System;
using System.Windows.Interop;
using EvmeFen.Bonds.View;
using EvmeFen.Bonds.ViewModel;

namespace EvmeFen.Bonds
{
    /// <summary>
    /// Static host that embeds the bonds panel as a child window of the native parent. The host
    /// pushes its data and stored settings through the Set* calls, and the panel's user actions go
    /// back to the host through the public On* delegates.
    /// </summary>
    public static class BondsHost
    {
        // WS_CHILD | WS_VISIBLE | WS_CLIPSIBLINGS | WS_CLIPCHILDREN
        private const int HostedWindowStyle = 0x40000000 | 0x10000000 | 0x04000000 | 0x02000000;

        private static HwndSource _bondsSource;

        private static BondsViewModel _viewModel;

        /// <summary>
        /// Assigned by the host; read when the action fires, so an unassigned delegate makes the
        /// action a no-op.
        /// </summary>
        public static Action<int> OnEditBond;

        public static Action<int, int> OnEditBondTransaction;

        public static Action<int, int, int, int, int, int, int> OnSaveBondDisplayModes;

        public static Action<int, int, int> OnSaveBondIncomeSettings;

        public static Action<int, int> OnSaveBondMaturitySettings;

        /// <summary>
        /// Creates the panel once for the host's window; a second call returns the existing handle.
        /// </summary>
        public static IntPtr CreateBondsView(IntPtr hwndParent)
        {
            if (_bondsSource != null)
            {
                return _bondsSource.Handle;
            }
            if (_viewModel == null)
            {
                _viewModel = new BondsViewModel();
            }
            HwndSourceParameters parameters = new HwndSourceParameters("Bonds_View")
            {
                ParentWindow = hwndParent,
                WindowStyle = HostedWindowStyle,
                ExtendedWindowStyle = 0,
                PositionX = 0,
                PositionY = 0,
                Width = 100,
                Height = 100
            };
            _bondsSource = new HwndSource(parameters);
            _bondsSource.RootVisual = new BondsView(_viewModel);
            return _bondsSource.Handle;
        }

        /// <summary>
        /// The Set* pushes are dropped until the view is created, and after Destroy.
        /// </summary>
        public static void SetBondOverviewData(string data)
        {
            _viewModel?.BondOverview.ParseBondOverviewData(data);
        }

        public static void SetBondIncomeData(string data)
        {
            _viewModel?.Income.ParseIncomeData(data);
        }

        public static void SetBondMaturityData(string data)
        {
            _viewModel?.Maturity.ParseMaturityData(data);
        }

        public static void SetBondDisplayModes(int amountDisplayMode, int quantityDisplayMode, int valueColumnMode, int yieldColumnMode, int groupByMode, int showTransactions, int priceDisplayMode)
        {
            _viewModel?.BondOverview.SetDisplayModesFromNative(amountDisplayMode, quantityDisplayMode, valueColumnMode, yieldColumnMode, groupByMode, showTransactions, priceDisplayMode);
        }

        public static void SetBondIncomeSettings(int dateRangeMode, int showMissing, int intervalMode)
        {
            _viewModel?.Income.SetIncomeSettingsFromNative(dateRangeMode, showMissing, intervalMode);
        }

        public static void SetBondMaturitySettings(int groupByMode, int valueMode)
        {
            _viewModel?.Maturity.SetMaturitySettingsFromNative(groupByMode, valueMode);
        }

        /// <summary>
        /// Disposes the hosted window and drops the view model and the host's delegates, so the
        /// next CreateBondsView builds a fresh panel. Calling it twice is harmless.
        /// </summary>
        public static void Destroy()
        {
            if (_bondsSource != null)
            {
                _bondsSource.Dispose();
                _bondsSource = null;
            }
            _viewModel = null;
            OnEditBond = null;
            OnEditBondTransaction = null;
            OnSaveBondDisplayModes = null;
            OnSaveBondIncomeSettings = null;
            OnSaveBondMaturitySettings = null;
        }
    }
}
