/*
 * Edits the address and display text of one web link in a dialog. The constructor prefills both
 * fields when the link already has a URL. OnNavigateOkCommand validates the two fields and
 * publishes the error messages and flags inherited from WebLinksValidator. Only when both fields
 * pass does it write the values back into the same WebLinksData object, send a tracking event on
 * first-time setup and close the window.
 */
using EvmeFen.WebLinks.Helper;
using EvmeFen.WebLinks.Model;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using EvmeFen.Common.Utility;
using System;
using System.Linq;
using System.Windows;

namespace EvmeFen.WebLinks.ViewModel
{
    class WebSiteLinkSetupPageVM : WebLinksValidator
    {
        private Window _parentWindow;
        private bool _webSiteSetupCompleted;
        private string _webSiteDisplayText;
        private WebLinksData _webSiteLinkData;
        /// <summary>
        /// True when the link already had a URL on opening; this suppresses the tracking event on
        /// OK.
        /// </summary>
        private bool _webSiteMixpanelDataExists;

        /// <summary>
        /// data must be a WebLinksData, or the cast throws InvalidCastException. Assigning
        /// WebSiteDisplayText recomputes the completed flag from the text, so the flag is forced
        /// back to true afterwards when a URL exists.
        /// </summary>
        public WebSiteLinkSetupPageVM(object data, Window parentWindow)
        {
            _parentWindow = parentWindow;
            _webSiteLinkData = (WebLinksData)data;
            _webSiteSetupCompleted = false;
            if (!string.IsNullOrEmpty(_webSiteLinkData.URL))
            {
                WebSiteLink = _webSiteLinkData.URL;
                WebSiteDisplayText = _webSiteLinkData.DisplayText;
                _webSiteSetupCompleted = true;
                _webSiteMixpanelDataExists = true;
            }
            NavigateOkCommand = new DelegateCommand(OnNavigateOkCommand);
            RaisePropertyChanged(() => WebSiteSetupCompleted);
            RaisePropertyChanged(() => WebSiteLink);
            RaisePropertyChanged(() => WebSiteDisplayText);
        }

        public bool WebSiteSetupCompleted { get { return _webSiteSetupCompleted; } set { _webSiteSetupCompleted = value; RaisePropertyChanged(() => WebSiteSetupCompleted); } }

        public string WebSiteLink { set; get; }

        /// <summary>
        /// Setup counts as completed exactly when the display text is non-null and non-empty. Each
        /// assignment recomputes the flag and announces both properties.
        /// </summary>
        public string WebSiteDisplayText { get { return _webSiteDisplayText; } set { _webSiteDisplayText = value; _webSiteSetupCompleted = false; if (!string.IsNullOrEmpty(value)) { _webSiteSetupCompleted = true; } RaisePropertyChanged(() => WebSiteSetupCompleted); RaisePropertyChanged(() => WebSiteDisplayText); } }

        public DelegateCommand NavigateOkCommand { set; get; }

        private void OnNavigateOkCommand()
        {
            // Both error states are reset first, so errors from an earlier attempt disappear once
            // they are fixed.
            LinkErrorMessage = string.Empty;
            ErrorExists_Link = false;

            if (string.IsNullOrEmpty(WebSiteLink) || string.IsNullOrWhiteSpace(WebSiteLink))
            {
                LinkErrorMessage = StringConstants.WebLink_Empty;
                ErrorExists_Link = true;
            }
            else
            {
                // Up to 512 characters are accepted; 513 gives the limit error.
                if (WebSiteLink.Length > 512)
                {
                    LinkErrorMessage = StringConstants.WebLink_ExceedsCharLimit;
                    ErrorExists_Link = true;
                }
            }

            DisplayTexterrorMessage = string.Empty;
            ErrorExists_DisplayText = false;

            if (string.IsNullOrEmpty(WebSiteDisplayText) || string.IsNullOrWhiteSpace(WebSiteDisplayText))
            {
                DisplayTexterrorMessage = StringConstants.DisplayText_Empty;
                ErrorExists_DisplayText = true;
            }
            else
            {
                // Checks run in order and only the first failure is shown: a 70-character text
                // containing '<' reports only the length error.
                if (WebSiteDisplayText.Length > 64)
                {
                    DisplayTexterrorMessage = StringConstants.DisplayText_ExceedsCharLimit;
                    ErrorExists_DisplayText = true;
                }
                else if(WebSiteDisplayText.Contains("<") || WebSiteDisplayText.Contains(">"))
                {
                    DisplayTexterrorMessage = StringConstants.DisplayText_SpecialCharLimit;
                    ErrorExists_DisplayText = true;
                }
            }

            RaisePropertyChanged(() => LinkErrorMessage);
            RaisePropertyChanged(() => DisplayTexterrorMessage);
            RaisePropertyChanged(() => ErrorExists_Link);
            RaisePropertyChanged(() => ErrorExists_DisplayText);

            // Values reach the link only when both fields pass; on any error the dialog stays
            // open.
            if (!ErrorExists_Link && !ErrorExists_DisplayText)
            {
                if (!_webSiteMixpanelDataExists)
                {
                    UtilityClass.TrackEvent(StringConstants.MixPanel_WebsiteSetup);
                }
                _webSiteLinkData.URL = WebSiteLink;
                _webSiteLinkData.DisplayText = WebSiteDisplayText;
                _parentWindow.Close();
            }
        }
    }
}
