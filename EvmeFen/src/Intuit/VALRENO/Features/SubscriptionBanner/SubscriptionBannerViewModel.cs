/*
 * Drives the subscription banner. GetSubscriptionAlert chooses between a default
 * expired-membership message and an alert from the alert service, splits any link out of the alert
 * text, and raises change notifications for the displayed properties. The constructor builds the
 * three commands and fills the banner once. Dismiss deletes the alert through the alert service,
 * rebuilds the banner and reloads the toolbar. Renew and link clicks open browser pages, and
 * either URL can carry the bearer token from the authentication headers as a query parameter.
 */
using System;
using System.Linq;
using System.Media;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media.Imaging;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.GarmevoConfig;
using Intuit.Dalvevik.Services.Authentication;
using CyroLix.Authentication;
using Intuit.Dalvevik.Services.SubscriptionAlert;


namespace EvmeFen.SubscriptionBanner
{
    public class SubscriptionBannerViewModel : ViewModelBase
    {
        #region Constructor
        public SubscriptionBannerViewModel()
        {                 
            this.RenewNow = new DelegateCommand(this.OnRenewNow);
            this.Dismiss = new DelegateCommand(this.OnDismiss);
            this.MessageHyperLinkCommand = new DelegateCommand(this.OnMessageHyperLinkCommand);
            this.GetSubscriptionAlert();
        }
        #endregion constructor

        #region properties     
        public DelegateCommand RenewNow { get; set; }
        public DelegateCommand Dismiss { get; set; }
        public DelegateCommand MessageHyperLinkCommand { get; set; }
        public Visibility RenewVisibility { get; set; }
        public Visibility DismissVisibility { get; set; }
        public string MessageHeader { get; set; }
        public BitmapSource WarningIcon { get; set; }
        public string MessagePartOne { get; set; }
        public string MessageHyperLink { get; set; }
        public string MessagePartTwo { get; set; }
        public string NavigateUrl { get; set; }
        #endregion properties
      
        #region RenewNow Command
        /// <summary>
        /// The first entry from ConvertAuthHeadersToStringArray has the form "key:value" with no
        /// space after the colon. An "Authorization:Bearer T" entry therefore becomes
        /// "&amp;bearer=T" and is appended after the fixed query. The Replace only changes an
        /// Authorization entry, so any other first header is appended unchanged. The country "ca"
        /// inserts "/canada" before "/shoppingcart".
        /// </summary>
        private void OnRenewNow()
        {         
            System.Net.WebHeaderCollection headerColl;
            IAuthenticationServices authenticationService = IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");
            authenticationService.RequestAuthHeadersManaged(out headerColl, false, false);
            string[] authHeader = ConvertAuthHeadersToStringArray(headerColl);
            string header = authHeader[0];
            header = header.Replace("Authorization:Bearer ", "&bearer=");
            string url = ConfigInfo.Instance.GetSubscriptionActivationURL();
            if (IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth").GetCountryName() == "ca")
            {
                url = url + "/canada";
            }
            url = url + "/shoppingcart?renew=1&embed=1";
            url = url + header;
            IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager").ShowBrowserDlg(url);
        }
        #endregion RenewNow Command

        #region Dismiss Command
        private void OnDismiss()
        {
            // Sends a DELETE request through the alert client and calls Clean. It then rebuilds
            // the banner and tells the toolbar whether an alert is still present.
            SubscriptionAlertClientService subAlertClientServ = new SubscriptionAlertClientService();
            subAlertClientServ.ExportProductInformationAlertServiceRequest(SubscriptionAlertClientConstants.HttpsMethod.Delete);
            SubscriptionAlertClientService.Clean();
            GetSubscriptionAlert();
            bool isSubAlertPresent = SubscriptionAlertClientService.IsSubscriptionAlertPresent();
            IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager").ReloadToolbar(isSubAlertPresent);        
            
        }
        #endregion Dismiss Command

        #region Get SubscriptionAlert

        public void GetSubscriptionAlert()
        {
            // The default message and red icon are set before the try block, so the banner still
            // shows them if a later check throws.
            this.MessageHeader = "MEMBERSHIP EXPIRED";
            Uri uri = new Uri("../Resources/Images/Red.png", UriKind.Relative);
            this.WarningIcon = new BitmapImage(uri);
            ShowDefaultExpiryMessage();
            IAuth authService = IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth");
            try
            {
                bool isSubAlertPresent = SubscriptionAlertClientService.IsSubscriptionAlertPresent();
                // First branch: the alert-until check is true, or the state is expired with no
                // alert present. Either way the default message with Renew stays.
                if (authService.IsInSubscrCheckAlertsUntil() || (authService.IsSubscrStateExpired() && !isSubAlertPresent))
                {
                    this.MessageHeader = "MEMBERSHIP EXPIRED";
                    uri = new Uri("../Resources/Images/Red.png", UriKind.Relative);
                    this.WarningIcon = new BitmapImage(uri);
                    ShowDefaultExpiryMessage();
                }
                else if (SubscriptionAlertClientService.IsExpiryInAlertsRange() || authService.IsSubscrStateExpired())
                {
                    string sSubscrAlertMessage = SubscriptionAlertClientService.GetAlertMessage();
                    if (!string.IsNullOrWhiteSpace(sSubscrAlertMessage))
                    {
                        // A non-empty alert swaps Renew for Dismiss, clears the header and uses
                        // the orange icon.
                        this.DismissVisibility = Visibility.Visible;
                        this.RenewVisibility = Visibility.Hidden;
                        this.MessageHeader = "";
                        uri = new Uri("../Resources/Images/Orange.png", UriKind.Relative);
                        this.WarningIcon = new BitmapImage(uri);
                        if (sSubscrAlertMessage.Contains("href"))
                        {
                            //Hyper link message
                            System.Net.WebHeaderCollection headerColl;
                            IAuthenticationServices authenticationService = IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");
                            authenticationService.RequestAuthHeadersManaged(out headerColl, false, false);
                            string[] authHeader = ConvertAuthHeadersToStringArray(headerColl);
                            string header = authHeader[0];
                            header = header.Replace("Authorization:Bearer ", "bearer=");
                            // The alert is split around its anchor. For Renew <a href="U">here</a>
                            // now, MessagePartOne is "Renew ". The text between the href quote and
                            // the last "</a>" is U">here, which splits on "\">" into the URL U and
                            // the link text "here". MessagePartTwo is " now". Only the first "<a
                            // href=\"" and the last "</a>" are used.
                            int index = sSubscrAlertMessage.IndexOf("<a href=\"") + "<a href=\"".Length;
                            string messagePartOne = sSubscrAlertMessage.Substring(0, sSubscrAlertMessage.IndexOf("<a href=\""));
                            int index2 = sSubscrAlertMessage.LastIndexOf("</a>");
                            string messagePartTwo = sSubscrAlertMessage.Substring(index2);
                            messagePartTwo = messagePartTwo.Replace("</a>", "");
                            string[] subString = Regex.Split(sSubscrAlertMessage.Substring(index, index2 - index), "\">");
                            // The bearer parameter is added only when the link's scheme, host and
                            // port equal those of the activation URL. It is joined with '&' if the
                            // link already has a query, and with '?' otherwise.
                            if (IsSubscriptionSiteUrl(subString[0]))
                            {
                                if (subString[0].Contains("?"))
                                {
                                    subString[0] = subString[0] + "&" + header;
                                }
                                else
                                {
                                    subString[0] = subString[0] + "?" + header;
                                }
                            }
                            this.NavigateUrl = subString[0];
                            this.MessagePartOne = messagePartOne;
                            this.MessageHyperLink = subString[1];
                            this.MessagePartTwo = messagePartTwo;
                        }
                        else
                        {
                            this.MessagePartOne = sSubscrAlertMessage;
                        }

                    }
                    else
                    {
                        if (!authService.IsSubscrStateExpired())
                        {
                            //Restore toolbar to original state
                            IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager").ReloadToolbar(false);
                        }                      
                    }                    
                }
            }
            catch (Exception)
            { }
            // Notifications are raised even after an exception, so the view shows whichever values
            // were set last. NavigateUrl is not among them, because it is only read when the link
            // command runs.
            this.RaisePropertyChanged(() => RenewVisibility);
            this.RaisePropertyChanged(() => DismissVisibility);
            this.RaisePropertyChanged(() => MessageHeader);
            this.RaisePropertyChanged(() => WarningIcon);
            this.RaisePropertyChanged(() => MessagePartOne);
            this.RaisePropertyChanged(() => MessagePartTwo);
            this.RaisePropertyChanged(() => MessageHyperLink);      
        }

     
        /// <summary>
        /// Builds one "key:value" string per header and joins repeated values with commas, so key A
        /// with values x and y gives "A:x,y". A key with no values leaves its slot null, and an
        /// empty collection gives an empty array.
        /// </summary>
        public static string[] ConvertAuthHeadersToStringArray(System.Net.WebHeaderCollection authHeaderCollection)
        {
            int count = authHeaderCollection.Count;
            string[] headerStrings = new string[count];

            for (int index = 0; index < count; index++)
            {
                string key = (string)authHeaderCollection.GetKey(index);

                string[] values = authHeaderCollection.GetValues(key);

                //Concatenate all header values into a string separated by commas.
                //This is according to the W3C specifications for HTTP Header Format at http://www.w3.org/Protocols/rfc2616/rfc2616-sec4.html#sec4.2
                string valueString = "";

                if (values != null)
                {
                    if (values.Length > 0)
                    {
                        for (int valueIndex = 0; valueIndex < values.Length; valueIndex++)
                        {
                            valueString += values[valueIndex];
                            if (valueIndex != values.Length - 1)
                            {
                                valueString += ",";
                            }
                        }
                        string s = key + ":" + valueString;
                        headerStrings[index] = s;
                    }
                }
            }

            return headerStrings;
        }

        #endregion GetSubscriptionAlert

        private static bool IsSubscriptionSiteUrl(string url)
        {
            Uri linkUri;
            Uri siteUri;
            // Both strings must parse as absolute URIs. If either fails, including the activation
            // URL, the link counts as off-site and gets no token.
            if (!Uri.TryCreate(url, UriKind.Absolute, out linkUri)
                || !Uri.TryCreate(ConfigInfo.Instance.GetSubscriptionActivationURL(), UriKind.Absolute, out siteUri))
            {
                return false;
            }
            // Uri.Port fills in the scheme's default, so an explicit 443 on an https link equals
            // an omitted port.
            return string.Equals(linkUri.Scheme, siteUri.Scheme, StringComparison.OrdinalIgnoreCase)
                && string.Equals(linkUri.Host, siteUri.Host, StringComparison.OrdinalIgnoreCase)
                && linkUri.Port == siteUri.Port;
        }

        private void OnMessageHyperLinkCommand()
        {
            // Opens NavigateUrl as GetSubscriptionAlert last set it, which may include the bearer
            // parameter.
            IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager").ShowBrowser(this.NavigateUrl);
        }

        /// <summary>
        /// Sets the text and button visibilities without raising change notifications.
        /// GetSubscriptionAlert raises them at its end.
        /// </summary>
        public void ShowDefaultExpiryMessage()
        {
            this.MessagePartOne = "";
            this.MessagePartTwo = "";
            this.MessageHyperLink = "";

            string msg = "Your Quicken membership has expired. You must renew your membership to continue access to all Evmefen. Once you renew your membership on Quicken.com, Check Membership Status from the help menu to reactivate.";
            this.MessagePartOne = msg;
            this.RenewVisibility = System.Windows.Visibility.Visible;
            this.DismissVisibility = System.Windows.Visibility.Hidden; 
        }
    }
}
