/*
 * Code-behind for a small popup that edits report visual settings and closes itself once the
 * user's attention moves elsewhere. The constructor binds the passed settings object to a view
 * model and starts global keyboard and mouse hooks. A click outside the window bounds, Alt+Tab,
 * deactivation or the close image all lead to Close, and Window_Closing stops both hooks. The
 * settings object is a reference type shared with the caller, so ShowPreferences and CanClose
 * written here remain visible after the window has closed.
 */
using EvmeFen.Properties;
using Garmevo.Capabilities;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.Reports.DataLogic;
using EvmeFen.Reports.Helpers;
using EvmeFen.Reports.Models;
using EvmeFen.Reports.PreferenceMVVM.ViewModels;
using EvmeFen.Reports.ViewModels;
using Garmevo.Interface;
using Garmevo.Interface.App;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using EvmeFen.Reports.PreferenceMVVM.Enums;

namespace EvmeFen.Reports.Views
{
    /// <summary>
    /// Interaction logic for VisualSettings.xaml
    /// </summary>
    public partial class VisualSettings : Window
    {
        public ReportVisualSettingsData ReportVisualSettingsData { get; set; }
        public VisualSettings(ReportVisualSettingsData reportVisualSettingsData)
        {


            InitializeComponent();
            ReportVisualSettingsData = reportVisualSettingsData;
            // CanClose starts true, so the first deactivation closes the window unless something
            // clears the flag before then.
            ReportVisualSettingsData.CanClose = true;
            DataContext = new VisualSettingsVm(ReportVisualSettingsData);
            // Both hooks are started for each window instance. Window_Closing and AltTab_Detected
            // stop them, and their handlers close this window.
            KeyBoardHookHelper.Start();
            KeyBoardHookHelper.AltTabKeyProcess += AltTab_Detected;
            MouseHookHelper.Start();
            MouseHookHelper.MouseActionHandler += MouseClickOnScreen_Detected;
        }
        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Close();

        }
        private void ShowEditPref_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The flag is set on the shared object before Close, and the current settings are then
            // sent to the app manager with the fifth argument true.
            ReportVisualSettingsData.ShowPreferences = true;
            Close();
            IQWAppManager appMgr = IoC.Resolve<IQWAppManager>(ServiceNames.CQWAppManager);
            appMgr.UpdateReportVisualSettings(ReportVisualSettingsData.FontSizeGroup, ReportVisualSettingsData.RowSpacing, ReportVisualSettingsData.AlternateRowColor, ReportVisualSettingsData.CollapseGraphSetting, true, ReportVisualSettingsData.HideCents);
        }
        protected override void OnDeactivated(EventArgs e)
        {
            try
            {
                // A false CanClose suppresses exactly one deactivation. It is reset to true, so
                // the next deactivation closes the window.
                if (!ReportVisualSettingsData.CanClose)
                {
                    ReportVisualSettingsData.CanClose = true;
                    return;
                }

                // Any exception from the base call or from Close is swallowed, so the window may
                // stay open in that case.
                base.OnDeactivated(e);
                Close();
            }
            catch (Exception)
            {
            }
           
        }

        private void MouseClickOnScreen_Detected(object sender, EventArgs e)
        {
            try
            {
                // Only Windows Forms mouse events are handled. The position comes from the cursor
                // itself, not from the event args.
                var e1 = e as System.Windows.Forms.MouseEventArgs;
                if (e1 != null)
                {
                    var mousePoint = new Point(System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y);
                    var source = PresentationSource.FromVisual(this);
                    // Example: at 150% scaling, a cursor at device pixel 600 becomes 400 units. If
                    // no presentation source exists yet, the raw pixels are compared unchanged.
                    if (source != null && source.CompositionTarget != null)
                    {
                        mousePoint = source.CompositionTarget.TransformFromDevice.Transform(mousePoint);
                    }
                    // Forms screen pixels are converted to device-independent units so they match
                    // WPF Left, Top, Width and Height in the bounds check.
                    var visualSettingsRect = new Rect(this.Left, this.Top, this.Width, this.Height);
                    // Clicks inside the window's bounds keep it open, and any click outside closes
                    // it.
                    if (!visualSettingsRect.Contains(mousePoint))
                    {
                        Close();
                    }
                }

            }
            catch (Exception)
            {

            }
        }



        private void AltTab_Detected(object sender, EventArgs e)
        {
            try
            {
                // Both hooks are stopped before Close. Window_Closing then stops them a second
                // time.
                KeyBoardHookHelper.Stop();
                MouseHookHelper.Stop();
                Close();
            }
            catch (Exception)
            {
            }
          
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {

            try
            {
                // Stopping the hooks here covers every way the window closes. Exceptions are
                // swallowed so closing is never blocked.
                KeyBoardHookHelper.Stop();
                MouseHookHelper.Stop();
            }
            catch (Exception)
            {
            }
          
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Centers the window horizontally on XPosition. Example: XPosition 500 and Width 300
            // give Left 350, while Top uses YPostion unchanged.
            Left = ReportVisualSettingsData.XPosition - this.Width / 2; // To align X-positon in the center of visual settings window
            Top = ReportVisualSettingsData.YPostion;

        }

        private void AlternativeRowColorCtrl_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            // Marking the event handled suppresses the tooltip, so it appears only while
            // ShowAlternativeRowColor is false.
            if (ReportVisualSettingsData.ShowAlternativeRowColor)
            {
                e.Handled = true;
            }
        }
    }
}
