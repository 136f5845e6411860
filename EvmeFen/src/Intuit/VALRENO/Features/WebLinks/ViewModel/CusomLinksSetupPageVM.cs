/*
 * Edits one custom link. The constructor copies the URL and display text from the passed
 * WebLinksData. The OK command validates both and, only if both pass, writes them back and closes
 * the parent window. Error text and flags live in the WebLinksValidator base and are announced
 * again after each validation.
 */
using EvmeFen.Common.Utility;
using EvmeFen.WebLinks.Helper;
using EvmeFen.WebLinks.Model;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System;
using System.Windows;

namespace EvmeFen.WebLinks.ViewModel
{
    class CusomLinksSetupPageVM : WebLinksValidator
    {

        #region private/protected vars

        private Window _parentWindow = null;

        /// <summary>
        /// True when the dialog opened with a saved URL, then recomputed by the display-text setter
        /// from whether that text is non-empty.
        /// </summary>
        private bool _customSiteSetupCompleted;
        private string _customSiteDisplayText;
        private WebLinksData _customSiteLinkData;
        #endregion



        #region public vars



        public CusomLinksSetupPageVM(object data, Window parentWindow)
        {
            _parentWindow = parentWindow;
            _customSiteLinkData = (WebLinksData)data;
            _customSiteSetupCompleted = false;
            // A saved URL fills both fields; the display-text setter may clear the completed flag,
            // and the next line forces it back to true. Example: URL set with an empty display
            // text still gives true.
            if(!string.IsNullOrEmpty(_customSiteLinkData.URL))
            {
                WebSiteLink = _customSiteLinkData.URL;
                CustomSiteDisplayText = _customSiteLinkData.DisplayText;
                _customSiteSetupCompleted = true;
            }            
            NavigateOkCommand = new DelegateCommand(OnNavigateOkCommand);
            RaisePropertyChanged(() => CustomSiteSetupCompleted);
            // WebSiteLink is a plain auto-property with no notification, so it is announced here.
            RaisePropertyChanged(() => WebSiteLink);
            RaisePropertyChanged(() => CustomSiteDisplayText);
        }

        public bool CustomSiteSetupCompleted
        {
            get
            {
                return _customSiteSetupCompleted;
            }
            set
            {
                _customSiteSetupCompleted = value;
                RaisePropertyChanged(() => CustomSiteSetupCompleted);
            }

        }
       
        public string WebSiteLink { get; set; }
        public string CustomSiteDisplayText {
            get
            {
                return _customSiteDisplayText;
            }
            set
            {
                _customSiteDisplayText = value;
                _customSiteSetupCompleted = false;
                if (!string.IsNullOrEmpty(value))
                {
                     _customSiteSetupCompleted = true;
                }              
                RaisePropertyChanged(() => CustomSiteSetupCompleted);
                RaisePropertyChanged(() => CustomSiteDisplayText);
            }
        }

        public DelegateCommand NavigateOkCommand
        {
            get; set;
        }

        #endregion

        #region private methods
        /// <summary>
        /// Link and display text are validated independently, so both errors can show at once;
        /// whitespace-only input counts as empty.
        /// </summary>
        private void OnNavigateOkCommand()
        {

            LinkErrorMessage = string.Empty;
            ErrorExists_Link = false;
            if (string.IsNullOrEmpty(WebSiteLink) || string.IsNullOrWhiteSpace(WebSiteLink))
            {
                LinkErrorMessage = StringConstants.CustomLink_Empty;
                ErrorExists_Link = true;
            }
            else if (WebSiteLink.Length > 512)
            {
                // The limit is inclusive: 512 characters pass and 513 fail.
                LinkErrorMessage = StringConstants.CustomLink_ExceedsCharLimit;
                ErrorExists_Link = true;
            }

            DisplayTexterrorMessage = string.Empty;
            ErrorExists_DisplayText = false;
            if (string.IsNullOrEmpty(CustomSiteDisplayText) || string.IsNullOrWhiteSpace(CustomSiteDisplayText))
            {
                DisplayTexterrorMessage = StringConstants.DisplayText_Empty;
                ErrorExists_DisplayText = true;
            }
            else if (CustomSiteDisplayText.Length > 64)
            {
                DisplayTexterrorMessage = StringConstants.DisplayText_ExceedsCharLimit;
                ErrorExists_DisplayText = true;
            }
            else if (CustomSiteDisplayText.Contains("<") || CustomSiteDisplayText.Contains(">"))
            {
                // Angle brackets are tested only after the empty and 64-character checks pass, so
                // the display text gets at most one message.
                DisplayTexterrorMessage = StringConstants.DisplayText_SpecialCharLimit;
                ErrorExists_DisplayText = true;
            }
            RaisePropertyChanged(() => LinkErrorMessage);
            RaisePropertyChanged(() => DisplayTexterrorMessage);
            RaisePropertyChanged(() => ErrorExists_Link);
            RaisePropertyChanged(() => ErrorExists_DisplayText);

            // Data is written back and the window closed only when both checks pass; on any error
            // the dialog stays open and the passed object is unchanged.
            if (!ErrorExists_Link && !ErrorExists_DisplayText)
            {
                _customSiteLinkData.URL = WebSiteLink;
                _customSiteLinkData.DisplayText = CustomSiteDisplayText;
                _parentWindow.Close();
            }
        }


        #endregion
    }
}
