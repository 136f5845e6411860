/*
 * Edits an email link. The stored address and display text are loaded into the dialog, and the OK
 * command checks both and shows errors through the WebLinksValidator properties. Only valid input
 * is copied back to the passed WebLinksData before the parent window closes. The first successful
 * save of a link that had no address records a usage event.
 */
using EvmeFen.Common.Utility;
using EvmeFen.WebLinks.Helper;
using EvmeFen.WebLinks.Model;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System;
using System.Windows;

namespace EvmeFen.WebLinks.ViewModel
{
    class EmailLinkSetupPageVM : WebLinksValidator
    {

        #region private/protected vars

        private Window _parentWindow = null;

        private bool _emailSetupCompleted;
        private string _emailDisplayText;
        private WebLinksData _emailLinkData;

        /// <summary>
        /// True only when the dialog opened with a stored address; it gates the usage event so that
        /// edits are not counted as new setups.
        /// </summary>
        private bool _emailMixpanelDataExists;
        #endregion



        #region public vars



        public EmailLinkSetupPageVM(object data, Window parentWindow)
        {
            _parentWindow = parentWindow;
            _emailLinkData = (WebLinksData)data;
            _emailSetupCompleted = false;
            // With a stored address, setting EmailDisplayText may clear the completed flag, and
            // the following line restores it.
            if(!string.IsNullOrEmpty(_emailLinkData.URL))
            {
                EmailLink = _emailLinkData.URL;
                EmailDisplayText = _emailLinkData.DisplayText;
                _emailSetupCompleted = true;

                _emailMixpanelDataExists = true;
            }            
            NavigateOkCommand = new DelegateCommand(OnNavigateOkCommand);
            RaisePropertyChanged(() => EmailSetupCompleted);
            // EmailLink raises no notification itself, so the view is told here.
            RaisePropertyChanged(() => EmailLink);
            RaisePropertyChanged(() => EmailDisplayText);
        }

        public bool EmailSetupCompleted
        {
            get
            {
                return _emailSetupCompleted;
            }
            set
            {
                _emailSetupCompleted = value;
                RaisePropertyChanged(() => EmailSetupCompleted);
            }

        }

        public string EmailLink { get; set; }
        /// <summary>
        /// Setting the text recomputes EmailSetupCompleted from this text alone: null or empty
        /// gives false, and anything else gives true.
        /// </summary>
        public string EmailDisplayText {
            get
            {
                return _emailDisplayText;
            }
            set
            {
                _emailDisplayText = value;
                _emailSetupCompleted = false;
                if (!string.IsNullOrEmpty(value))
                {
                    _emailSetupCompleted = true;
                }                
                RaisePropertyChanged(() => EmailSetupCompleted);
                RaisePropertyChanged(() => EmailDisplayText);
            }
        }

        public DelegateCommand NavigateOkCommand
        {
            get; set;
        }

        #endregion

        #region private methods
        private void OnNavigateOkCommand()
        {

            LinkErrorMessage = string.Empty;
            ErrorExists_Link = false;
            // The address is only checked for being blank and for a length of at most 512
            // characters; its format is not examined.
            if (string.IsNullOrEmpty(EmailLink) || string.IsNullOrWhiteSpace(EmailLink))
            {
                LinkErrorMessage = StringConstants.EmailID_Empty;
                ErrorExists_Link = true;
            }
            else if (EmailLink.Length > 512)
            {
                LinkErrorMessage = StringConstants.EmailID_ExceedsCharLimit;
                ErrorExists_Link = true;
            }

            DisplayTexterrorMessage = string.Empty;
            ErrorExists_DisplayText = false;
            if (string.IsNullOrEmpty(EmailDisplayText) || string.IsNullOrWhiteSpace(EmailDisplayText))
            {
                DisplayTexterrorMessage = StringConstants.DisplayText_Empty;
                ErrorExists_DisplayText = true;
            }
            else if (EmailDisplayText.Length > 64)
            {
                DisplayTexterrorMessage = StringConstants.DisplayText_ExceedsCharLimit;
                ErrorExists_DisplayText = true;
            }
            else if (EmailDisplayText.Contains("<") || EmailDisplayText.Contains(">"))
            {
                // Angle brackets make the display text invalid; this is tested only after the
                // empty and 64-character checks pass.
                DisplayTexterrorMessage = StringConstants.DisplayText_SpecialCharLimit;
                ErrorExists_DisplayText = true;
            }

            RaisePropertyChanged(() => LinkErrorMessage);
            RaisePropertyChanged(() => DisplayTexterrorMessage);
            RaisePropertyChanged(() => ErrorExists_Link);
            RaisePropertyChanged(() => ErrorExists_DisplayText);

            // Nothing is saved or closed unless both fields pass; on errors the dialog stays open
            // with the messages shown.
            if (!ErrorExists_Link && !ErrorExists_DisplayText)
            {
                //MixPanel Data
                if (!_emailMixpanelDataExists)
                {
                    UtilityClass.TrackEvent(StringConstants.MixPanel_EmailSetup);
                }

                _emailLinkData.URL = EmailLink;
                _emailLinkData.DisplayText = EmailDisplayText;
                _parentWindow.Close();
            }
        }


        #endregion
    }
}
