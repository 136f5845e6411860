/*
 * Edits the review link's address and display text in a dialog. A link without a URL starts with a
 * default display text; otherwise both fields are prefilled from the link. OnNavigateOkCommand
 * validates both fields through the WebLinksValidator error properties. When both pass, it writes
 * them into the passed WebLinksData, tracks first-time setup and closes the window.
 */
using EvmeFen.Common.Utility;
using EvmeFen.WebLinks.Helper;
using EvmeFen.WebLinks.Model;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System;
using System.Linq;
using System.Windows;

namespace EvmeFen.WebLinks.ViewModel
{
    class YelpSetupPageVM : WebLinksValidator
    {
        private Window _parentWindow;
        private bool _yelpSetupCompleted;
        private string _yelpDisplayText;
        private WebLinksData _yelpLinkData;
        /// <summary>
        /// Set when the link had a URL on opening; only links without one send the tracking event
        /// on OK.
        /// </summary>
        private bool _yelpMixpanelDataExists;

        /// <summary>
        /// data must be a WebLinksData, or the cast throws. Because the display text setter derives
        /// the completed flag from the text, a non-empty default already counts as completed.
        /// </summary>
        public YelpSetupPageVM(object data, Window parentWindow)
        {
            _parentWindow = parentWindow;
            _yelpLinkData = (WebLinksData)data;
            _yelpSetupCompleted = false;
            if (!string.IsNullOrEmpty(_yelpLinkData.URL))
            {
                YelpLink = _yelpLinkData.URL;
                YelpDisplayText = _yelpLinkData.DisplayText;
                _yelpSetupCompleted = true;
                _yelpMixpanelDataExists = true;
            }
            else
            {
                YelpDisplayText = StringConstants.Yelp_Default_DisplayText;
            }
            NavigateOkCommand = new DelegateCommand(OnNavigateOkCommand);
            RaisePropertyChanged(() => YelpSetupCompleted);
            RaisePropertyChanged(() => YelpLink);
            RaisePropertyChanged(() => YelpDisplayText);
        }

        public bool YelpSetupCompleted { get { return _yelpSetupCompleted; } set { _yelpSetupCompleted = value; RaisePropertyChanged(() => YelpSetupCompleted); } }

        public string YelpLink { set; get; }

        /// <summary>
        /// Each assignment sets the completed flag to whether the new text is non-null and
        /// non-empty, overriding any earlier value.
        /// </summary>
        public string YelpDisplayText { get { return _yelpDisplayText; } set { _yelpDisplayText = value; _yelpSetupCompleted = false; if (!string.IsNullOrEmpty(value)) { _yelpSetupCompleted = true; } RaisePropertyChanged(() => YelpSetupCompleted); RaisePropertyChanged(() => YelpDisplayText); } }

        public DelegateCommand NavigateOkCommand { set; get; }

        private void OnNavigateOkCommand()
        {
            // Earlier errors are cleared first, so a corrected field no longer shows its message.
            LinkErrorMessage = string.Empty;
            ErrorExists_Link = false;

            if (string.IsNullOrEmpty(YelpLink) || string.IsNullOrWhiteSpace(YelpLink))
            {
                LinkErrorMessage = StringConstants.YelpLink_Empty;
                ErrorExists_Link = true;
            }
            else
            {
                // A 512-character link passes; anything longer fails.
                if (YelpLink.Length > 512)
                {
                    LinkErrorMessage = StringConstants.YelpLink_ExceedsCharLimit;
                    ErrorExists_Link = true;
                }
            }

            DisplayTexterrorMessage = string.Empty;
            ErrorExists_DisplayText = false;

            if (string.IsNullOrEmpty(YelpDisplayText) || string.IsNullOrWhiteSpace(YelpDisplayText))
            {
                DisplayTexterrorMessage = StringConstants.DisplayText_Empty;
                ErrorExists_DisplayText = true;
            }
            else
            {
                // Length is tested before angle brackets, so a 65-character text containing '>'
                // shows only the length error.
                if (YelpDisplayText.Length > 64)
                {
                    DisplayTexterrorMessage = StringConstants.DisplayText_ExceedsCharLimit;
                    ErrorExists_DisplayText = true;
                }
                else if (YelpDisplayText.Contains("<") || YelpDisplayText.Contains(">"))
                {
                    DisplayTexterrorMessage = StringConstants.DisplayText_SpecialCharLimit;
                    ErrorExists_DisplayText = true;
                }
            }

            RaisePropertyChanged(() => LinkErrorMessage);
            RaisePropertyChanged(() => DisplayTexterrorMessage);
            RaisePropertyChanged(() => ErrorExists_Link);
            RaisePropertyChanged(() => ErrorExists_DisplayText);

            // Only error-free input is written into the link object passed in, after which the
            // dialog closes; otherwise it stays open with the errors shown.
            if (!ErrorExists_Link && !ErrorExists_DisplayText)
            {
                if (!_yelpMixpanelDataExists)
                {
                    UtilityClass.TrackEvent(StringConstants.MixPanel_YelpSetup);
                }
                _yelpLinkData.URL = YelpLink;
                _yelpLinkData.DisplayText = YelpDisplayText;
                _parentWindow.Close();
            }
        }
    }
}
