/*
 * Code-behind for the notification popup window. It stores the anchor point, sets
 * NotificationPopupVm as its DataContext, repositions itself whenever its size changes, and closes
 * itself asynchronously when it loses keyboard focus or is deactivated.
 */
using System.Windows;
using System.Windows.Input;
using Garmevo.Capabilities.Helper;
using EvmeFen.Notification.ViewModel;

namespace EvmeFen.Notification.Views
{
  /// <summary>
  ///   Interaction logic for NotificationPopup.xaml
  /// </summary>
  public partial class NotificationPopup : Window
  {
    private readonly int xLocation;
    private readonly int yLocation;

    public NotificationPopup( string notificationData, int xLocation, int yLocation )
    {
      InitializeComponent();

      this.xLocation = xLocation;
      this.yLocation = yLocation;

      DataContext = new NotificationPopupVm( this, notificationData);
    }

    private void NotificationPopup_OnLostKeyboardFocus( object sender, KeyboardFocusChangedEventArgs e )
    {
      CloseAsync();
    }

    private void NotificationPopup_OnSizeChanged( object sender, SizeChangedEventArgs e )
    {
      ModalDialogHelper.GetTopLeftToScreen( out int borderLeft, out int borderTop );
      ModalDialogHelper.GetRightBottomToScreen( out int borderRight, out int borderBottom );

      // Recomputed on every size change because Left depends on ActualWidth. The right edge sits
      // 72 past the anchor x; for example, x 1000 and width 300 give Left 772.
      Left = this.xLocation - this.ActualWidth + 72;
      Top = this.yLocation - 5;
    }

    private void NotificationPopup_OnDeactivated( object sender, System.EventArgs e )
    {
      CloseAsync();
    }

    /// <summary>
    /// Posts Close to the dispatcher so it runs after the current focus event; both events can
    /// queue a close, and an exception from the second one is ignored.
    /// </summary>
    private void CloseAsync()
    {
      Dispatcher.BeginInvoke(
        new System.Action( () =>
        {
          try
          {
            Close();
          }
          catch
          {
          }
        } ) );
    }
  }
}
