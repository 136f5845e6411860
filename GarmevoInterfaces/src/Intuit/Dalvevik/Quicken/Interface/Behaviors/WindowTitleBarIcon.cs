/*
 * Acts as a window's title-bar icon: a single press of any button opens the main window's system
 * menu at the pointer, and a left double click closes the main window.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Quicken.Interface.Behaviors
{
    public class WindowTitleBarIcon : ContentControl
    {
        static WindowTitleBarIcon()
        {
            // Makes WPF pick the default style keyed by this type rather than ContentControl's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WindowTitleBarIcon), new FrameworkPropertyMetadata(typeof(WindowTitleBarIcon)));
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            //Single click with any button, show system menu
            if (e.ClickCount == 1)
            {
                Point newScreenPoint = this.PointToScreen(e.GetPosition(this));
                newScreenPoint.X += 1;
                newScreenPoint.Y += 1;
                // Targets the application's main window, whichever window hosts this control.
                SystemCommands.ShowSystemMenu(Application.Current.MainWindow, newScreenPoint);
            }

            //Left button fast double click, close the application
            if (e.ClickCount == 2 && e.ChangedButton == MouseButton.Left)
            {
                Application.Current.MainWindow.Close();
            }
        }
    }
}
