/*
 * Backs a dialog that edits an email link's address and display text held in a WebLinksData object
 * passed in by the caller. The constructor loads existing values from that object when it already
 * has a URL and marks setup complete, while the display text setter recomputes completion from
 * whether the text is non-empty. The OK command validates both fields and publishes messages and
 * flags through inherited validator properties. Only when both fields pass does it write the
 * values back to the shared object and close the parent window.
 */
using EvmeFen.Common.Utility;
using EvmeFen.WebLinks.Helper;
using EvmeFen.WebLinks.Model;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System.Windows;

namespace EvmeFen.WebLinks.ViewModel
{
    internal class EmailLinkSetupPageVM : WebLinksValidator
    {
        private Window _parentWindow;
        private bool _emailSetupCompleted;
        private string _emailDisplayText;
        /// <summary>
        /// This is the caller's own instance, so edits are written straight into it instead of
        /// being returned.
        /// </summary>
        private WebLinksData _emailLinkData;
        /// <summary>
        /// Set only when a URL existed at construction; it keeps the setup tracking event from
        /// firing again when an existing link is edited.
        /// </summary>
        private bool _emailMixpanelDataExists;

        public EmailLinkSetupPageVM(object data, Window parentWindow)
        {
            _parentWindow = parentWindow;
            // Any argument that is not a WebLinksData throws an InvalidCastException here.
            _emailLinkData = (WebLinksData)data;
            _emailSetupCompleted = false;
            if (!string.IsNullOrEmpty(_emailLinkData.URL))
            {
                EmailLink = _emailLinkData.URL;
                // The setter sets completion from the text, for example false for an empty stored
                // text, so the next line forces it back to true.
                EmailDisplayText = _emailLinkData.DisplayText;
                _emailSetupCompleted = true;
                _emailMixpanelDataExists = true;
            }

            NavigateOkCommand = new DelegateCommand(OnNavigateOkCommand);
            RaisePropertyChanged(() => EmailSetupCompleted);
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

        public string EmailLink
        {
            get;
            set;
        }

        public string EmailDisplayText
        {
            get
            {
                return _emailDisplayText;
            }
            set
            {
                _emailDisplayText = value;
                // Completion follows only the display text: null or "" gives false and "Mail"
                // gives true, whatever the link holds.
                _emailSetupCompleted = false;
                if (!string.IsNullOrEmpty(value))
                {
                    _emailSetupCompleted = true;
                }
                RaisePropertyChanged(() => EmailSetupCompleted);
                RaisePropertyChanged(() => EmailDisplayText);
            }
        }

        public DelegateCommand NavigateOkCommand { get; set; }

        private void OnNavigateOkCommand()
        {
            // Each field's error is cleared before it is checked, so a message shown earlier
            // disappears once the input is corrected.
            LinkErrorMessage = string.Empty;
            ErrorExists_Link = false;
            if (string.IsNullOrEmpty(EmailLink) || string.IsNullOrWhiteSpace(EmailLink))
            {
                LinkErrorMessage = StringConstants.EmailID_Empty;
                ErrorExists_Link = true;
            }
            else if (EmailLink.Length > 512)
            {
                // A 513-character address fails here, and a 512-character one passes.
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
                // Angle brackets are checked only after the length check passes, so a 70-character
                // text containing "<" reports the length error.
                DisplayTexterrorMessage = StringConstants.DisplayText_SpecialCharLimit;
                ErrorExists_DisplayText = true;
            }

            RaisePropertyChanged(() => LinkErrorMessage);
            RaisePropertyChanged(() => DisplayTexterrorMessage);
            RaisePropertyChanged(() => ErrorExists_Link);
            RaisePropertyChanged(() => ErrorExists_DisplayText);

            // Both fields are checked before this point, so all errors show together and the
            // window stays open while any remains.
            if (!ErrorExists_Link && !ErrorExists_DisplayText)
            {
                if (!_emailMixpanelDataExists)
                {
                    UtilityClass.TrackEvent(StringConstants.MixPanel_EmailSetup);
                }
                // The caller's data changes only here, so input that fails validation never
                // reaches it.
                _emailLinkData.URL = EmailLink;
                _emailLinkData.DisplayText = EmailDisplayText;
                _parentWindow.Close();
            }
        }
    }
}
