/*
 * Shows one account's data in a popup whose DataContext is a NormalizeBalanceVm. The popup closes
 * itself when keyboard focus leaves while CanClose is true, and it stays anchored above the
 * account's XPosition/YPosition point, centred horizontally, on every resize.
 */
using System.Windows;
using System.Windows.Input;
using EvmeFen.NormalizeBalance.Model;
using EvmeFen.NormalizeBalance.ViewModel;

namespace EvmeFen.NormalizeBalance.View
{
    /// <summary>
    /// Interaction logic for NormalizeBalanceWindow.xaml
    /// </summary>
    public partial class NormalizeBalanceWindow : Window
    {
        private readonly AccountInfo accountInfo;

        public NormalizeBalanceWindow(AccountInfo accountInfo)
        {
            InitializeComponent();
            CanClose = true;
            this.accountInfo = accountInfo;
            DataContext = new NormalizeBalanceVm(accountInfo, this);
        }

        /// <summary>
        /// The view model sets this to false before it closes the window itself, so the lost-focus
        /// handler does not try to close it again.
        /// </summary>
        public bool CanClose { get; set; }

        private void NormalizeBalancePopup_OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                if (CanClose)
                {
                    Close();
                }
            }
            catch
            {
                // ignored
            }
        }

        private void NormalizeBalanceWindow_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Example: YPosition 500, height 200 gives Top 300; XPosition 400, width 300 gives
            // Left 250.
            Top = accountInfo.YPosition - ActualHeight;
            Left = accountInfo.XPosition - ActualWidth /2;
        }
    }
}
