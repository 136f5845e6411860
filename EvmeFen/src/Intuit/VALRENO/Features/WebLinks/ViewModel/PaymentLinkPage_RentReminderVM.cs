/*
 * Runs the same PayPal setup, edit and remove flow for a rent reminder, but works on a PaymentData
 * holder instead of a WebLinksData record. The existing payment URL seeds both the setup URL and
 * the pending link, so OK without changes reprocesses the current link. Here the setup check
 * ignores case. OK is the single place where PaymentData.PaymentURL is written, and it writes an
 * empty string when no setup URL remains. Remove only resets local state, and a cancelled edit
 * records no tracking event.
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
    /// <summary>
    /// Holds the link passed in as an object. This view model writes back only PaymentURL and
    /// leaves DisplayText unchanged.
    /// </summary>
    internal class PaymentData
    {
        public string PaymentURL { get; set; }
        public string DisplayText { get; set; }
    }


    internal class PaymentLinkPage_RentReminderVM : ViewModelBase
    {
        bool _paypalSetupCompleted;
        string _payPalLink;
        string _payPalSetupURL;
        Window _parentWindow;
        string _paymentHeader;
        string _paymentText;

        public PaymentLinkPage_RentReminderVM(object paymentInfo, Window parentWindow)
        {
            this.PaymentData = (PaymentData)paymentInfo;
            // Seeding the setup URL means OK re-parses the existing link. If that link has no
            // merchantIdInPayPal query value, _payPalLink keeps this seeded value and is written
            // back unchanged. With an empty seed, the flag stays false and the initial texts are
            // used.
            _payPalSetupURL = _payPalLink = this.PaymentData.PaymentURL;
            _paypalSetupCompleted = false;
            if (!string.IsNullOrEmpty(_payPalLink))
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

        /// <summary>
        /// Same selection as the header, but the rent-specific resource strings are used.
        /// </summary>
        public string PaymentText
        {
            get
            {
                if (PaypalSetupCompleted)
                {
                    _paymentText = PaypalResource.RentPaymentLink_Text_Success;
                }
                else
                {
                    _paymentText = PaypalResource.RentPaymentLink_Text;
                }
                return _paymentText;
            }
        }

        public PaymentData PaymentData { get; set; }

        private void OnSetupPaypal()
        {
            string paypalUrl = LaunchPaypalSetupPage();
            // Lower-casing makes the key check case-insensitive, so "MerchantIDInPayPal=X" passes.
            // The URL is stored below with its original casing.
            string lowPaypalUrl = paypalUrl.ToLower();
            if (string.IsNullOrEmpty(lowPaypalUrl) || !lowPaypalUrl.Contains("merchantidinpaypal"))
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
                string paypalMerchantAccountID = System.Web.HttpUtility.ParseQueryString(uri.Query).Get("merchantIdInPayPal");
                if (!string.IsNullOrEmpty(paypalMerchantAccountID))
                {
                    string paypalPaymentURL = string.Format(StringConstants.PaypalPaymentURL, BullsEyeURLIniReader.Instance.PayPalBaseURL, paypalMerchantAccountID);
                    if (string.IsNullOrEmpty(paypalPaymentURL))
                        paypalPaymentURL = string.Format(StringConstants.PaypalPaymentDefaultURL, paypalMerchantAccountID);

                    _payPalLink = paypalPaymentURL;
                }
            }
            else
            {
                // No setup URL, after a remove or with an empty seed and no setup, means the
                // written link becomes empty.
                _payPalLink = string.Empty;
            }

            // The only write back to the caller's PaymentData, so changes take effect only when
            // the user confirms with OK.
            this.PaymentData.PaymentURL = _payPalLink;
            _parentWindow.Close();
        }

        /// <summary>
        /// Any non-empty return is accepted without the merchant-key check. When the dialog returns
        /// empty, nothing changes and no event is tracked.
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
        }

        /// <summary>
        /// Leaves PaymentData untouched. Its old URL is replaced by an empty string only when OK
        /// runs next, so closing the window any other way keeps the old link.
        /// </summary>
        private void OnRemovePaypalSetup()
        {
            _payPalSetupURL = string.Empty;
            _paypalSetupCompleted = false;
            RaisePropertyChanged(() => this.PaypalSetupCompleted);
            RaisePropertyChanged(() => this.PaymentHeader);
            RaisePropertyChanged(() => this.PaymentText);
            UtilityClass.TrackEvent(string.Format(StringConstants.MixPanel_PaypalSetup, "Y", "Remove"));
        }

        private string LaunchPaypalSetupPage()
        {
            // Cleared before the dialog opens, so that a previous run's URL cannot be returned by
            // this one.
            PaypalSetupPage.ReturnURL = string.Empty;
            PaypalSetupPage paypalSetup = new PaypalSetupPage();
            UtilityClass.ShowDialog(paypalSetup);
            return PaypalSetupPage.ReturnURL;
        }
    }
}
