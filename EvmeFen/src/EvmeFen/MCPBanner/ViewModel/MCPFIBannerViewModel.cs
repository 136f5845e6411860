/*
 * Shows banner messages tied to a financial institution, using one shared view model reached
 * through the MCPFIBannerHelper singleton. At construction the view model asks the app manager for
 * offline messages as JSON and keeps those with the REGISTER_FI_BASED hook in AllBannerMessages.
 * Refresh copies into BannerMessages the messages whose matched FI identifiers contain the given
 * BID and shows the first. The commands page through them, open the link or preferences, or
 * dismiss. Dismissing and ClearPreferenceMessages remove messages from both lists and from the
 * offline store, then Update redisplays the current index or, once nothing is left, asks the app
 * manager to reload the banner for the stored account.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Garmevo.Interface.App;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.Mcp;
using EvmeFen.Mcp.Model;
using Newtonsoft.Json;
using Garmevo.Interface;

namespace EvmeFen.MCPBanner.ViewModel
{
    // MCP FI Banner helper
    public class MCPFIBannerHelper
    {
        /// <summary>
        /// Created by the static initializer before Instance is first read, so the view model and
        /// its offline message load exist before any caller uses the helper.
        /// </summary>
        private static MCPFIBannerHelper bannerHelper = new MCPFIBannerHelper();

        public static MCPFIBannerHelper Instance
        {
            get
            {
                return bannerHelper;
            }
        }
        private MCPFIBannerHelper()
        {
            MCPFIBannerViewModelInstance = new MCPFIBannerViewModel();
        }

        /// <summary>
        /// The setter is public, so callers can replace the view model that the helper methods
        /// forward to.
        /// </summary>
        public MCPFIBannerViewModel MCPFIBannerViewModelInstance { get; set; }

        // Refresh the message based on the BID for registered FIs
        public void RefreshMCPFIBannerMessage(string BID, ulong hAcct)
        {
            MCPFIBannerViewModelInstance.Refresh(BID, hAcct);
        }

        // Clears banner messages with preferences. String is a comma delimited list of categories to clear
        public void ClearMCPFIBannerPreferenceMessages(string preferences)
        {
            MCPFIBannerViewModelInstance.ClearPreferenceMessages(preferences);
        }
    }

    // MCP Banner view model
    public class MCPFIBannerViewModel : MCPBannerViewModel
    {
        public DelegateCommand MessageHyperLinkCommand { get; set; }
        public DelegateCommand CloseCommand { get; set; }
        public DelegateCommand DoNotShowMessageCommand { get; set; }
        public DelegateCommand PreferencesCommand { get; set; }
        public DelegateCommand PrevCommand { get; set; }
        public DelegateCommand NextCommand { get; set; }
        /// <summary>
        /// Zero-based position in BannerMessages of the message on screen; the navigation and
        /// dismiss handlers keep it in range.
        /// </summary>
        private int CurrentMessageIndex;
        /// <summary>
        /// Every REGISTER_FI_BASED message read at construction, across all institutions;
        /// BannerMessages holds the subset for the current BID.
        /// </summary>
        private Messages AllBannerMessages { get; set; }
        /// <summary>
        /// Account from the last Refresh, reused to reload the banner after its last message is
        /// removed.
        /// </summary>
        private ulong AccountHandle { get; set; }
        public MCPFIBannerViewModel()
        {
            // Close and "do not show" share one handler, so both dismiss the current message the
            // same way.
            CloseCommand = new DelegateCommand(OnDoNotShowMessage);
            DoNotShowMessageCommand = new DelegateCommand(OnDoNotShowMessage);
            PreferencesCommand = new DelegateCommand(OnMessagePreferences);
            PrevCommand = new DelegateCommand(OnPrev);
            NextCommand = new DelegateCommand(OnNext);
            MessageHyperLinkCommand = new DelegateCommand(OnHyperLinkClick);
            CurrentMessageIndex = 0;
            AllBannerMessages = new Messages();
            AllBannerMessages.MessagesCollection = new List<Message>();
            BannerMessages = new Messages();
            BannerMessages.MessagesCollection = new List<Message>();
            AccountHandle = 0;
            // Both collections must exist before this call, because ReadMCPData clears and fills
            // them.
            ReadMCPData();
        }

        /// <summary>
        /// Moves back one message and reports the newly shown rule to the app manager; on the first
        /// message nothing happens.
        /// </summary>
        private void OnPrev()
        {
            if (CurrentMessageIndex > 0)
            {
                CurrentMessageIndex -= 1;
                SetMessage(CurrentMessageIndex);
                IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                if (appManager != null)
                {
                    appManager.DisplayMessage("REGISTER_FI_BASED", CurrentMcpMessage.RuleId);
                }
            }
        }

        private void OnNext()
        {
            // Index 1 of 3 moves to 2; at index 2 the check fails and nothing changes.
            if ((BannerMessages != null) && (CurrentMessageIndex + 1 < BannerMessages.MessagesCollection.Count()))
            {
                CurrentMessageIndex += 1;
                SetMessage(CurrentMessageIndex);
                IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                if (appManager != null)
                {
                    appManager.DisplayMessage("REGISTER_FI_BASED", CurrentMcpMessage.RuleId);
                }
            }
        }

        /// <summary>
        /// Records the dismissal, removes the message from both lists and the offline store, then
        /// shows a neighbour. CurrentMcpMessage still refers to the removed message while the app
        /// manager calls use it.
        /// </summary>
        private void OnDoNotShowMessage()
        {
            if (BannerMessages != null && BannerMessages.MessagesCollection.Count() > 0)
            {
                McpHelper.TrackRemindMeLaterAsync(CurrentMcpMessage.Id, CurrentMcpMessage.RuleContext, false, CurrentMcpMessage.ReDisplayCount, CurrentMcpMessage.RuleId, CurrentMcpMessage.RuleGroup.Name);
                // Removes by index from the shown list and by reference from the full list,
                // because the two lists hold the message at different positions.
                BannerMessages.MessagesCollection.RemoveAt(CurrentMessageIndex);
                AllBannerMessages.MessagesCollection.Remove(CurrentMcpMessage);
                IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                if (appManager != null)
                {
                    appManager.DismissMessage("REGISTER_FI_BASED", "", CurrentMcpMessage.RuleId);
                    appManager.ClearHookFromOfflineMessages("REGISTER_FI_BASED", "", CurrentMcpMessage.RuleId);
                }

                // If the last item was removed, step back: with 3 messages at index 2, the count
                // drops to 2 and the index becomes 1. Removing the only message makes it -1, and
                // Update then reloads the banner instead of showing a message.
                if (CurrentMessageIndex == BannerMessages.MessagesCollection.Count())
                {
                    CurrentMessageIndex--;
                }
                Update();
            }
        }

        private void OnMessagePreferences()
        {
            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            if (appManager != null)
            {
                appManager.GetAlertAndMessagesWindow();
            }
        }

        /// <summary>
        /// Tracks the click first, then opens the URL in the app's own browser or, if the message
        /// does not ask for that, through the system. A blank URL does nothing.
        /// </summary>
        private void OnHyperLinkClick()
        {
            if (!String.IsNullOrWhiteSpace(MessageHyperLinkUrl))
            {
                McpHelper.TrackRemindMeLaterAsync(CurrentMcpMessage.Id, CurrentMcpMessage.RuleContext, CurrentMcpMessage.DefaultRemindMeLaterState, CurrentMcpMessage.ReDisplayCount, CurrentMcpMessage.RuleId, CurrentMcpMessage.RuleGroup.Name);
                if (CurrentMcpMessage.IsInProductBrowser == true)
                {
                    IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                    if (appManager != null)
                    {
                        appManager.ShowBrowser(MessageHyperLinkUrl);
                    }
                }
                else
                {
                    Uri linkUri;
                    // Outside the in-product browser, only absolute http or https URLs are
                    // started; anything else is ignored.
                    if (Uri.TryCreate(MessageHyperLinkUrl, UriKind.Absolute, out linkUri) &&
                        (linkUri.Scheme == Uri.UriSchemeHttp || linkUri.Scheme == Uri.UriSchemeHttps))
                    {
                        System.Diagnostics.Process.Start(linkUri.AbsoluteUri);
                    }
                }
            }

        }

        /// <summary>
        /// Appends to BannerMessages, so the caller must clear it first, as Refresh does. A message
        /// matches when BID appears in any of its three identifier lists.
        /// </summary>
        private void GetMessagesForBID(String BID)
        {
            if (AllBannerMessages.MessagesCollection.Count() > 0)
            {
                BannerMessages.JobId = AllBannerMessages.JobId;
                BannerMessages.JobStatus = AllBannerMessages.JobStatus;
                foreach (Message message in AllBannerMessages.MessagesCollection)
                {
                    if (message.Hook == "REGISTER_FI_BASED")
                    {
                        if (CheckFIDExists(BID, message.MatchedFICollection.FIIdentifiers) ||
                            CheckFIDExists(BID, message.MatchedFICollection.DCFIIdentifiers) ||
                            CheckFIDExists(BID, message.MatchedFICollection.EWCFIIdentifiers))
                        {
                            BannerMessages.MessagesCollection.Add(message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses an exact, case-sensitive match; a null list counts as no match.
        /// </summary>
        private Boolean CheckFIDExists(String BID, List<String> lstFIIndetifiers)
        {
            if (lstFIIndetifiers != null)
            {
                if (lstFIIndetifiers.Exists(x => x.Equals(BID)))
                    return true;
                else
                    return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Reads once from the app manager; if it cannot be resolved or returns no text, both lists
        /// stay empty.
        /// </summary>
        private void ReadMCPData()
        {
            ResetMessages();
            string strBanner = string.Empty;
            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            strBanner = appManager?.GetMCPOfflineMessages();
            if (!string.IsNullOrEmpty(strBanner))
            {
                // The job id and status are copied so that GetMessagesForBID can pass them on to
                // the shown list.
                var messages = JsonConvert.DeserializeObject<Messages>(strBanner);
                AllBannerMessages.JobId = messages.JobId;
                AllBannerMessages.JobStatus = messages.JobStatus;
                foreach (Message message in messages.MessagesCollection)
                {
                    if (message.Hook == "REGISTER_FI_BASED")
                    {
                        AllBannerMessages.MessagesCollection.Add(message);
                    }
                }
            }
        }

        private void ResetMessages()
        {
            AllBannerMessages.MessagesCollection.Clear();
            BannerMessages.MessagesCollection.Clear();
        }

        /// <summary>
        /// Runs after removals. With nothing left, the app manager reloads the banner for
        /// AccountHandle; otherwise the message at the current index is shown again so the view
        /// reflects the removal.
        /// </summary>
        private void Update()
        {
            if (BannerMessages.MessagesCollection.Count() == 0)
            {
                IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                if (appManager != null)
                {
                    appManager.ReloadFIRegisterBanner(AccountHandle);
                }
            }
            else
            {
                if (CurrentMessageIndex >= 0)
                {
                    SetMessage(CurrentMessageIndex);
                }
            }

        }

        /// <summary>
        /// Replaces the shown messages with those for BID and displays the first. When none match,
        /// the list stays empty and the banner properties keep their earlier values.
        /// </summary>
        public void Refresh(String BID, ulong hAcct)
        {
            if (BannerMessages != null)
            {
                AccountHandle = hAcct;
                BannerMessages.MessagesCollection.Clear();
                GetMessagesForBID(BID);
                if (BannerMessages.MessagesCollection.Count() > 0)
                {
                    CurrentMessageIndex = 0;
                    SetMessage(CurrentMessageIndex);
                    IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                    if (appManager != null)
                    {
                        appManager.DisplayMessage("REGISTER_FI_BASED", CurrentMcpMessage.RuleId);
                    }
                }
            }
        }

        /// <summary>
        /// Dismisses every loaded message whose rule group name is in the comma-separated list and
        /// removes it from both lists and from the offline store.
        /// </summary>
        public void ClearPreferenceMessages(string preferences)
        {
            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            String[] rulegroups = preferences.Split(new char[] { ',' });
            List<Message> lstMessages = new List<Message>();
            if (AllBannerMessages != null)
            {
                if (AllBannerMessages.MessagesCollection.Count() > 0)
                {
                    foreach (Message message in AllBannerMessages.MessagesCollection)
                    {
                        if (rulegroups.Contains(message.RuleGroup.Name))
                        {
                            lstMessages.Add(message);
                            if (appManager != null)
                            {
                                appManager.DismissMessage("REGISTER_FI_BASED", "", message.RuleId);
                            }
                            if (appManager != null)
                            {
                                appManager.ClearHookFromOfflineMessages("REGISTER_FI_BASED", "", message.RuleId);
                            }
                        }
                    }
                }

                // Matches are collected first and removed afterwards, because the full list is
                // enumerated by the loop above. The index returns to 0 when messages remain; if
                // none remain, Update reloads the banner.
                if (lstMessages.Count() > 0)
                {
                    BannerMessages.MessagesCollection.RemoveAll(lstMessages.Contains);
                    AllBannerMessages.MessagesCollection.RemoveAll(lstMessages.Contains);
                    if (BannerMessages.MessagesCollection.Count > 0)
                    {
                        CurrentMessageIndex = 0;
                    }

                }
            }
            // Runs whether or not anything was removed, so the current message is redrawn or an
            // empty banner is reloaded.
            Update();
        }
    }
}
