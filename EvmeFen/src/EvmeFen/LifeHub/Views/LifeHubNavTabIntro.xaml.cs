using System.Windows;
using System.Windows.Media;
using Garmevo.Capabilities.Helper;
using EvmeFen.Notification;

namespace EvmeFen.LifeHub.Views
{
    public partial class LifeHubNavTabIntro : Window
    {
        private int anchorCenterX; // device pixels; horizontal center of the LifeHub nav tab
        private int anchorBottom;  // device pixels; bottom edge of the LifeHub nav tab

        public LifeHubNavTabIntro()
        {
            InitializeComponent();
        }

        private void OnClose(object sender, RoutedEventArgs e)
        {
            NotificationHelper.MarkLifeHubNavTabIntroDismissed();
            Close();
        }

        // The tooltip's size is only known after layout, so re-anchor once sized.
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // SizeToContent changes the width after layout. Moving again with the stored anchor
            // keeps the tail aligned, because the left position depends on ActualWidth.
            Move(anchorCenterX, anchorBottom);
        }

        // Position the window (and its tail tip) just below the main window's LifeHub nav tab.
        // tabCenterX/tabBottom are device pixels; pass 0 to fall back to the main window's position.
        public void Move(int tabCenterX, int tabBottom)
        {
            anchorCenterX = tabCenterX;
            anchorBottom = tabBottom;

            double left, top;
            if (anchorCenterX > 0 && anchorBottom > 0)
            {
                // Use the tab itself as the anchor: right edge a set distance left of the
                // tab's center, and the top just under the tab. Convert the device-pixel
                // anchor to WPF device-independent units first.
                Point tab = DeviceToDips(new Point(anchorCenterX, anchorBottom));
                // The right edge sits 34 DIPs right of the tab center, so the tail near the right
                // side points at the tab. For example, with tab X 800 and width 250, left is 584.
                left = tab.X - ActualWidth + 34;
                top = tab.Y;
            }
            else
            {
                // No tab position supplied yet — fall back to the stored main-window anchor.
                ModalDialogHelper.GetTopLeftToScreen(out int rectWindowsLeft, out int rectWindowsTop);
                ModalDialogHelper.GetRightBottomToScreen(out int rectWindowsRight, out rectWindowsTop);
                // Each helper point carries only one useful coordinate. Only Y of the first point
                // and X of the second are read afterwards.
                Point screenTopLeft = DeviceToDips(new Point(0, rectWindowsLeft));
                Point screenBottomRight = DeviceToDips(new Point(rectWindowsRight, 0));
                // Places the tooltip 130 DIPs in from the right edge and 65 below the top
                // reference.
                left = screenBottomRight.X - ActualWidth - 130;
                top = screenTopLeft.Y + 65;
            }

            // Clamping runs last, so it overrides both anchor modes when the tooltip would go
            // off-screen.
            ClampToWorkArea(ref left, ref top);
            Left = left;
            Top = top;
        }

        // Convert a point from device pixels to WPF device-independent units.
        private Point DeviceToDips(Point devicePoint)
        {
            PresentationSource source = PresentationSource.FromVisual(this);
            // Before the window has a presentation source, device pixels are returned unconverted.
            // This is only exact at 100% scaling.
            if (source?.CompositionTarget == null)
                return devicePoint;
            return source.CompositionTarget.TransformFromDevice.Transform(devicePoint);
        }

        // Keep the tooltip fully on the primary monitor's working area so the tail tip and
        // close button are never cut off by a screen edge.
        private void ClampToWorkArea(ref double left, ref double top)
        {
            Rect area = SystemParameters.WorkArea; // device-independent units
            // Before the first layout ActualWidth is 0, so the declared Width is used instead.
            double width = ActualWidth > 0 ? ActualWidth : Width;
            double height = ActualHeight > 0 ? ActualHeight : Height;

            // Right and bottom are clamped before left and top. When the tooltip is larger than
            // the work area, its left and top edges therefore win and stay visible.
            if (left + width > area.Right)
                left = area.Right - width;
            if (left < area.Left)
                left = area.Left;
            if (top + height > area.Bottom)
                top = area.Bottom - height;
            if (top < area.Top)
                top = area.Top;
        }
    }
}
