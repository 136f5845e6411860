/*
 * Places the window near the screen's right edge each time its size changes, using screen corner
 * coordinates from ModalDialogHelper, and closes it on request.
 */
using System.Windows;
using System.Windows.Input;
using Garmevo.Capabilities.Helper;

namespace EvmeFen.Notification.Views
{
    public partial class NotificationIntro
    {
        public NotificationIntro()
        {
            InitializeComponent();
        }

        private void NotificationIntro_OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
        }

        private void NotificationIntro_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Re-running placement on resize keeps the window's right side 117 units left of the
            // screen's right coordinate as ActualWidth changes.
            Move();
        }

        private void OnClose(object sender, RoutedEventArgs e)
        {
            Close();
        }

        public void Move()
        {
            int left;
            int bottom;
            int right;
            int top;
            
            ModalDialogHelper.GetTopLeftToScreen(out left, out top);
            ModalDialogHelper.GetRightBottomToScreen(out right, out bottom);

            // For example, right = 1920 and ActualWidth = 300 give Left = 1503.
            Left = right - 117 - ActualWidth;
            // Top comes from the left coordinate, so left = 0 gives Top = 26.
            Top = left/2 + 26;
        }
    }
}
