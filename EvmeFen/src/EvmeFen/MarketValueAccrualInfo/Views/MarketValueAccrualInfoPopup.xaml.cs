/*
 * Popup window that explains accrued interest in market value. It names a single institution in
 * the body text, or lists several behind a toggle link. The constructor sets the text and fonts,
 * fits the window inside the screen working area once it has loaded, and closes it when it loses
 * activation.
 */
using EvmeFen.MarketValueAccrualInfo.Models;
using System;
using System.Windows;
using System.Windows.Input;

namespace EvmeFen.MarketValueAccrualInfo.Views
{
    /// <summary>
    /// Interaction logic for MarketValueAccrualInfoPopup.xaml
    /// </summary>
    public partial class MarketValueAccrualInfoPopup : Window
    {
        public MarketValueAccrualInfoPopup(MarketValueAccrualInfoData popupData)
        {
            InitializeComponent();

            // One non-blank name goes into the body sentence. Two or more names fill FiList and
            // show FiLink. Null, zero names or a single blank name leave the XAML defaults
            // unchanged.
            if (popupData.FinancialInstitutionNames != null &&
                popupData.FinancialInstitutionNames.Count == 1 &&
                !string.IsNullOrWhiteSpace(popupData.FinancialInstitutionNames[0]))
            {
                BodyText.Text = $"{popupData.FinancialInstitutionNames[0]} includes accrued interest in the market value shown on their website. Garmevo reflects this display for investments from this financial institution.";
            }
            else if (popupData.FinancialInstitutionNames != null && popupData.FinancialInstitutionNames.Count > 1)
            {
                FiList.ItemsSource = popupData.FinancialInstitutionNames;
                FiLink.Visibility = Visibility.Visible;
            }

            if (popupData.LargeFontMode)
            {
                TitleText.FontSize = 16;
                BodyText.FontSize = 14;
                FiLink.FontSize = 14;
                FiList.FontSize = 14;
                PopupBorder.Width = 340;
            }

            // Clamping waits for Loaded so ActualWidth and ActualHeight are measured and the
            // window has a handle for Screen.FromHandle.
            Loaded += (sender, e) =>
            {
                ClampToWorkArea();
            };

            Deactivated += OnDeactivated;
            // Deactivated is unhooked when closing starts, so deactivation during the close cannot
            // call Close again.
            Closing += (sender, e) =>
            {
                Deactivated -= OnDeactivated;
            };
        }

        /// <summary>
        /// Right and bottom are corrected first, then left and top, so a window larger than the
        /// area keeps its top-left corner inside it. Example: area right 1920, Left 1800 and width
        /// 300 give Left 1620.
        /// </summary>
        private void ClampToWorkArea()
        {
            System.Drawing.Rectangle workingArea = System.Windows.Forms.Screen
                .FromHandle(new System.Windows.Interop.WindowInteropHelper(this).Handle)
                .WorkingArea;
            Rect area = Common.Utility.UtilityClass.ToDeviceIndependent(this, workingArea);

            if (Left + ActualWidth > area.Right)
                Left = area.Right - ActualWidth;
            if (Left < area.Left)
                Left = area.Left;

            if (Top + ActualHeight > area.Bottom)
                Top = area.Bottom - ActualHeight;
            if (Top < area.Top)
                Top = area.Top;
        }

        private void OnClose(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnFiLinkClick(object sender, MouseButtonEventArgs e)
        {
            // Each click of the link toggles the institution list popup open or shut.
            FiListPopup.IsOpen = !FiListPopup.IsOpen;
        }

        private void OnDeactivated(object sender, EventArgs e)
        {
            Close();
        }
    }
}
