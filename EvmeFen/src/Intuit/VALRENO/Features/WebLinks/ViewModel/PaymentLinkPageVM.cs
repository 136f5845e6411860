/*
 * Lets the user attach, replace or remove a PayPal payment link on the WebLinksData record handed
 * in by the caller. Setup and edit open a modal setup page whose static ReturnURL carries the
 * result back. That URL is kept in _payPalSetupURL and sets the completed flag, and the flag in
 * turn picks the header and body text. The OK command builds the payment URL from the merchant id
 * and writes it into the record, while remove clears the record at once. Each state change raises
 * notifications for the flag and both derived texts together, so the bound view refreshes them as
 * one.
 */
using System;
using System.Windows;
using EvmeFen.Common.Helper;
using EvmeFen.Common.Utility;
using EvmeFen.WebLinks.Helper;
using EvmeFen.WebLinks.Model;
using EvmeFen.WebLinks.Resource;
using EvmeFen.WebLinks.Views;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.WebLinks.ViewModel
{
    internal class PaymentLinkPageVM : ViewModelBase
    {
        /// <summary>
        /// Starts true when the record already carries a URL. It is later set by successful setup
        /// or edit and cleared by remove. Header and text are derived from it.
        /// </summary>
        bool _paypalSetupCompleted;
        WebLinksData _payPalLinkData;
        /// <summary>
        /// Starts null, so pressing OK without a new setup or edit skips the rewrite and only
        /// closes the window. In that case an existing link on the record is kept as it was.
        /// </summary>
        string _payPalSetupURL;
        Window _parentWindow;
        string _paymentHeader;
        string _paymentText;

        public PaymentLinkPageVM(object data, Window parentWindow)
        {
            // A non-WebLinksData argument throws on the cast, and a null argument fails on the URL
            // check below.
            _payPalLinkData = (WebLinksData)data;
            _paypalSetupCompleted = false;
            if (!string.IsNullOrEmpty(_payPalLinkData.URL))
                _paypalSetupCompleted = true;

            SetupPaypal = new DelegateCommand(OnSetupPaypal);
            NavigateOkCommand = new DelegateCommand(OnNavigateOkCommand);
            EditPaypalSetup = new DelegateCommand(OnEditPaypalSetup);
            RemovePaypalSetup = new DelegateCommand(OnRemovePaypalSetup);
            _parentWindow = parentWindow;
            RaisePropertyChanged(() => this.PaypalSetupCompleted);
            RaisePropertyChanged(() => this.PaymentHeader);
            RaisePropertyChanged(() => this.PaymentText);
        }

        public DelegateCommand SetupPaypal { get; set; }
        public DelegateCommand NavigateOkCommand { get; set; }
        public DelegateCommand EditPaypalSetup { get; set; }
        public DelegateCommand RemovePaypalSetup { get; set; }

        public bool PaypalSetupCompleted
        {
            get { return _paypalSetupCompleted; }
            set
            {
                _paypalSetupCompleted = value;
                RaisePropertyChanged(() => this.PaypalSetupCompleted);
            }
        }

        /// <summary>
        /// Recomputed from the flag on every read. The backing field only holds the last value
        /// returned, so the flag must be raised before this property for the view to see the
        /// change.
        /// </summary>
        public string PaymentHeader
        {
            get
            {
                if (PaypalSetupCompleted)
                {
                    _paymentHeader = PaypalResource.PaymentLink_Header_Success;
                }
                else
                {
                    _paymentHeader = PaypalResource.PaymentLink_Header;
                }
                return _paymentHeader;
            }
        }

        public string PaymentText
        {
            get
            {
                if (PaypalSetupCompleted)
                {
                    _paymentText = PaypalResource.PaymentLink_Text_Success;
                }
                else
                {
                    _paymentText = PaypalResource.PaymentLink_Text;
                }
                return _paymentText;
            }
        }

        private void OnSetupPaypal()
        {
            string paypalUrl = LaunchPaypalSetupPage();
            // A result counts as success only if it contains the merchantIdInPayPal key, matched
            // case-sensitively. A cancelled dialog returns empty and is tracked as "N"/"New". A
            // URL that has the key is kept and tracked as "Y"/"New".
            if (string.IsNullOrEmpty(paypalUrl) || !paypalUrl.Contains("merchantIdInPayPal"))
            {
                _paypalSetupCompleted = false;
                _payPalSetupURL = string.Empty;
                UtilityClass.TrackEvent(string.Format(StringConstants.MixPanel_PaypalSetup, "N", "New"));
            }
            else
            {
                _payPalSetupURL = paypalUrl;
                _paypalSetupCompleted = true;
                UtilityClass.TrackEvent(string.Format(StringConstants.MixPanel_PaypalSetup, "Y", "New"));
            }

            RaisePropertyChanged(() => this.PaypalSetupCompleted);
            RaisePropertyChanged(() => this.PaymentHeader);
            RaisePropertyChanged(() => this.PaymentText);
        }

        private void OnNavigateOkCommand()
        {
            if (!string.IsNullOrEmpty(_payPalSetupURL))
            {
                Uri uri = new Uri(_payPalSetupURL);
                 // Reads the merchant id from the query string. For example,
                 // "...?merchantIdInPayPal=ABC" yields "ABC", which is then formatted together
                 // with the configured base URL. With no such value, the record is left untouched.
                 string paypalMerchantAccountID = System.Web.HttpUtility.ParseQueryString(uri.Query).Get("merchantIdInPayPal");
                if (!string.IsNullOrEmpty(paypalMerchantAccountID))
                {
                    string paypalPaymentURL = string.Format(StringConstants.PaypalPaymentURL, BullsEyeURLIniReader.Instance.PayPalBaseURL, paypalMerchantAccountID);
                    // Falls back to the default payment URL format when the configured format
                    // produces an empty string.
                    if (string.IsNullOrEmpty(paypalPaymentURL))
                        paypalPaymentURL = string.Format(StringConstants.PaypalPaymentDefaultURL, paypalMerchantAccountID);

                    _payPalLinkData.URL = paypalPaymentURL;
                    _payPalLinkData.DisplayText = "Pay with PayPal";
                }
            }
            // The window closes on every path, whether or not a link was written.
            _parentWindow.Close();
        }

        /// <summary>
        /// Unlike setup, any non-empty return is accepted here without checking for the merchant
        /// key. A cancelled edit leaves all state as it was and is tracked as "N"/"Edit".
        /// </summary>
        private void OnEditPaypalSetup()
        {
            string paypalUrl = LaunchPaypalSetupPage();
            if (!string.IsNullOrEmpty(paypalUrl))
            {
                _payPalSetupURL = paypalUrl;
                _paypalSetupCompleted = true;
                RaisePropertyChanged(() => this.PaypalSetupCompleted);
                RaisePropertyChanged(() => this.PaymentHeader);
                RaisePropertyChanged(() => this.PaymentText);
                UtilityClass.TrackEvent(string.Format(StringConstants.MixPanel_PaypalSetup, "Y", "Edit"));
            }
            else
            {
                UtilityClass.TrackEvent(string.Format(StringConstants.MixPanel_PaypalSetup, "N", "Edit"));
            }
        }

        /// <summary>
        /// Clears the shared record immediately, not on OK. A later OK then finds the setup URL
        /// empty and only closes the window, so the cleared record stands.
        /// </summary>
        private void OnRemovePaypalSetup()
        {
            _payPalLinkData.URL = string.Empty;
            _payPalLinkData.DisplayText = string.Empty;
            _payPalLinkData.IsSelected = false;

            _payPalSetupURL = string.Empty;
            _paypalSetupCompleted = false;
            RaisePropertyChanged(() => this.PaypalSetupCompleted);
            RaisePropertyChanged(() => this.PaymentHeader);
            RaisePropertyChanged(() => this.PaymentText);
            UtilityClass.TrackEvent(string.Format(StringConstants.MixPanel_PaypalSetup, "Y", "Remove"));
        }

        private string LaunchPaypalSetupPage()
        {
            // Reset before the dialog opens, so that a value left by an earlier run is not read
            // back if this run sets nothing.
            PaypalSetupPage.ReturnURL = string.Empty;
            PaypalSetupPage paypalSetup = new PaypalSetupPage();
            UtilityClass.ShowDialog(paypalSetup);
            return PaypalSetupPage.ReturnURL;
        }
    }
}
