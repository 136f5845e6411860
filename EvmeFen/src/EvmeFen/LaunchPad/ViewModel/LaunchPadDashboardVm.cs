/*
 * Backs the sidebar launchpad checklist: it holds the task items, progress, tooltips and collapse
 * state that the view binds to. The constructor fills LaunchPadCollection from JSON and sets the
 * initial collapsed state. UpdateLaunchPadData later rebuilds the list, counts completed tasks,
 * expands the first incomplete one and raises change notifications. Live-chat entries are kept out
 * of the checklist and only set LiveChatEnabled. The collapse command flips Collapsed and resizes
 * the sidebar through the app manager. Because LiveChatEnabled and IsSetupCompleted read false
 * while collapsed, both are re-notified after each toggle.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Newtonsoft.Json;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.Common.Utility;
using EvmeFen.LaunchPad.Model;
using EvmeFen.LaunchPad.Views;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Garmevo.Interface.App;

namespace EvmeFen.LaunchPad.ViewModel
{
    /// <summary>
    /// Represents launchpad view model
    /// </summary>
    public class LaunchPadDashboardVm : ViewModelBase
    {
        #region Private Data
        private bool isSetupCompleted;
        private bool liveChatEnabled;
        #endregion Private Data

        #region Construction/Destruction
        public LaunchPadDashboardVm(string launchPadDataJson, bool isCollpased)
        {
            SettingsCommand = new DelegateCommand(OnSettingsCommand);
            LiveChatCommand = new DelegateCommand(OnLiveChatCommand);
            CollapseCommand = new DelegateCommand(OnCollapseCommand);

            // Null, empty or whitespace JSON yields an empty collection, so UpdateLaunchPadData's
            // later Clear has a list to work on.
            if (!string.IsNullOrWhiteSpace(launchPadDataJson))
            {
                LaunchPadCollection = JsonConvert.DeserializeObject<ObservableCollection<LaunchPadData>>(launchPadDataJson);
            }
            else
            {
                LaunchPadCollection = new ObservableCollection<LaunchPadData>();
            }

            Collapsed = isCollpased;
            // The tooltip names the action the button would take, so a collapsed pad shows
            // "Expand".
            ExpandCollapseToolTip = Collapsed ? "Expand" : "Collpase";
            
            Version os = Environment.OSVersion.Version;

            // Version 6.1 is Windows 7; there items get zero padding, while other versions get -5
            // on the left and right.
            if (os.Major == 6 && os.Minor == 1)
            {
                ListBoxItemPadding = new Thickness(0);
            }
            else
            {
                ListBoxItemPadding = new Thickness(-5, 0, -5, 0);
            }
        }
        #endregion Construction/Destruction
        
        #region Properties
        /// <summary>
        /// Launchpad checklist items
        /// </summary>
        public ObservableCollection<LaunchPadData> LaunchPadCollection { get; set; }

        
        /// <summary>
        /// Command to open launchpad settings
        /// </summary>
        public DelegateCommand SettingsCommand { get; set; }

        /// <summary>
        /// Command to open live chat
        /// </summary>
        public DelegateCommand LiveChatCommand { get; set; }

        /// <summary>
        /// Command to collapse/expand launchpad
        /// </summary>
        public DelegateCommand CollapseCommand { get; set; }

        /// <summary>
        /// Which image is shown depends on both Collapsed and IsLaunchPadOnLeft, and it is set in
        /// UpdateLaunchPadData and OnCollapseCommand.
        /// </summary>
        public string CollapseShowImagePath { get; set; }

        /// <summary>
        /// Auto-property with no notification in its setter, so OnCollapseCommand raises it
        /// explicitly after changing it.
        /// </summary>
        public bool Collapsed { get; set; }

        /// <summary>
        /// Property to change listBoxItem padding based on OS version. Its improper in Win7
        /// product levels
        /// </summary>
        public Thickness ListBoxItemPadding { get; set; }

        /// <summary>
        /// Launchpad complete progress value
        /// </summary>
        public double ProgressValue { get; set; }

        /// <summary>
        /// Launchpad live chat controll visibility
        /// </summary>
        public bool LiveChatEnabled 
        {
            get
            {
                // Masked by Collapsed whatever was stored, so a change to Collapsed needs a
                // LiveChatEnabled notification too.
                return liveChatEnabled && !Collapsed;
            }
            set
            {
                liveChatEnabled = value;
            }
        }

        /// <summary>
        /// Taken from the caller in UpdateLaunchPadData and used to mirror the collapse image, text
        /// rotation and margin between the two sides.
        /// </summary>
        public bool IsLaunchPadOnLeft { get; set; }

        /// <summary>
        /// Launchpad setup completed
        /// </summary>
        public bool IsSetupCompleted 
        {
            get
            {
                // Masked by Collapsed in the same way as LiveChatEnabled; UpdateLaunchPadData
                // writes the backing field directly.
                return isSetupCompleted && !Collapsed;
            }
            set
            {
                this.isSetupCompleted = value;
            }
        }

        public string ExpandCollapseToolTip { get; set; }

        public string ProgressBarToolTip { get; set; }

        /// <summary>
        /// Rotation angle for GarmevoSetup Text, which depends on window
        /// position
        /// </summary>
        public double GarmevoSetupTextRotateAngle { get; set; }

        /// <summary>
        /// GarmevoSetup margin which depends on window position
        /// </summary>
        public Thickness GarmevoSeupTextMargin { get; set; }
        #endregion Item Properties

        #region Public Method

        /// <summary>
        /// Set launchpad user data
        /// </summary>
        public void UpdateLaunchPadData(string launchPadDataJson, bool isLaunchPadOnLeft)
        {
            // Null JSON is swapped for an empty string, and a null result from deserializing is
            // replaced by an empty list, so the loop and the counts below run on zero items.
            ObservableCollection<LaunchPadData> launchPadCollection = JsonConvert.DeserializeObject<ObservableCollection<LaunchPadData>>(launchPadDataJson ?? string.Empty) ?? new ObservableCollection<LaunchPadData>();

            int completedTask = 0;
            // The bound collection is cleared and refilled rather than replaced, so views see the
            // change through its collection-change events without LaunchPadCollection being
            // re-raised.
            LaunchPadCollection.Clear();

            bool firstTask = false;
            int liveChatTask = 0;

            // The app preference is read once per update; only a value of 1 turns on
            // auto-expanding the "Pay Bill" item.
            bool isAutoExpandLaunchPadQbmOn = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").GetExapndLauchPadQBMFeaturePreference() == 1;
            foreach (LaunchPadData item in launchPadCollection)
            {
                //Set flags to exclude livechat item from check list items
                if (item.IsLiveChatFeature)
                {
                    // Live-chat entries are counted so that totalTasks excludes them, and they are
                    // left out of the visible list; if several appear, the last one sets
                    // LiveChatEnabled.
                    liveChatTask++;
                    LiveChatEnabled = item.LiveChatEnabled;
                    continue;
                }

                //Reset flags
                item.IsItemExpanded = false;

                //Set status image
                item.StatusImage = "..\\..\\Common\\Resources\\Images\\Task_Incomplete.png";

                // Example: items [done, open, open] give completedTask 1, and only the second item
                // is expanded and given the first-incomplete image; the third keeps the plain
                // incomplete image.
                if (item.IsCompleted)
                {
                    item.StatusImage = "..\\..\\Common\\Resources\\Images\\Task_Completed.png";
                    completedTask++;
                }
                else if (!firstTask)
                {
                    item.IsItemExpanded = true;
                    item.StatusImage = "..\\..\\Common\\Resources\\Images\\Task_First_Incomplete.png";
                    firstTask = true;
                }

                // With the preference on, an item whose HeaderText is "Pay Bill" is expanded
                // whether complete or not. Setting firstTask also stops any later incomplete item
                // from getting the first-incomplete treatment.
                if (isAutoExpandLaunchPadQbmOn)
                {
                    if (item.HeaderText.CompareTo("Pay Bill") == 0)
                    {
                        item.IsItemExpanded = true;
                        firstTask = true;
                    }
                }	
				
                LaunchPadCollection.Add(item);
            }

            // Actual checklist items count
            int totalTasks = launchPadCollection.Count - liveChatTask;

            //Set progress percent
            ProgressValue = (double)completedTask / totalTasks * 100;
            // Example: 5 items with 1 live-chat entry and 3 completed give totalTasks 4,
            // ProgressValue 75 and setup not completed. With no checklist items, 0/0 makes
            // ProgressValue NaN and setup counts as completed, since 0 equals 0.
            isSetupCompleted = (completedTask == totalTasks);

            //Set launchpad position in sidebar
            IsLaunchPadOnLeft = isLaunchPadOnLeft;

            //Position based properties
            if (Collapsed)
            {
                // For the same side, the collapsed and expanded states pick opposite images.
                // Rotation and margin are recomputed only when collapsed: 270 degrees with a right
                // margin of 5 on the left, or 90 degrees with a left margin of 5 on the right,
                // plus 10 at the bottom.
                CollapseShowImagePath = IsLaunchPadOnLeft ? "..\\..\\Common\\Resources\\Images\\Collapse.png" : "..\\..\\Common\\Resources\\Images\\Expand.png";

                //position based transform
                GarmevoSetupTextRotateAngle = (IsLaunchPadOnLeft) ? 270 : 90;
                GarmevoSeupTextMargin = (IsLaunchPadOnLeft) ? new Thickness(0, 0, 5, 10) : new Thickness(5, 0, 0, 10);
            }
            else
            {
                CollapseShowImagePath = IsLaunchPadOnLeft ? "..\\..\\Common\\Resources\\Images\\Expand.png" : "..\\..\\Common\\Resources\\Images\\Collapse.png";
            }

            if (isSetupCompleted) 
            {
                ProgressBarToolTip = "All tasks completed";
            }
            else 
            {
                // Example: 4 tasks with 3 completed give "1 of 4 tasks remaining".
                ProgressBarToolTip = (totalTasks - completedTask) + " of " + totalTasks +
                    " tasks remaining";
            }

            // The tooltip change is announced only when there is at least one checklist task,
            // while the notifications below are always raised.
            if (totalTasks != 0)
            {
                RaisePropertyChanged(() => ProgressBarToolTip);
            }

            // These properties have plain setters, so the explicit notifications here are what
            // refresh the bindings. IsSetupCompleted is raised through its getter, which applies
            // the Collapsed mask.
            RaisePropertyChanged(() => IsSetupCompleted);
            RaisePropertyChanged(() => ProgressValue);

            //Notify launchpad image
            RaisePropertyChanged(() => CollapseShowImagePath);

            //position based propeties
            RaisePropertyChanged(() => GarmevoSetupTextRotateAngle);
            RaisePropertyChanged(() => GarmevoSeupTextMargin);

            //Notify live chat button visibility
            RaisePropertyChanged(() => LiveChatEnabled);
        }
        #endregion Public Methods

        #region Command Handlers

        /// <summary>
        /// Collapse/expnad sidebar launchpad
        /// </summary>
        private void OnCollapseCommand()
        {
            // The event string becomes "launchPad;settings:" plus "expanded" or "collapsed" and is
            // sent to the behavior tracker after the toggle.
            string trackString = "launchPad;settings:";

            IQWAppManager appInstance = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            if (Collapsed)
            {
                // Expanding passes false to SetSideBarWidth and collapsing passes true, mirroring
                // the new Collapsed value. Rotation and margin are recomputed only on the collapse
                // path.
                appInstance.SetSideBarWidth(false);
                CollapseShowImagePath = IsLaunchPadOnLeft ? "..\\..\\Common\\Resources\\Images\\Expand.png" : "..\\..\\Common\\Resources\\Images\\Collapse.png";
                Collapsed = false;
                ExpandCollapseToolTip = "Collapse";

                trackString = trackString + "expanded";
            }
            else
            {
                appInstance.SetSideBarWidth(true);
                CollapseShowImagePath = IsLaunchPadOnLeft ? "..\\..\\Common\\Resources\\Images\\Collapse.png" : "..\\..\\Common\\Resources\\Images\\Expand.png";
                Collapsed = true;
                ExpandCollapseToolTip = "Expand";

                //position based transform
                GarmevoSetupTextRotateAngle = (IsLaunchPadOnLeft) ? 270 : 90;
                GarmevoSeupTextMargin = (IsLaunchPadOnLeft) ? new Thickness(0, 0, 5, 10) : new Thickness(5, 0, 0, 10);

                trackString = trackString + "collapsed";
            }

            //Track user behavior
            IBehaviorTracker m_QWBehaviorTracker = IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
            m_QWBehaviorTracker.TrackFeatureEvent(trackString);

            //Notify collapse/expand controll visibility
            RaisePropertyChanged(() => CollapseShowImagePath);
            RaisePropertyChanged(() => ExpandCollapseToolTip);
            // Collapsed is raised together with IsSetupCompleted and LiveChatEnabled below because
            // both of those getters depend on it.
            RaisePropertyChanged(() => Collapsed);

            RaisePropertyChanged(() => IsSetupCompleted);

            //position based propeties
            RaisePropertyChanged(() => GarmevoSetupTextRotateAngle);
            RaisePropertyChanged(() => GarmevoSeupTextMargin);

            //Notify live chat button visibility
            RaisePropertyChanged(() => LiveChatEnabled);
        }

        /// <summary>
        /// Handle settings controll
        /// </summary>
        private void OnSettingsCommand()
        {
            //Track user behavior
            string trackString = "launchPad;settings:settings";
            // The event is tracked before the dialog opens, so it is recorded however the dialog
            // is closed.
            IBehaviorTracker m_QWBehaviorTracker = IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
            m_QWBehaviorTracker.TrackFeatureEvent(trackString);

            LaunchPadSettings settingWindow = new LaunchPadSettings();
            EvmeFen.Common.Utility.UtilityClass.ShowDialog(settingWindow);
        }

        /// <summary>
        /// Handle live chat controll
        /// </summary>
        private void OnLiveChatCommand()
        {
            IQWAppManager appInstance = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            // Live chat is opened by handing a menu item ID to the app manager rather than from
            // within this view model.
            appInstance.HandleMenuItem(6720);
        }

        #endregion Command Handlers
    }
}
