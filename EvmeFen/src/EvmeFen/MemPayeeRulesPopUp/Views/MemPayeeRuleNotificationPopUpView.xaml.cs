using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using EvmeFen.MemPayeeRulesPopUp.Models;

namespace EvmeFen.MemPayeeRulesPopUp.Views
{
    /// <summary>
    /// A small notification popup that renders only a message string.
    /// Auto-closes after 10 seconds and supports an optional alert icon + close button.
    /// </summary>
    public partial class MemPayeeRuleNotificationPopUpView
    {
        private readonly DispatcherTimer _closeTimer;
        private readonly MemPayeeRulesPopUpData _popUpData;

        /// <summary>
        /// DataContext is never set here, so the font size and message are pushed straight onto the
        /// controls rather than bound.
        /// </summary>
        public MemPayeeRuleNotificationPopUpView(MemPayeeRulesPopUpData popUpData)
        {
            InitializeComponent();

            _popUpData = popUpData;

            // Apply text properties at construction — DataContext is never set on this window
            int textFontSize = popUpData.LargeFontMode ? 15 : 11;
            // A missing message shows as an empty popup instead of failing.
            MessageText.Text = popUpData.Message ?? string.Empty;
            MessageText.FontSize = textFontSize;

            // Apply alert icon and close button visibility
            if (popUpData.ShowAlertIcon)
            {
                AlertIcon.Visibility = Visibility.Visible;
                CloseButton.Visibility = Visibility.Collapsed;
            }

            // Width: 320 (normal) or 360 (large font) — set on the Border container, not the Window
            PopupBorder.Width = popUpData.LargeFontMode ? 360 : 320;

            // Auto-close after 10 seconds
            _closeTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(10) };
            _closeTimer.Tick += OnCloseTimerTick;
            _closeTimer.Start();

            // Height is only known once loaded, so vertical centring waits for Loaded; until then
            // the window sits at the given YPosition.
            Loaded += OnLoadedAdjustPosition;
        }

        /// <summary>
        /// Stopping the timer and unhooking Tick keeps a closed window from being closed again by a
        /// late tick.
        /// </summary>
        protected override void OnClosed(System.EventArgs e)
        {
            _closeTimer.Stop();
            _closeTimer.Tick -= OnCloseTimerTick;
            base.OnClosed(e);
        }

        private void OnCloseClicked(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnCloseTimerTick(object sender, System.EventArgs e)
        {
            _closeTimer.Stop();
            Close();
        }

        private void OnLoadedAdjustPosition(object sender, RoutedEventArgs e)
        {
            // An AnchorY of zero or below means no anchor, and the given YPosition is kept.
            if (_popUpData == null || _popUpData.AnchorY <= 0)
            {
                return;
            }

            // Center the popup vertically on the shortcut button using the anchor Y coordinate
            Top = _popUpData.AnchorY - (ActualHeight / 2.0);
        }
    }
}
