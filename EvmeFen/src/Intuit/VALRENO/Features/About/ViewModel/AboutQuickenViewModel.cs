/*
 * View model behind an about dialog, filled in one of two ways. The build-string constructor
 * serves the converter and validator tools. The SKU constructor serves the main app and pulls its
 * values from the MixpanelHelper and AboutGarmevoHelper singletons and an IAuth service.
 * IsQuickenApp records which way was used. Both constructors chain to the parameterless one, which
 * wires three commands. Each command closes the Window passed to it and may then open another
 * dialog through AboutGarmevoHelper. The setters raise nothing themselves, so all values are set
 * in the constructors.
 */
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Intuit.Dalvevik.Services.Mixpanel;
using System;
using System.Globalization;
using System.Windows;

namespace EvmeFen.About.ViewModel
{
    public class AboutQuickenViewModel : ViewModelBase
    {
        /// <summary>
        /// Both other constructors chain here, so every instance has the three commands, and each
        /// command expects the hosting Window as its parameter.
        /// </summary>
        public AboutQuickenViewModel()
        {
            CancelCommand = new DelegateCommand<Window>(OnCancelCommand);
            LegalCommand =  new DelegateCommand<Window>(OnLegalCommand);
            NavigateBackCommand = new DelegateCommand<Window>(OnNavigateBackCommand);
        }

        /// <summary>
        /// Expects buildVersion as exactly three semicolon-separated parts; e.g. "2.1; 345; 7" with
        /// QuickenConverter gives version "2.1", build "345" and year "Converter " followed by "
        /// 7", since the third part is appended without Trim.
        /// </summary>
        public AboutQuickenViewModel(string buildVersion, AboutDialogType aboutDialogType) : this()
        {  
            IsQuickenApp = false;
            string[] versionData = buildVersion.Split(';');
            // Any other part count, including a string with no semicolon, returns early and leaves
            // the version properties null.
            if (versionData.Length != 3) return;
            QuickenVersion = versionData[0].Trim();
            QuickenBuildNumber = versionData[1].Trim();
            // Every dialog type other than QuickenConverter gets the "Validator " prefix.
            QuickenYear = Convert.ToString(aboutDialogType == AboutDialogType.QuickenConverter ? "Converter " : "Validator ") + versionData[2];
        }

        /// <summary>
        /// Year, version and build come from MixpanelHelper rather than from the arguments; only
        /// the SKU text and the beta date are taken from the caller.
        /// </summary>
        public AboutQuickenViewModel(string betaConkDateString, string skuFullName) : this()
        {
            IsQuickenApp = true;
            QuickenCountry = "Canada";
            IAuth subInfo = IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth");
            // Version
            QuickenYear = MixpanelHelper.Instance.QuickenYear;
            QuickenVersion = MixpanelHelper.Instance.ReleaseKey;
            QuickenBuildNumber = MixpanelHelper.Instance.AppBuildNumber;
            // Each literal prefix gains " - " after it, and each doubled ampersand collapses to
            // one, e.g. "A && B" becomes "A & B".
            QuickenSku = skuFullName.Replace("Quicken ", "Quicken - ");
            QuickenSku = QuickenSku.Replace("&&", "&");
            // With no active subscription the cleaned SKU text is dropped for a fixed string.
            if (subInfo.IsNoSubscrState())
            {
                QuickenSku = "Quicken";
            }
            // Registered Id
            RegisteredId = AboutGarmevoHelper.Instance.GetSubscrUserName();

            //Beta Version Conk Date
            IsBetaVersion = !string.IsNullOrWhiteSpace(betaConkDateString);
            // A beta date takes precedence, so the subscription expiry text is built only when
            // betaConkDateString is blank.
            if (IsBetaVersion) 
            {
                DateTime convertedDate;
                DateTime.TryParse(betaConkDateString, out convertedDate);
                BetaVersionConk = string.Format("This build expires on {0}", convertedDate.ToShortDateString());
            }   // Show subscription expiry date when not a beta build,
            else if (subInfo != null)
            {
                DateTime subExpDateConverted;
                String subExpDate = subInfo.GetSubscrExpiryDate();
                String dateFormat = "MM-dd-yyyy";
                // Only the exact MM-dd-yyyy form parses, and the null provider means the current
                // culture; any other form leaves BetaVersionConk and SubscriptionValidMsg null.
                bool parsed = DateTime.TryParseExact(subExpDate, dateFormat, null, DateTimeStyles.None, out subExpDateConverted);
                if (parsed && subExpDate.Length > 0)
                {
                    BetaVersionConk = string.Format("{0}", subExpDateConverted.ToLongDateString());
                    if (subExpDateConverted > DateTime.Now)     // still certified
                    {
                        BetaVersionConk += " ( ttt days from today )";
                        SubscriptionValidMsg = "Membership valid until:";
                        // TimeSpan.Days truncates, so an expiry 10 days and 6 hours ahead gives
                        // the long date followed by "( 10 days from today )", and less than a day
                        // left gives 0 days.
                        string span = (subExpDateConverted - DateTime.Now).Days.ToString();
                        if (span != "1")
                        {
                            BetaVersionConk = BetaVersionConk.Replace("ttt", span);
                        }
                        else
                        {
                            // With exactly one whole day left, the date text is replaced entirely
                            // instead of appended to.
                            BetaVersionConk = "( tomorrow )";
                        }
                    }
                    else
                    {
                        // An expiry at or before now keeps only the long date and changes the
                        // label.
                        SubscriptionValidMsg = "Membership expired on:";
                    }
                }
            }

            // Requires both a non-blank registered id and the helper's registered flag.
            IsProductRegistered = !string.IsNullOrWhiteSpace(RegisteredId) && MixpanelHelper.Instance.IsQuickenRegistered;
            String countryName = subInfo.GetCountryName();
            // Exact, case-sensitive comparison, so "CA" or "Canada" yields false.
            IsCountryCA = (countryName == "ca");
        }

        public String QuickenYear { get; set; }

        public String QuickenSku { get; set; }

        public String QuickenVersion { get; set; }

        public String QuickenBuildNumber { get; set; }

        public String BetaVersionConk { get; set; }

        public bool IsBetaVersion { get; set; }

        public String RegisteredId { get; set; }

        public String QuickenCountry { get; set; }

        public String SubscriptionValidMsg { get; set; }

        public bool IsProductRegistered { get; set; }

        public bool IsCountryCA { get; set;  }

        public bool IsQuickenApp { get; set; }

        public DelegateCommand<Window> CancelCommand { get; set; }

        public DelegateCommand<Window> LegalCommand { get; set; }

        public DelegateCommand<Window> NavigateBackCommand { get; set; }

        private void OnCancelCommand(Window parentWindow)
        {
            parentWindow.Close();
        }

        /// <summary>
        /// Closes this window first, then asks the helper to show the legal dialog.
        /// </summary>
        private void OnLegalCommand(Window parentWindow)
        {
            parentWindow.Close();
            AboutGarmevoHelper.Instance.ShowAboutGarmevoLegalDialog();
        }

        /// <summary>
        /// Reopens the about dialog matching the helper's stored AboutDialogType, passing
        /// SkuFullName or BuildInfo in the form the matching constructor expects; for any other
        /// type it only closes.
        /// </summary>
        private void OnNavigateBackCommand(Window parentWindow)
        {
            parentWindow.Close();
            if (AboutGarmevoHelper.Instance.AboutDialogType == AboutDialogType.Quicken)
            {
                AboutGarmevoHelper.Instance.ShowAboutGarmevoDialog(AboutGarmevoHelper.Instance.SkuFullName);
            }
            else if (AboutGarmevoHelper.Instance.AboutDialogType == AboutDialogType.QuickenConverter)
            {
                AboutGarmevoHelper.Instance.ShowAboutGarmevoConverter(AboutGarmevoHelper.Instance.BuildInfo);
            }
            else if (AboutGarmevoHelper.Instance.AboutDialogType == AboutDialogType.QuickenValidator)
            {
                AboutGarmevoHelper.Instance.ShowAboutGarmevoValidator(AboutGarmevoHelper.Instance.BuildInfo);
            }
        }
    }
}
