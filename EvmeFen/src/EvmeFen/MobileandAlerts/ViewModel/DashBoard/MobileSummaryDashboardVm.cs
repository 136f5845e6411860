/*
 * Drives the mobile summary dashboard and the offline subtle message shown on it. On construction
 * it asks the app manager whether a message exists for the mobile-and-web hook. It then fetches
 * the offline messages as JSON and copies the matching message, its link text, link target and
 * dismiss flags into the shared DashboardVm of the MobileandAlertsHelper singleton, which the
 * bound properties read back. Command handlers report the user's choice through McpHelper, open
 * the link, or ask the manager to dismiss the message or open settings windows.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Capabilities.Helper;
using EvmeFen.Mcp;
using EvmeFen.Mcp.Model;
using EvmeFen.MobileandAlerts.Resources.Strings;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Newtonsoft.Json;
using EvmeFen.MobileandAlerts.Utilities;

namespace EvmeFen.MobileandAlerts.ViewModel.DashBoard
{
    internal class MobileSummaryDashboardVm : ViewModelBase
    {
        #region Commands 

        /// <summary>
        /// Gets or Sets Edit Account Setting Command
        /// </summary>
        public DelegateCommand EditAcctSettingCommand { get; set; }

        /// <summary>
        /// Gets or Sets Mobile Alert Settings Command
        /// </summary>
        public DelegateCommand MobileAlertSettingsCommand { get; set; }

        /// <summary>
        /// Gets or sets learn more hyperlink command
        /// </summary>
        public DelegateCommand LearnMoreHyperlinkCommand { get; set; }

        /// <summary>
        /// Gets or sets DoNotShowMessage command
        /// </summary>
        public DelegateCommand DoNotShowMessageCommand { get; set; }

        ///<summary>
        /// Gets or sets Preferences Command
        /// </summary>
        public DelegateCommand PreferencesCommand { get; set; }
        #endregion Commands

        #region Constructor

        /// <summary>
        /// Default Contructor
        /// </summary>
        public MobileSummaryDashboardVm()
        {
            InitializeViewModel();
        }

        #endregion Constructor

        /// <summary>
        /// Initialize View Model
        /// </summary>
        private void InitializeViewModel()
        {
            EditAcctSettingCommand = new DelegateCommand(OnEditAcctSettingBtnClick);
            MobileAlertSettingsCommand = new DelegateCommand(OnMobileAlertSettingsBtnClick);
            LearnMoreHyperlinkCommand = new DelegateCommand(OnLearnMoreHyperlinkClick);
            DoNotShowMessageCommand = new DelegateCommand(OnDoNotShowMessageCommand);
            PreferencesCommand = new DelegateCommand(OnPreferencesCommand);

            // The order matters: ReadMCPOfflineMessage does nothing unless IsMCPMessagePresent is
            // set, and CheckMCPSubtleMessagePresent is what sets it. Passing true also asks the
            // manager to display the message.
            CheckMCPSubtleMessagePresent();
            ReadMCPOfflineMessage(true);
        }
  
        public bool IsMCPSubtleMessagePresent
        {
            get { return MobileandAlertsHelper.Instance.DashboardVm.IsMCPMessagePresent; }
        }

        public string LearnMoreText
        {
            get { return MobileandAlertsHelper.Instance.DashboardVm.LearnMoreLinkText; }
        }

        public bool IsCanUserDismiss
        {
            get { return MobileandAlertsHelper.Instance.DashboardVm.bCanUserDismiss; }
        }

        public bool IsCanUserOptOut
        {
            get { return MobileandAlertsHelper.Instance.DashboardVm.bCanUserOptOut; }
        }

        public bool IsCanUserDismissThis
        {
            get { return MobileandAlertsHelper.Instance.DashboardVm.bCanUserDismissthis; }
        }

        /// <summary>
        /// Unlike the other properties, this one is stored here and filled by
        /// ReadMCPOfflineMessage, and its setter raises no change notification.
        /// </summary>
        public string PreferencesText { get; set; }

        public bool IsAccountSynced
        {
            get { return MobileandAlertsHelper.Instance.DashboardVm.IsAcctSynced;  }
        }

        public bool DisplayZeroDataState
        {
            get { return !MobileandAlertsHelper.Instance.DashboardVm.IsAcctSynced; }
        }

        /// <summary>
        /// Yields 1.0 when the account is synced and 0.3 when it is not.
        /// </summary>
        public double VisibilityRatio
        {
            get { return MobileandAlertsHelper.Instance.DashboardVm.IsAcctSynced ? 1.0 : 0.3; }
        }


        public void RefreshData()
        {
        }

        private void OnEditAcctSettingBtnClick()
        {
            // Track behaviour in-case of Account Settings link is clicked
            IoC.Resolve<Intuit.Dalvevik.Quicken.Capabilities.App.IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker").TrackUserEvent("mwDashboard:accountSettings");

            var manager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            if (manager != null)
            {
                // Synchronizes the mobile account through the manager after the tracking event.
                // When no manager resolves, only the tracking happens.
                manager.SyncMobileAccount();
                RefreshData();
            }
        }

        private void OnMobileAlertSettingsBtnClick()
        {
            var manager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            // The null-conditional call makes this a no-op when the manager cannot be resolved. No
            // tracking event is logged for this command.
            manager?.GetMobileAlertSettings();
        }

        public void ReadMCPOfflineMessage(bool bTrackRemindMeForMCP = false)
        {
            if (MobileandAlertsHelper.Instance.DashboardVm.IsMCPMessagePresent)
            {
                var manager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                // If the manager is missing, mcpMessage is null. An empty result is treated the
                // same way, so the shared state keeps its earlier values.
                var mcpMessage = manager?.GetMCPOfflineMessages();

                if (!string.IsNullOrEmpty(mcpMessage))
                {
                    // JsonConvert maps the JSON into Messages. The job id and status are stored
                    // before any message is matched, even if none matches.
                    Messages messages = JsonConvert.DeserializeObject<Messages>(mcpMessage);
                    MobileandAlertsHelper.Instance.DashboardVm.MCPJobId = messages.JobId;
                    MobileandAlertsHelper.Instance.DashboardVm.MCPStatus = messages.JobStatus;
                    foreach (Message msg in messages.MessagesCollection)
                    {
                        // Only the subtle message for the mobile-and-web hook is used. If several
                        // match, each overwrites the previous one, so the last one in the
                        // collection wins.
                        if(msg.Hook == "MOBILE_AND_WEB" && msg.Type == "SUBTLE_MESSAGE")
                        {
                            MobileandAlertsHelper.Instance.DashboardVm.MCPMessage = msg;
                            // extract link text
                            string msgText = msg.MessageText;
                            // The link text lies between the first '>' and the last '<'. For the
                            // text See <a href="u">More</a>, start falls just after the first '>'
                            // and end at the '<' of </a>, giving More. Without a '>', IndexOf
                            // returns -1 and start becomes 0. When end is not past start, the
                            // earlier LearnMoreLinkText is kept.
                            int start = msgText.IndexOf(">") + 1;
                            int end = msgText.LastIndexOf("<");
                            if (end > start)
                            {
                                MobileandAlertsHelper.Instance.DashboardVm.LearnMoreLinkText = msgText.Substring(start, end - start);
                            }

                            // extract hyperlink
                            Regex rx = new Regex("href=\"(.*)\">");
                            var match = rx.Match(msg.MessageText);
                            if (match.Success)
                            {
                                MobileandAlertsHelper.Instance.DashboardVm.LearnMoreLink = match.Groups[1].Value;
                            }

                            MobileandAlertsHelper.Instance.DashboardVm.IsInProductBrowser = msg.IsInProductBrowser;
                            // The combined flag is true when either the message itself can be
                            // dismissed or its rule group lets the user opt out. The next two
                            // lines keep the separate flags.
                            MobileandAlertsHelper.Instance.DashboardVm.bCanUserDismiss = msg.CanUserDismiss || msg.RuleGroup.CanUserOptOut;
                            MobileandAlertsHelper.Instance.DashboardVm.bCanUserDismissthis = msg.CanUserDismiss;
                            MobileandAlertsHelper.Instance.DashboardVm.bCanUserOptOut = msg.RuleGroup.CanUserOptOut;
                            // Joins the rule group's display name with a fixed resource suffix.
                            PreferencesText = msg.RuleGroup.DisplayName + MobileSummaryDashboardResources.MCP_Message_Preferences;

                            if (bTrackRemindMeForMCP)
                            {
                                // Only when called with true, as the constructor does, is the
                                // manager told to display the message for its hook.
                                manager.DisplayMessage(MobileandAlertsHelper.Instance.DashboardVm.MCPMessage.Hook, string.Empty);
                            }
                        }
                    }
                } 
            }
        }

        public bool CheckMCPSubtleMessagePresent()
        {
            var manager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");

            if (manager != null)
            {
                // The shared flag is updated only when a manager resolves. Otherwise the
                // previously stored value is returned.
                MobileandAlertsHelper.Instance.DashboardVm.IsMCPMessagePresent = manager.IsMCPOfflineMessagePresent("MOBILE_AND_WEB", "SUBTLE_MESSAGE");
            }
            return MobileandAlertsHelper.Instance.DashboardVm.IsMCPMessagePresent;
        }

        // Track RemindMeLater of MCP message when Learn More hyperlink is clicked
        private void OnLearnMoreHyperlinkClick()
        {
            // Relies on MCPMessage having been stored by ReadMCPOfflineMessage, and reports the
            // message's own default remind-me-later state.
            McpHelper.TrackRemindMeLaterAsync(MobileandAlertsHelper.Instance.DashboardVm.MCPMessage.Id, MobileandAlertsHelper.Instance.DashboardVm.MCPMessage.RuleContext, MobileandAlertsHelper.Instance.DashboardVm.MCPMessage.DefaultRemindMeLaterState,
                MobileandAlertsHelper.Instance.DashboardVm.MCPMessage.ReDisplayCount, MobileandAlertsHelper.Instance.DashboardVm.MCPMessage.RuleId, MobileandAlertsHelper.Instance.DashboardVm.MCPMessage.RuleGroup.Name);

            // In-product links go to the manager's browser, without the scheme check applied
            // below.
            if(MobileandAlertsHelper.Instance.DashboardVm.IsInProductBrowser)
            {
                var manager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                if (manager != null)
                {
                    manager.ShowBrowser(MobileandAlertsHelper.Instance.DashboardVm.LearnMoreLink);
                }
            }
            else
            {
                Uri learnMoreUri;
                // Only absolute http or https URIs are passed to Process.Start. Any other link is
                // ignored without a message.
                if (Uri.TryCreate(MobileandAlertsHelper.Instance.DashboardVm.LearnMoreLink, UriKind.Absolute, out learnMoreUri)
                    && (learnMoreUri.Scheme == Uri.UriSchemeHttp || learnMoreUri.Scheme == Uri.UriSchemeHttps))
                {
                    Process.Start(learnMoreUri.AbsoluteUri);
                }
            }
        }

        // Dismiss MCP offline message and track RemindMeLater as false when DoNotShowMessage hyperlink is clicked
        private void OnDoNotShowMessageCommand()
        {
            // Sends the same report as for Learn More, but with remind-me-later forced to false.
            McpHelper.TrackRemindMeLaterAsync(MobileandAlertsHelper.Instance.DashboardVm.MCPMessage.Id, MobileandAlertsHelper.Instance.DashboardVm.MCPMessage.RuleContext, false,
                MobileandAlertsHelper.Instance.DashboardVm.MCPMessage.ReDisplayCount, MobileandAlertsHelper.Instance.DashboardVm.MCPMessage.RuleId, MobileandAlertsHelper.Instance.DashboardVm.MCPMessage.RuleGroup.Name);

            var manager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            if (manager != null)
            {
                // The message is dismissed by its hook and type, and then its hook is also cleared
                // from the offline messages.
                manager.DismissMessage(MobileandAlertsHelper.Instance.DashboardVm.MCPMessage.Hook, MobileandAlertsHelper.Instance.DashboardVm.MCPMessage.Type, String.Empty);
                manager.ClearHookFromOfflineMessages(MobileandAlertsHelper.Instance.DashboardVm.MCPMessage.Hook, MobileandAlertsHelper.Instance.DashboardVm.MCPMessage.Type, String.Empty);
            }
            RefreshData();
        }

        private void OnPreferencesCommand()
        {
            var manager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            if (manager != null)
            {
                // Opens the alerts-and-messages window. No tracking event is logged for this
                // command.
                manager.GetAlertAndMessagesWindow(); 
                RefreshData();
            }
        }
    }
}
