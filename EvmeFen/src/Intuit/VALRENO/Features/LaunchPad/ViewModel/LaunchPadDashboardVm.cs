/*
 * Drives the LaunchPad setup sidebar: a task list loaded from JSON, a progress bar and an
 * expand/collapse toggle. The constructor reads the initial list and collapsed state.
 * UpdateLaunchPadData replaces the list, sets task status images, computes progress, and picks the
 * arrow image and rotated-text layout from the side the pad sits on. OnCollapseCommand flips the
 * state, resizes the side bar and reports the change, while OnSettingsCommand opens the settings
 * dialog. All properties are plain auto-properties, so views learn of changes only through the
 * explicit RaisePropertyChanged calls.
 */
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Intuit.VALRENO.Features.LaunchPad.Model;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.VALRENO.Features.LaunchPad.Views;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.VALRENO.Features.Common.Utility;

namespace Intuit.VALRENO.Features.LaunchPad.ViewModel
{
    public class LaunchPadDashboardVm : ViewModelBase
    {
        /// <summary>
        /// Raw completion flag; the IsSetupCompleted property hides it while the pad is collapsed.
        /// </summary>
        bool isSetupCompleted;
        /// <summary>
        /// Null or whitespace JSON gives an empty list. Status images, progress and the arrow image
        /// are not set here; UpdateLaunchPadData fills them in.
        /// </summary>
        public LaunchPadDashboardVm(string launchPadDataJson, bool isCollpased)
        {
            SettingsCommand =  new DelegateCommand(OnSettingsCommand);
            CollapseCommand = new DelegateCommand(OnCollapseCommand);
            
            LaunchPadCollection = String.IsNullOrWhiteSpace(launchPadDataJson) ? new ObservableCollection<LaunchPadData>() : JsonConvert.DeserializeObject<ObservableCollection<LaunchPadData>>(launchPadDataJson);
            Collapsed = isCollpased;
            ExpandCollapseToolTip = Collapsed ? "Expand" : "Collapse";
            Version osVersion = Environment.OSVersion.Version;
            // Only OS version 6.1 gets zero padding; every other version pulls items outward by 5
            // on the left and right.
            if (osVersion.Major == 6 && osVersion.Minor == 1)
            {
                ListBoxItemPadding = new Thickness(0);
            }
            else
            {
                ListBoxItemPadding = new Thickness(-5, 0, -5, 0);
            }
        }

        public ObservableCollection<LaunchPadData> LaunchPadCollection { get; set; }

        public DelegateCommand SettingsCommand { get; set; }

        public DelegateCommand CollapseCommand { get; set; }

        public string CollapseShowImagePath { get; set; }

        public bool Collapsed { get; set; }

        public Thickness ListBoxItemPadding { get; set; }

        public double ProgressValue { get; set; }

        public bool IsLaunchPadOnLeft { get; set; }
        /// <summary>
        /// True only when all tasks are done and the pad is expanded, which is why
        /// OnCollapseCommand re-raises it after toggling Collapsed.
        /// </summary>
        public bool IsSetupCompleted
        {
            get
            {
                return this.isSetupCompleted && !Collapsed;
            }
            set
            {
                this.isSetupCompleted =  value;
            }
        }

        public string ExpandCollapseToolTip { get; set; }
        public string ProgressBarToolTip { get; set; }

        public double QuickenSetupTextRotateAngle { get; set; }

        public Thickness QuickenSeupTextMargin { get; set; }
        /// <summary>
        /// Clears and refills the existing collection instead of replacing it, so bindings to
        /// LaunchPadCollection stay attached. Example: tasks [done, open, open] get the images
        /// Completed, First_Incomplete (expanded) and Incomplete, progress 33.33… and the tooltip
        /// "2 of 3 tasks remaining".
        /// </summary>
        public void UpdateLaunchPadData(string launchPadDataJson, bool isLaunchPadOnLeft)
        {
            ObservableCollection<LaunchPadData> requiredLaunchPadData = String.IsNullOrWhiteSpace(launchPadDataJson) ? new ObservableCollection<LaunchPadData>() : JsonConvert.DeserializeObject<ObservableCollection<LaunchPadData>>(launchPadDataJson);
            var completedTask = 0;
            LaunchPadCollection.Clear();
            bool makeNextTaskExpand = false;
            foreach (var item in requiredLaunchPadData)
            {
                item.IsItemExpanded = false;
                item.StatusImage = @"..\..\Common\Resources\Images\Task_Incomplete.png";
                
                if (item.IsCompleted)
                {
                    item.StatusImage = @"..\..\Common\Resources\Images\Task_Completed.png";
                    completedTask++;
                }
                else
                {
                    // makeNextTaskExpand records that the first incomplete task has been seen, so
                    // only that task is expanded and given the distinct image.
                    if (!makeNextTaskExpand)
                    {
                        item.IsItemExpanded = true;
                        item.StatusImage = @"..\..\Common\Resources\Images\Task_First_Incomplete.png";
                        makeNextTaskExpand = true;
                    }
                }

                LaunchPadCollection.Add(item);
            }
            
            // With an empty list this is 0 / 0.0, which is NaN, and the next line sets
            // isSetupCompleted to true because 0 == 0.
            ProgressValue = (completedTask / (double)requiredLaunchPadData.Count) * 100;
            // Writes the backing field directly; the notification for IsSetupCompleted is raised
            // at the end.
            isSetupCompleted = completedTask == requiredLaunchPadData.Count;
            IsLaunchPadOnLeft = isLaunchPadOnLeft;
            // A left-side pad shows Collapse.png when collapsed and Expand.png when expanded, and
            // a right-side pad the reverse, matching OnCollapseCommand. Rotation and margin are
            // set only while collapsed and otherwise keep their last values.
            if (Collapsed)
            {
                CollapseShowImagePath = IsLaunchPadOnLeft ? @"..\..\Common\Resources\Images\Collapse.png" : @"..\..\Common\Resources\Images\Expand.png";
                QuickenSetupTextRotateAngle = IsLaunchPadOnLeft ? 270 : 90;
                QuickenSeupTextMargin = IsLaunchPadOnLeft ? new Thickness(0, 0, 5, 10) : new Thickness(5, 0, 0, 10);
            }
            else
            {
                CollapseShowImagePath = IsLaunchPadOnLeft ? @"..\..\Common\Resources\Images\Expand.png" : @"..\..\Common\Resources\Images\Collapse.png";
            }

            if (isSetupCompleted)
            {
                ProgressBarToolTip = "All tasks completed";
            }
            else
            {
                ProgressBarToolTip = (requiredLaunchPadData.Count - completedTask) + " of " + requiredLaunchPadData.Count + " tasks remaining";
            }
            // With no tasks, the tooltip text is still assigned but not announced.
            if (requiredLaunchPadData.Count != 0)
            {
                this.RaisePropertyChanged(() => ProgressBarToolTip);
            }
            // LaunchPadCollection raises its own change events on Clear and Add. Collapsed,
            // IsLaunchPadOnLeft and ExpandCollapseToolTip are not announced here.
            this.RaisePropertyChanged(() => IsSetupCompleted);
            this.RaisePropertyChanged(() => ProgressValue);
            this.RaisePropertyChanged(() => CollapseShowImagePath);
            this.RaisePropertyChanged(() => QuickenSetupTextRotateAngle);
            this.RaisePropertyChanged(() => QuickenSeupTextMargin);
        }

        /// <summary>
        /// Flips Collapsed and sends the app manager the new state. The tracked event name is
        /// "launchPad;settings:" followed by "expanded" or "collapsed", and the notifications come
        /// last.
        /// </summary>
        private void OnCollapseCommand()
        {
            string launchPadEvent = "launchPad;settings:";
            var iAppManager = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
            if (Collapsed)
            {
                // SetSideBarWidth receives the new collapsed state: false when expanding, true
                // when collapsing.
                iAppManager.SetSideBarWidth(false);
                CollapseShowImagePath = IsLaunchPadOnLeft ? @"..\..\Common\Resources\Images\Expand.png" : @"..\..\Common\Resources\Images\Collapse.png";
                Collapsed = false;
                ExpandCollapseToolTip = "Collapse";
                launchPadEvent += "expanded";
            }
            else
            {
                iAppManager.SetSideBarWidth(true);
                CollapseShowImagePath = IsLaunchPadOnLeft ? @"..\..\Common\Resources\Images\Collapse.png" : @"..\..\Common\Resources\Images\Expand.png";
                Collapsed = true;
                ExpandCollapseToolTip = "Expand";
                // Rotation and margin are refreshed only on collapse, using the same side rules as
                // UpdateLaunchPadData.
                QuickenSetupTextRotateAngle = IsLaunchPadOnLeft ? 270 : 90;
                QuickenSeupTextMargin = IsLaunchPadOnLeft ? new Thickness(0, 0, 5, 10) : new Thickness(5, 0, 0, 10);
                launchPadEvent += "collapsed";
            }
            var behaviourTracker = IoC.Resolve<IBehaviorTracker>("Intuit.Dalvevik.Quicken.Interface.App.IBehaviorTracker");
            behaviourTracker.TrackFeatureEvent(launchPadEvent);
            this.RaisePropertyChanged(() => CollapseShowImagePath);
            this.RaisePropertyChanged(() => ExpandCollapseToolTip);
            this.RaisePropertyChanged(() => Collapsed);
            this.RaisePropertyChanged(() => IsSetupCompleted);
            this.RaisePropertyChanged(() => QuickenSetupTextRotateAngle);
            this.RaisePropertyChanged(() => QuickenSeupTextMargin);
        }

        /// <summary>
        /// Records the settings event first, then shows a new LaunchPadSettings through the shared
        /// dialog helper.
        /// </summary>
        private void OnSettingsCommand()
        {
            var settingsEvent = "launchPad;settings:settings";
            var behaviourTracker = IoC.Resolve<IBehaviorTracker>("Intuit.Dalvevik.Quicken.Interface.App.IBehaviorTracker");
            behaviourTracker.TrackFeatureEvent(settingsEvent);

            UtilityClass.ShowDialog(new LaunchPadSettings());
        }
    }
}
