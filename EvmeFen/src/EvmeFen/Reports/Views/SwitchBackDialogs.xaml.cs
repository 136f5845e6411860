/*
 * Runs a two-step switch-back flow: SwitchbackFirst shows a message chosen by the feature it was
 * given, and when its AfterDialogClosed handler runs, it opens SwitchBackSecond modally with the
 * same feature. SwitchBackSecond collects a reason and free-text feedback. When its
 * AfterDialogClose handler runs, it builds a semicolon-separated event string and sends it to an
 * IBehaviorTracker resolved from the IoC container.
 */
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Interface;
using System;
using System.Windows;

namespace EvmeFen.Reports.Views
{
    /// <summary> switchback first win dialog </summary>
    public partial class SwitchbackFirst : Window
    {
        private readonly Garmevo.Capabilities.App.Features fromFeature;

        /// <summary> constucts switchback first windialog </summary>
        public SwitchbackFirst(Garmevo.Capabilities.App.Features fromFeature)
        {
            this.fromFeature = fromFeature;
            InitializeComponent();
            // Only CustomReports gets the Customizing Reports text; every other feature value
            // falls through to the Reports and Graph Center text.
            this.InfoText.Text = fromFeature == Garmevo.Capabilities.App.Features.CustomReports ? "This restores the old version of Customizing Reports." : "This restores the old version of Reports and Graph Center.";
        }

        private void OnMoveToNext(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void AfterDialogClosed(object sender, System.EventArgs e)
        {
            // The second dialog receives the same feature, so its tracking string names the
            // feature the user started from.
            EvmeFen.Common.Utility.UtilityClass.ShowDialog(new SwitchBackSecond(this.fromFeature), true );
        }
    }
    /// <summary> switchback second win dialog </summary>
    public partial class SwitchBackSecond : Window
    {
        private readonly Garmevo.Capabilities.App.Features fromFeature;

        /// <summary> constructs SwitchBackSecond window dialog </summary>
        public SwitchBackSecond(Garmevo.Capabilities.App.Features fromFeature)
        {
            this.fromFeature = fromFeature;
            InitializeComponent();
        }

        private void AfterDialogClose(object sender, System.EventArgs e)
        {
            string reportStr = "switchBack;";
            // The test here is against ReportsAndGraphCenter, the reverse of the first dialog, so
            // any other value is reported as reportCustomization.
            string switchBackFeature = fromFeature == Garmevo.Capabilities.App.Features.ReportsAndGraphCenter ? "reportsCenter;" : "reportCustomization;";
            reportStr += "feature:" + switchBackFeature;
            
            // Only the first checked option in this order adds a reason, and when none is checked
            // no reason segment is written.
            if (this.PreferOld.IsChecked != null && (bool) this.PreferOld.IsChecked)
            {
                reportStr += "reason:1;";
            }else if (this.DidnotWork.IsChecked != null && (bool) this.DidnotWork.IsChecked)
            {
                reportStr += "reason:2;";
            }
            else if (this.Performance.IsChecked != null && this.Performance.IsChecked==true)
            {
                reportStr += "reason:3;";
            }
            else if (this.Performance.IsChecked != null && this.Others.IsChecked==true)
            {
                reportStr += "reason:4;";
            }
                    
            // For example, CustomReports with PreferOld checked and text "slow" yields
            // "switchBack;feature:reportCustomization;reason:1;userFeedback:slow". Empty text adds
            // nothing, and the feedback segment has no trailing semicolon.
            if (this.UserText.Text.Length > 0)
            {
                reportStr += "userFeedback:" + this.UserText.Text;
            }
            var behaviorTracker = IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
            behaviorTracker.TrackUserEvent(reportStr);
        }

        /// <summary>
        /// OK and Cancel both only close the window without setting a result, so nothing here tells
        /// them apart.
        /// </summary>
        private void OnOK(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
