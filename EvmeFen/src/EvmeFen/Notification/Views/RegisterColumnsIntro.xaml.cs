/*
 * Code-behind for the register-columns intro window. It keeps an anchor point and places itself to
 * the left of it, clamped inside the screen bounds that ModalDialogHelper reports. Its close
 * button records the intro as dismissed and then closes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Garmevo.Capabilities.Helper;

namespace EvmeFen.Notification.Views
{
  /// <summary>
  /// Interaction logic for RegisterColumnsIntro.xaml
  /// </summary>
  public partial class RegisterColumnsIntro : Window
  {
    private Int32 xLocation;
    private Int32 yLocation;

    public RegisterColumnsIntro(Int32 xLocation, Int32 yLocation)
    {
      this.InitializeComponent();
      // Move is a no-op until the window is loaded and visible, so callers must call UpdateAnchor
      // again after Show.
      this.UpdateAnchor(xLocation, yLocation);
    }

    public void UpdateAnchor(Int32 xLocation, Int32 yLocation)
    {
      this.xLocation = xLocation;
      this.yLocation = yLocation;
      this.Move();
    }

    /// <summary>
    /// Dismissal is saved before Close, so the intro stays dismissed even if closing fails; each
    /// step swallows its own errors.
    /// </summary>
    private void OnClose( object sender, RoutedEventArgs e )
    {
      try
      {
        NotificationHelper.MarkRegisterColumnsIntroDismissed();
      }
      catch (Exception)
      {
      }

      try
      {
        this.Close();
      }
      catch (Exception)
      {
      }
    }

    private void Move()
    {
      if (!this.IsLoaded || !this.IsVisible)
      {
        return;
      }

      ModalDialogHelper.GetTopLeftToScreen(out Int32 borderTop, out Int32 borderLeft);
      ModalDialogHelper.GetRightBottomToScreen(out Int32 borderRight, out Int32 borderBottom);

      // Places the right edge 8 left of the anchor and the top 43 above it, then clamps. For
      // example, x 500 and width 300 give left 192; with borderRight 400, maxLeft is 94, so Left
      // becomes max(borderLeft + 8, 94).
      var left = this.xLocation - this.ActualWidth - 8;
      var top = this.yLocation - 43;
      var maxLeft = borderRight - this.ActualWidth - 6;
      var maxTop = borderBottom - this.ActualHeight - 6;

      this.Left = Math.Max(borderLeft + 8, Math.Min(left, maxLeft));
      this.Top = Math.Max(borderTop + 8, Math.Min(top, maxTop));
    }
  }
}
