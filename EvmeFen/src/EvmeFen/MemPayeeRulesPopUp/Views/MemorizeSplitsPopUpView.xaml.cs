using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using EvmeFen.MemPayeeRulesPopUp.Models;
using EvmeFen.MemPayeeRulesPopUp.ViewModels;

namespace EvmeFen.MemPayeeRulesPopUp.Views
{
    public partial class MemorizeSplitsPopUpView
    {
        private readonly MemPayeeRulesPopUpData _popUpData;

        public MemorizeSplitsPopUpView(MemPayeeRulesPopUpData memPayeeRulesPopUpData)
        {
            InitializeComponent();
            _popUpData = memPayeeRulesPopUpData;
            DataContext = new MemPayeeRulesPopUpVM(memPayeeRulesPopUpData);
            ContentRendered += MemorizeSplitsPopUpView_ContentRendered;
        }

        // Use ContentRendered so ActualHeight/ActualWidth are
        // fully settled before we read /adjust the position for screen boundaries.
        private void MemorizeSplitsPopUpView_ContentRendered(object sender, System.EventArgs e)
        {
            // Unhooked at once so the boundary adjustment runs only for the first render.
            ContentRendered -= MemorizeSplitsPopUpView_ContentRendered;

            if (_popUpData.AnchorY <= 0)
            {
                return;
            }

            // The working area of the screen under the cursor is used, not the one holding the
            // window. It is in device pixels, so it is converted to the window's units.
            Rectangle workingArea = Screen.FromPoint(System.Windows.Forms.Cursor.Position).WorkingArea;
            Rect screen = Common.Utility.UtilityClass.ToDeviceIndependent(this, workingArea);
            // Offset is the gap between the popup top and the anchor; flipping mirrors the popup
            // above the anchor by the same gap.
            double verticalOffset = Top - _popUpData.AnchorY;

            // Flip vertically if popup bottom edge goes past the screen
            if (Top + ActualHeight > screen.Bottom)
            {
                // Example: AnchorY 500, Top 520, height 100 give an offset of 20 and a new Top of
                // 380, ending 20 above the anchor.
                Top = _popUpData.AnchorY - verticalOffset - ActualHeight;
            }

            // Clamp right/left
            if (Left + ActualWidth > screen.Right)
            {
                Left = screen.Right - ActualWidth;
            }

            // The left clamp runs after the right one, so a popup wider than the screen ends up
            // pinned to the left edge.
            if (Left < screen.Left)
            {
                Left = screen.Left;
            }

            // Clamp top/bottom
            if (Top < screen.Top)
            {
                Top = screen.Top;
            }
        }
    }
}
