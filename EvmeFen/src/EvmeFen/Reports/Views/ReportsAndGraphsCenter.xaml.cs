/*
 * Code-behind for a WPF user control that lists reports and graphs and forwards user actions to a
 * view model. The constructor creates a new view model, publishes it through a shared helper
 * singleton, loads the report data into it and binds it as the DataContext. Menu, button and
 * expander handlers take the clicked item from the sender's DataContext and pass it to that view
 * model. On load, unless an INI flag says otherwise, a background worker waits one second and then
 * a banner window opens next to the switch-back link. On unload, the expanded state is saved and
 * the helper is told to close the center.
 */
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Capabilities.Helper;
using EvmeFen.Common.Utility;
using EvmeFen.Reports.Helpers;
using EvmeFen.Reports.Models;
using EvmeFen.Reports.ViewModel;
using Garmevo.Interface;
using Garmevo.Interface.IniReader;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Animation;

namespace EvmeFen.Reports.Views
{
    /// <summary>
    /// Interaction logic for ReportsAndGraphsCenter.xaml
    /// </summary>
    public partial class ReportsAndGraphsCenter : UserControl
    {
        #region Constructor

        public ReportsAndGraphsCenter(string reportsData, uint memuId)
        {
            this.InitializeComponent();

            // Each new control puts a fresh view model on the helper singleton, so other code
            // reading the helper reaches this instance's view model, which the field below also
            // holds.
            ReportsAndGraphsCenterHelper.Instance.ReportsAndGraphsCenterVmInstance = new ReportsAndGraphsCenterVm();
            this.reportAndGraphVm = ReportsAndGraphsCenterHelper.Instance.ReportsAndGraphsCenterVmInstance;

            // Data is loaded before the view model becomes the DataContext, so bindings first
            // resolve against populated data.
            this.reportAndGraphVm.SetReportsData(reportsData, memuId);

            this.DataContext = this.reportAndGraphVm;

            ReportUtility.DateStringInfo.SetDateDisplayFormat();
            // AnimationManager is static, so this ratio applies to Telerik animations across the
            // process, not just this control.
            AnimationManager.AnimationSpeedRatio = 2;
        }

        #endregion

        #region Private Data Members

        private readonly ReportsAndGraphsCenterVm reportAndGraphVm;

        #endregion

        #region Event Handlers

        /// <summary>
        /// The context menu item's DataContext is the folder, and the action targets that folder's
        /// SelectedReport; nothing happens if the sender, folder or selection is null or of another
        /// type.
        /// </summary>
        private void DeleteMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var menu = sender as MenuItem;
            var folder = menu?.DataContext as ReportFolder;
            var report = folder?.SelectedReport;
            if (report != null)
                this.reportAndGraphVm.OnDeleteSavedReport(report);
        }

        private void EditMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var menu = sender as MenuItem;
            var folder = menu?.DataContext as ReportFolder;
            var report = folder?.SelectedReport;
            if (report != null)
                this.reportAndGraphVm.OnEditSavedReport(report);
        }

        private void MoveToMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var menu = sender as MenuItem;
            var folder = menu?.DataContext as ReportFolder;
            var report = folder?.SelectedReport;
            if (report != null)
                this.reportAndGraphVm.OnMoveToSavedReport(report);
        }

        /// <summary>
        /// Folder actions pass the menu item's DataContext untyped, possibly null, and leave
        /// checking it to the view model.
        /// </summary>
        private void NewFolderMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var menu = sender as MenuItem;
            var folder = menu?.DataContext;
            this.reportAndGraphVm.OnNewSavedReportFolder(folder);
        }

        private void DeleteFolderMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var menu = sender as MenuItem;
            var folder = menu?.DataContext;
            this.reportAndGraphVm.OnDeleteFolderSavedReport(folder);
        }

        private void RenameFolderMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var menu = sender as MenuItem;
            var folder = menu?.DataContext;
            this.reportAndGraphVm.OnRenameSavedReportFolder(folder);
        }

        /// <summary>
        /// Button handlers forward the button's DataContext, the report detail for that row,
        /// without any checks.
        /// </summary>
        private void Customize_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            var detail = btn?.DataContext;
            this.reportAndGraphVm.OnLaunchCustomizeCommand(detail);
        }

        private void ShowReport_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            var detail = btn?.DataContext;
            this.reportAndGraphVm.OnShowReportCommand(detail);
        }

        private void ShowGraph_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            var detail = btn?.DataContext;
            this.reportAndGraphVm.OnShowGraphCommand(detail);
        }

        /// <summary>
        /// The expander's content is rebuilt on every expansion and replaces any earlier content. A
        /// detail with ReportGroupID 3 gets a StandardReportDateControl, and one with ReportGroupID
        /// 0 gets a MemorizedReportDateControl.
        /// </summary>
        private void radExpander_Expanded(object sender, RadRoutedEventArgs e)
        {
            var expander = (sender as RadExpander);
            var detail = (expander?.DataContext as ReportDetail);

            this.reportAndGraphVm.OnExpanedReportDetail(detail);
            if (sender is RadExpander radexpander)
            {
                if (detail.ReportGroupID != 0)
                {
                    radexpander.Content = new StandardReportDateControl(this.reportAndGraphVm, detail);
                }
                else
                {
                    radexpander.Content = new MemorizedReportDateControl(this.reportAndGraphVm, detail);
                }
            }
        }
        private void ReportsAndGraphCenter_Unloaded(object sender, RoutedEventArgs e)
        {
            this.reportAndGraphVm.SaveExpandedData();
            ReportsAndGraphsCenterHelper.Instance.CloseReportsAndGraphCenter();
        }
        /// <summary>
        /// While no combo box dropdown is open, the wheel event is marked handled so the list box
        /// does not scroll itself, and the enclosing ScrollViewer scrolls instead. For example,
        /// offset 300 and Delta 120 give a new offset of 180. While a dropdown is open, the event
        /// passes through so the dropdown can scroll.
        /// </summary>
        private void ListBox_PreviewMouseWheel(object sender, MouseWheelEventArgs args)
        {
            if (this.reportAndGraphVm.IsComboBoxDropDownOpen == false)
            {
                args.Handled = true;
                var sv = (sender as RadListBox).ParentOfType<ScrollViewer>();
                sv.ScrollToVerticalOffset(sv.VerticalOffset - args.Delta);
            }
        }
        private void OnSwitchBack(object sender, RoutedEventArgs e)
        {
            var appMgr = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            appMgr.InvokeFeature(Garmevo.Capabilities.App.Features.CLASSIC);
        }

        private void ReportsAndGraphsCenter_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The feature file sits under the INET folder, and a missing Banner value reads as 0;
            // only the value 1 skips the banner.
            var iniParser = new IniParser(UtilityClass.GetINETFolderPath() + @"\Common\Localweb\General\Features.ini");
            if (iniParser.ReadInt("Center", "Banner", 0) == 1)
                return;
            // The worker only sleeps off the UI thread, which delays the banner by about a second
            // after load. Its completion handler runs back on the UI thread that started it.
            var backgroundBanner = new BackgroundWorker();
            backgroundBanner.DoWork += this.OnBackgroundWorker;
            backgroundBanner.RunWorkerCompleted += this.OnBackgroundWorkerCompleted;
            backgroundBanner.RunWorkerAsync();
        }

        private void OnBackgroundWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // PointToScreen throws when the link is not connected to a presentation source, so the
            // banner is skipped if the control is no longer shown.
            if (PresentationSource.FromVisual(SwitchBackLink) == null)
                return;
            Point location = SwitchBackLink.PointToScreen(new Point(0, 0));

            // The banner sits 20 below the link's top and is shifted left by half the link's
            // width, plus 40. For example, X 500 and width 100 give Left 490.
            var infoWindow = new EarlyAccessBannerWindow(location.X, location.Y, false)
            {
                Top = location.Y + 20,
                Left = (location.X + 40) - ((double)SwitchBackLink.ActualWidth / 2),
                Topmost = true
            };
            infoWindow.Show();
        }
        private void OnBackgroundWorker(object sender, DoWorkEventArgs e)
        {
            Thread.Sleep(1000);
        }

        #endregion
    }
}
