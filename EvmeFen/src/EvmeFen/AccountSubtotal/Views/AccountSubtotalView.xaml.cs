/*
 * Popup window for the account subtotal, bound to an AccountSubtotalVM. It moves itself on every
 * size change. If it would run past the bottom of the screen's working area, it is lifted, and the
 * arrows are translated down by the same amount so they stay at the original height. When the
 * account bar is on the right, the window is shifted so its right edge ends 10 units right of the
 * first recorded Left.
 */
using EvmeFen.AccountSubtotal.Models;
using EvmeFen.AccountSubtotal.ViewModels;
using System.Windows;
using System.Windows.Media;

namespace EvmeFen.AccountSubtotal.Views
{
    /// <summary>
    /// Interaction logic for AccountSubtotalView.xaml
    /// </summary>
    public partial class AccountSubtotalView : Window
    {
        private bool acctBarOnRight { get; set; }

        /// <summary>
        /// Left as first seen in a resize. Later resizes measure from this value, not from a Left
        /// that has already been shifted.
        /// </summary>
        private double? originLeft;

        public AccountSubtotalView(AccountSubtotalData acctSubtotalData)
        {
            InitializeComponent();
            DataContext = new AccountSubtotalVM(acctSubtotalData);
            acctBarOnRight = acctSubtotalData.AcctBarOnRight;
            this.SizeChanged += AccountSubtotalView_SizeChanged;
        }

        private void AccountSubtotalView_SizeChanged(object sender, SizeChangedEventArgs e)
        {

            var screen = System.Windows.Forms.Screen.FromHandle(new System.Windows.Interop.WindowInteropHelper(this).Handle);
            var workingArea = screen.WorkingArea;
            var workingBottom = Common.Utility.UtilityClass.ToDeviceIndependent(this, workingArea).Bottom;

            if (Top + ActualHeight > workingBottom)
            {
                // Example: Top 700, height 200 and working bottom 800 give yOffset 100. The window
                // moves to Top 600 and all four arrow elements move down 100.
                var yOffset = Top - (workingBottom - this.ActualHeight);
                var translation = new TranslateTransform(0, yOffset);
                Top = workingBottom - this.ActualHeight;
                this.leftArrow.RenderTransform = translation;
                this.leftArrowBorder.RenderTransform = translation;
                this.rightArrow.RenderTransform = translation;
                this.rightArrowBorder.RenderTransform = translation;
            }
            if (acctBarOnRight)
            {
                if (originLeft == null)
                {
                    originLeft = Left;
                }
                // Right edge = Left + ActualWidth = originLeft + 10. For example, originLeft 500
                // and width 235 give Left 275.
                Left = originLeft.Value - (this.ActualWidth - 10);
            }
        }
    }
}
