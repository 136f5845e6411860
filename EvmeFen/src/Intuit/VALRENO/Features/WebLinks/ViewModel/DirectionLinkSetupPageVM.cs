/*
 * Edits a directions link with the same flow as the other link dialogs. The existing URL and
 * display text are copied in, and the OK command validates them through the WebLinksValidator
 * error properties. Valid values are written back to the passed WebLinksData before the parent
 * window closes. A usage event is recorded only for a first-time setup.
 */
using EvmeFen.Common.Utility;
using EvmeFen.WebLinks.Helper;
using EvmeFen.WebLinks.Model;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System;
using System.Windows;

namespace EvmeFen.WebLinks.ViewModel
{
    class DirectionLinkSetupPageVM : WebLinksValidator
    {

        #region private/protected vars

        private Window _parentWindow = null;

        private bool _directionSetupCompleted;
        private string _directionDisplayText;
        private WebLinksData _directionLinkData;

        /// <summary>
        /// Set only when the data arrived with a URL, which marks an edit of an existing link
        /// rather than a first setup.
        /// </summary>
        private bool _MapMixpanelDataExists;
        #endregion



        #region public vars



        public DirectionLinkSetupPageVM(object data, Window parentWindow)
        {
            _parentWindow = parentWindow;
            _directionLinkData = (WebLinksData)data;
            _directionSetupCompleted = false;

            // The display-text setter runs first and may clear the completed flag; the next
            // assignment sets it to true anyway, because a URL already exists.
            if (!string.IsNullOrEmpty(_directionLinkData.URL))
            {             
                DirectionLink = _directionLinkData.URL;
                DirectionDisplayText = _directionLinkData.DisplayText;
                _directionSetupCompleted = true;

                _MapMixpanelDataExists = true;
            }

            NavigateOkCommand = new DelegateCommand(OnNavigateOkCommand);
            RaisePropertyChanged(() => DirectionSetupCompleted);
            // DirectionLink raises no change notification of its own, so it is raised explicitly
            // here.
            RaisePropertyChanged(() => DirectionLink);
            RaisePropertyChanged(() => DirectionDisplayText);

            
        }

        public bool DirectionSetupCompleted
        {
            get
            {
                return _directionSetupCompleted;
            }
            set
            {
                _directionSetupCompleted = value;
                RaisePropertyChanged(() => DirectionSetupCompleted);

            
            }
        }


        public string DirectionLink { get; set; }
        public string DirectionDisplayText
        {
            get
            {
                return _directionDisplayText;
            }
            set
            {
                // The flag follows only the display text: null or empty makes
                // DirectionSetupCompleted false, and any other text makes it true, whatever the
                // link holds.
                _directionDisplayText = value;
                _directionSetupCompleted = false;
                if (!string.IsNullOrEmpty(value))
                {
                    _directionSetupCompleted = true;
                }                
                RaisePropertyChanged(() => DirectionSetupCompleted);
                RaisePropertyChanged(() => DirectionDisplayText);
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
            // Whitespace-only links count as empty; a link longer than 512 characters is rejected.
            if (string.IsNullOrEmpty(DirectionLink) || string.IsNullOrWhiteSpace(DirectionLink))
            {
                LinkErrorMessage = StringConstants.DirectionLink_Empty;
                ErrorExists_Link = true;
            }
            else if (DirectionLink.Length > 512)
            {
                LinkErrorMessage = StringConstants.DirectionLink_ExceedsCharLimit;
                ErrorExists_Link = true;
            }

            DisplayTexterrorMessage = string.Empty;
            ErrorExists_DisplayText = false;
            if (string.IsNullOrEmpty(DirectionDisplayText) || string.IsNullOrWhiteSpace(DirectionDisplayText))
            {
                DisplayTexterrorMessage = StringConstants.DisplayText_Empty;
                ErrorExists_DisplayText = true;
            }
            else if (DirectionDisplayText.Length > 64)
            {
                // 64 characters are accepted and 65 are not; angle brackets are checked only for
                // text that passed this length test.
                DisplayTexterrorMessage = StringConstants.DisplayText_ExceedsCharLimit;
                ErrorExists_DisplayText = true;
            }
            else if (DirectionDisplayText.Contains("<") || DirectionDisplayText.Contains(">"))
            {
                DisplayTexterrorMessage = StringConstants.DisplayText_SpecialCharLimit;
                ErrorExists_DisplayText = true;
            } 

            RaisePropertyChanged(() => LinkErrorMessage);
            RaisePropertyChanged(() => DisplayTexterrorMessage);
            RaisePropertyChanged(() => ErrorExists_Link);
            RaisePropertyChanged(() => ErrorExists_DisplayText);

            // Both error flags must be false; otherwise the dialog stays open and the data object
            // is untouched.
            if (!ErrorExists_Link && !ErrorExists_DisplayText)
            {
                //MixPanel Data
                if (!_MapMixpanelDataExists)
                {
                    // Recorded only when the dialog opened without a URL; reopening a saved link
                    // and saving it again sends nothing.
                    UtilityClass.TrackEvent(StringConstants.MixPanel_MapSetup);
                }

                _directionLinkData.URL = DirectionLink;
                _directionLinkData.DisplayText = DirectionDisplayText;

                _parentWindow.Close();
            }
        }


        #endregion
    }
}
