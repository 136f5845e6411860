/*
 * Keeps one app-wide banner view model behind a singleton helper and shows a paged banner built
 * from offline MCP messages. The view model asks the app manager for the offline message JSON and
 * keeps only messages hooked to APP_WIDE_BANNER. It then shows the message at CurrentMessageIndex
 * through the inherited SetMessage. Its commands page through the list, dismiss the current
 * message, open preferences or follow the message link, and each reaches the app manager through
 * IoC. Update runs after every removal: it switches the banner off when the list is empty, and
 * otherwise re-selects the current message.
 */
using Intuit.Dalvevik.Services.Mixpanel;
using Newtonsoft.Json;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.Mcp.Model;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using EvmeFen.Mcp;
using CyroLix;
using CyroLix.SubscriptionInfo;
using EvmeFen.MessageQueue;

namespace EvmeFen.MCPBanner.ViewModel
{
    public class MCPBannerHelper
    {
        #region Singleton
        /// <summary>
        /// Built by the static initializer. Its constructor creates the view model, and that
        /// constructor calls Refresh, so the first use of Instance already reads the offline
        /// messages.
        /// </summary>
        static MCPBannerHelper bannerHelper = new MCPBannerHelper();

        /// <summary>
        /// The instance property to refer the singleton instantiation
        /// </summary>
        public static MCPBannerHelper Instance
        {
            get
            {
                return bannerHelper;
            }
        }
        #endregion
        #region Constructor
        private MCPBannerHelper()
        {
            MCPAppBannerViewModelInstance = new MCPAppBannerViewModel();
        }
        #endregion

        /// <summary>
        /// Views read this when they are constructed, so assigning a new view model later does not
        /// rebind views that already exist.
        /// </summary>
        public MCPAppBannerViewModel MCPAppBannerViewModelInstance { get; set; }
        
        public void RefreshMCPAppBannerMessage()
        {
            MCPAppBannerViewModelInstance.Refresh();
        }


        public void ClearMCPAppBannerPreferenceMessages(string preferences)
        {
            MCPAppBannerViewModelInstance.ClearPreferenceMessages(preferences);
        }
    }

    public class MCPAppBannerViewModel : MCPBannerViewModel
    {
        #region Public properties

        public DelegateCommand MessageHyperLinkCommand { get; set; }
        public DelegateCommand CloseCommand { get; set; }
       
        public DelegateCommand DoNotShowMessageCommand { get; set; }
        public DelegateCommand PreferencesCommand { get; set; }
        public DelegateCommand PrevCommand { get; set; }
        public DelegateCommand NextCommand { get; set; }

        #endregion

        /// <summary>
        /// Static, so every instance shares it, and each constructor resets it to 0. Prev and Next
        /// change it before checking, so it can sit at -1 or at the count. Dismissal clamps it, and
        /// Update checks that it is not negative before using it.
        /// </summary>
        private static int CurrentMessageIndex = 0;

        /// <summary>
        /// CTOR of MCPAppBannerViewModel
        /// </summary>
        public MCPAppBannerViewModel()
        {
            // Close and do-not-show run the same dismissal, so closing the banner also removes the
            // message.
            CloseCommand = new DelegateCommand(OnDoNotShowMessage);
            DoNotShowMessageCommand = new DelegateCommand(OnDoNotShowMessage);
            PreferencesCommand = new DelegateCommand(OnMessagePreferences);
            PrevCommand = new DelegateCommand(OnPrev);
            NextCommand = new DelegateCommand(OnNext);
            MessageHyperLinkCommand = new DelegateCommand(OnHyperLinkClick);
            CurrentMessageIndex=0;
            //Initialize banner message variable
            BannerMessages = new Mcp.Model.Messages();
            // The list must exist before Refresh, because ReadMCPData clears and refills it rather
            // than creating it.
            BannerMessages.MessagesCollection = new List<Message>();
            Refresh();
        }

        private void OnPrev()
        {
            // Decrements first: pressing Prev at index 0 leaves the index at -1 and changes
            // nothing on screen.
            CurrentMessageIndex--;
            if(CurrentMessageIndex >=0)
            {
                SetMessage(CurrentMessageIndex);
                // Passes the hook and the newly shown message's rule id to the app manager's
                // DisplayMessage.
                IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager") as IQWAppManager;
                appManager?.DisplayMessage("APP_WIDE_BANNER", CurrentMcpMessage.RuleId);
               
            }
        }

        private void OnNext()
        {
            // Increments first; past the last message nothing is shown, and the index stays at the
            // count.
            CurrentMessageIndex++;
            if(BannerMessages !=null && CurrentMessageIndex < BannerMessages.MessagesCollection.Count())
            {
                SetMessage(CurrentMessageIndex);
                IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager") as IQWAppManager;
                appManager?.DisplayMessage("APP_WIDE_BANNER", CurrentMcpMessage.RuleId);

            }
        }

        private void OnDoNotShowMessage()
        {
            if (BannerMessages != null && BannerMessages.MessagesCollection.Count() > 0)
            {               
                // Tracked with remind-me-later set to false before the message leaves the list.
                McpHelper.TrackRemindMeLaterAsync(CurrentMcpMessage.Id, CurrentMcpMessage.RuleContext, false, CurrentMcpMessage.ReDisplayCount, CurrentMcpMessage.RuleId, CurrentMcpMessage.RuleGroup.Name);
                //remove current message from Messages collection if AppWide is selected
                CurrentMessageIndex = Math.Max(0, Math.Min(CurrentMessageIndex, BannerMessages.MessagesCollection.Count() - 1));
                // Example with three messages and index 2: RemoveAt(2) leaves two, the index then
                // equals the count, so it drops to 1, the new last message. Removing the only
                // message leaves the index at -1.
                BannerMessages.MessagesCollection.RemoveAt(CurrentMessageIndex);
                if(CurrentMessageIndex == BannerMessages.MessagesCollection.Count())
                {
                    CurrentMessageIndex--;
                }
                //remove matching message from app cache,expire and delte from SQL Lite DB
                IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager") as IQWAppManager;
                // Dismiss and clear-hook run after the list removal but before Update selects the
                // next message.
                appManager?.DismissMessage("APP_WIDE_BANNER", "", CurrentMcpMessage.RuleId); //RuleId
                appManager?.ClearHookFromOfflineMessages("APP_WIDE_BANNER", "", CurrentMcpMessage.RuleId);
                Update();
            }
        }

        private void OnMessagePreferences()
        {
            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager") as IQWAppManager;
            appManager?.GetAlertAndMessagesWindow();
        }

        private void OnHyperLinkClick()
        {
            // Does nothing when the link is empty or whitespace. Tracking uses the message's own
            // default remind-me-later state.
            if (!String.IsNullOrWhiteSpace(MessageHyperLinkUrl))
            {
                McpHelper.TrackRemindMeLaterAsync(CurrentMcpMessage.Id, CurrentMcpMessage.RuleContext, CurrentMcpMessage.DefaultRemindMeLaterState, CurrentMcpMessage.ReDisplayCount, CurrentMcpMessage.RuleId, CurrentMcpMessage.RuleGroup.Name);
                if (CurrentMcpMessage.IsInProductBrowser)
                {
                    IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager") as IQWAppManager;
                    appManager?.ShowBrowser(MessageHyperLinkUrl);
                }
                else
                {
                    Uri messageUri;
                    // External links open only for absolute http or https URIs, through
                    // Process.Start with the system's default handler. Any other scheme, or a
                    // relative URL, is ignored.
                    if (Uri.TryCreate(MessageHyperLinkUrl, UriKind.Absolute, out messageUri) &&
                        (messageUri.Scheme == Uri.UriSchemeHttp || messageUri.Scheme == Uri.UriSchemeHttps))
                    {
                        Process.Start(messageUri.AbsoluteUri);
                    }
                }
            }
        }

        /// <summary>
        /// This function reads the Calls MCP Offline Message for App Wide Message and Form will be generated based on that.
        /// </summary>
        private void ReadMCPData()
        {
            // Clears first so repeated refreshes do not duplicate messages. If the app manager is
            // missing or returns null or empty, the list stays empty.
            ResetMessages();

            string strappWideBannerMsg = string.Empty;    
            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager") as IQWAppManager;
            strappWideBannerMsg = appManager?.GetMCPOfflineMessages();

            if (!string.IsNullOrEmpty(strappWideBannerMsg))
            {

                Mcp.Model.Messages Messages = JsonConvert.DeserializeObject<Mcp.Model.Messages>(strappWideBannerMsg);

                // Only the job id and status are copied; the existing list object is kept and
                // refilled.
                BannerMessages.JobId = Messages.JobId;
                BannerMessages.JobStatus = Messages.JobStatus;

                foreach (var message in Messages.MessagesCollection)
                {   
                    // Exact, case-sensitive match. Example: a payload with three messages, two of
                    // them hooked to APP_WIDE_BANNER, leaves two in the banner.
                    if(message.Hook== "APP_WIDE_BANNER")
                    {
                        BannerMessages.MessagesCollection.Add(message);
                    }
                    
                }
            }
         }

        private void ResetMessages()
        {
            BannerMessages.MessagesCollection.Clear();           
        }

        private void Update()
        {
           
            // Empty list: the app-wide banner is switched off and reloaded through the app
            // manager.
            if (BannerMessages.MessagesCollection.Count() == 0)
            {
                var appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                if (null != appManager)
                {
                    appManager.SetAppWideBanner(false);
                    appManager.ReloadAppWideBanner(false);
                }
            }
            else
            {
               // A negative index left by Prev is not passed to SetMessage.
               if( CurrentMessageIndex>=0)
                {
                    SetMessage(CurrentMessageIndex);
                }
            }
        }

        public void Refresh()
        {
            // Re-reads the list and shows the message at the current index, which is not reset
            // here, then reports it as displayed.
            ReadMCPData();
            if (BannerMessages != null && BannerMessages.MessagesCollection.Count() > 0)
            {
                SetMessage(CurrentMessageIndex);
                //display message
                IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager") as IQWAppManager;
                appManager?.DisplayMessage("APP_WIDE_BANNER", CurrentMcpMessage.RuleId);
            }
        }

        public void ClearPreferenceMessages(string preferences)
        {
            // Names are split on commas without trimming, so "A, B" matches rule group "A" but not
            // "B". A null argument throws here before anything changes.
            var prefUpdated = preferences.Split(',');
            List<Message> CleareMessages = new List<Message>();
            if (BannerMessages != null)
            {
                if (BannerMessages.MessagesCollection.Count() > 0)
                {
                    // Matches are collected first and removed afterwards, because removing from
                    // the list while enumerating it would throw.
                    foreach (var message in BannerMessages.MessagesCollection)
                    {
                        if (prefUpdated.Contains(message.RuleGroup.Name))
                        {
                            CleareMessages.Add(message);
                        }
                    }
                }

                if (CleareMessages.Count() > 0)
                {
                    var bMessages = BannerMessages.MessagesCollection;
                    bMessages.RemoveAll(CleareMessages.Contains);
                    // The index returns to 0 only when something was removed and messages remain.
                    if(BannerMessages.MessagesCollection.Count >0)
                    {
                        CurrentMessageIndex = 0;
                    }                    
                }
            }
           
            // Runs even when nothing matched, so the current message is set again or the banner is
            // switched off.
            Update();
        }

    }
}
