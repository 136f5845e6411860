/*
 * Models one TSM configuration entry deserialized from JSON and decides whether it applies to the
 * running install. ShouldShowTsm checks product year, country, tier, version expression, release
 * key, the QBP flag, the test or active status, and the repush count in that order. When the year
 * is not "any", it also checks subscription expiry, auto-renew and payment health, and the first
 * failing check returns false. Facts about the install come from MixpanelHelper.Instance and
 * Quicken.ini. Only when every check passes does it append query parameters to Url, so each call
 * that returns true changes Url.
 */
using Intuit.VALRENO.Features.BrowserWindow.ViewModel;
using Intuit.VALRENO.Features.Common.Utility;
using Intuit.VALRENO.Features.Entitlement;
using Intuit.VALRENO.Features.Entitlement.Enum;
using Intuit.VALRENO.Features.Entitlement.Interface;
using Intuit.VALRENO.Features.SubscriptionFeatures.Dialogs.QwOnlineInfo;
using Intuit.Dalvevik.Agent.Commons;
using Intuit.Dalvevik.Quicken.Interface.Contracts.Message;
using Intuit.Dalvevik.Quicken.Interface.Messaging;
using Intuit.Dalvevik.Services.Authentication;
using CyroLix.Authentication;
using Intuit.Dalvevik.Services.CurrentSubscription;
using Intuit.Dalvevik.Services.Mixpanel;
using Intuit.Dalvevik.Services.SubscriptionHealthCheck;
using CyroLix.SubscriptionInfo;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Windows.Interop;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Capabilities.Behavior;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using System.Globalization;
using System.Text.RegularExpressions;


namespace Intuit.VALRENO.Features.Tsm.Model
{
    /// <summary>
    /// Mode is "FUTURE", "PAST" or "any". The day bounds are read by IsExpirationDateInRange and
    /// stay 0 when the JSON omits them.
    /// </summary>
    public class ExpirationDateRange
    {
        [JsonProperty("mode")]
        public string mode { get; set; }

        [JsonProperty("minDays")]
        public int minDays { get; set; }

        [JsonProperty("maxDays")]
        public int maxDays { get; set; }


    }

    public class TsmData
    {

        #region properties

        [JsonProperty("productYear")]
        public string ProductYear { get; set; }

        /// <summary>
        /// The JSON "tier" code is matched against the installed tier name through GetMappedTeir,
        /// unless it is "any".
        /// </summary>
        [JsonProperty("tier")]
        public string Sku { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }


        [JsonProperty("canUserDismiss")]
        public string CanUserDismiss { get; set; }


        [JsonProperty("status")]
        public string Status { get; set; }



        [JsonProperty("dontShowIfUsingQBP")]
        public string  DontShowIfUsingQbp { get; set; }



        [JsonProperty("autoSignIn")]
        public string AutoSignIn { get; set; }


        [JsonProperty("contentWidth")]
        public string ContentWidth { get; set; }


        [JsonProperty("contentHeight")]
        public string ContentHeight { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("repushCount")]
        public string RepushCount { get; set; }

        [JsonProperty("release")]
        public string Release { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("id")]
        public string ConfigId { get; set; }

        [JsonProperty("configName")]
        public string ConfigName { get; set; }

        [JsonProperty("expirationDateRange")]
        public ExpirationDateRange expirationDateRange { get; set; }

        [JsonProperty("autoRenewStatus")]
        public string autoRenewStatus { get; set; }

        [JsonProperty("paymentMethodStatus")]
        public string paymentMethodStatus { get; set; }

        

        /// <summary>
        /// Both this property and NeedsAuthToken parse AutoSignIn, so they always agree. Anything
        /// other than "true" or "false", ignoring case, reads as false.
        /// </summary>
        [JsonIgnore]
        public bool IsAutoSignInNeeded
        {
            get
            {
                bool bCanUserDismiss;
                bool.TryParse(AutoSignIn, out bCanUserDismiss);
                return bCanUserDismiss;
            }
        }

        /// <summary>
        /// This getter-only value is derived from CanUserDismiss and is written out as
        /// remindMeLater when TsmData is serialized.
        /// </summary>
        [JsonProperty("remindMeLater")]
        public bool CanUserDismissTsm
        {
            get
            {
                bool bCanUserDismiss;
                bool.TryParse(CanUserDismiss, out bCanUserDismiss);
                return bCanUserDismiss;
            }
        }

        /// <summary>
        /// An empty or non-numeric contentWidth keeps the 500 default.
        /// </summary>
        [JsonProperty("browserWidth")]
        public int BrowserWidth
        {
            get
            {
                return int.TryParse(ContentWidth, out int iWidth) ? iWidth : 500;
            }
        }

        /// <summary>
        /// The same applies here: a bad contentHeight keeps the 400 default.
        /// </summary>
        [JsonProperty("browserHeight")]
        public int BrowserHeight
        {
            get
            {
                return int.TryParse(ContentHeight, out int iHeight) ? iHeight : 400;
            }
        }

        /// <summary>
        /// Serialized as needsAuthToken, this value is read from the same autoSignIn text as
        /// IsAutoSignInNeeded.
        /// </summary>
        [JsonProperty("needsAuthToken")]
        public bool NeedsAuthToken
        {
            get
            {
                bool bAutoSignIn = false;
                bool.TryParse(AutoSignIn, out bAutoSignIn);
                return bAutoSignIn;
            }
        }
        #endregion

        /// <summary>
        /// Starts the query with "?" when Url has none yet and adds "&amp;" otherwise. For example,
        /// "a/b" becomes "a/b?year=2017" and then "a/b?year=2017&amp;ver=27".
        /// </summary>
        private void AddProductParamsToUrl(string key, string value)
        {
            int queryFlag = Url.IndexOf("?", StringComparison.Ordinal);
            if (queryFlag == -1)
                value = "?" + key + "=" + value;
            else
                value = "&" + key + "=" + value;

            Url = Url + value;
        }

        //We already mapped old 2015 to legacy . New 2016 and over will come as is. hence no need to write anything here .
        private bool IsLegacy(string ProductYear)
        {
            // A "legacy" year matches only installs whose QuickenYear is 2015, 2016 or 2017.
            if (!CompareString(ProductYear, "legacy"))
            {
                return false;
            }
            //Now we had 2 products as legacy . Whatever those both were mapped to 2015 .
            if (CompareString(MixpanelHelper.Instance.QuickenYear, "2015") || CompareString(MixpanelHelper.Instance.QuickenYear, "2016") || CompareString(MixpanelHelper.Instance.QuickenYear, "2017"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// "SUBSCRIPTION" matches every install year except 2015 to 2017, so for a given install it
        /// never overlaps with "legacy".
        /// </summary>
        private bool IsYearSubsciption(string ProductYear)
        {
            if (!CompareString(ProductYear, "SUBSCRIPTION"))
            {
                return false;
            }
            if(CompareString(MixpanelHelper.Instance.QuickenYear, "2015") || CompareString(MixpanelHelper.Instance.QuickenYear, "2016") || CompareString(MixpanelHelper.Instance.QuickenYear, "2017"))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Translates tier codes into installed tier names. For example, "SE" matches "Starter" or
        /// "Starter (CA)", "DLX" matches "Deluxe" or "Deluxe (CA)", and "HB" matches "HAB" or "HB
        /// (CA)". An unknown code returns false, and the caller handles "any" itself.
        /// </summary>
        private bool GetMappedTeir(string Sku)
        {
            //For Quicken 2016 new tier mapping for Tax Product SKU with Old tier name
            if (((CompareString(Sku, "SE")) && (CompareString(MixpanelHelper.Instance.QuickenTier, "Starter")))||

                ((CompareString(Sku, "SE")) && (CompareString(MixpanelHelper.Instance.QuickenTier, "Starter (CA)"))) ||

                ((CompareString(Sku, "DLX")) && (CompareString(MixpanelHelper.Instance.QuickenTier, "Deluxe"))) ||

                ((CompareString(Sku, "DLX")) && (CompareString(MixpanelHelper.Instance.QuickenTier, "Deluxe (CA)"))) ||

                ((CompareString(Sku, "PRM")) && (CompareString(MixpanelHelper.Instance.QuickenTier, "Premier"))) ||

                ((CompareString(Sku, "HB")) && (CompareString(MixpanelHelper.Instance.QuickenTier, "HAB"))) ||

                ((CompareString(Sku, "HB")) && (CompareString(MixpanelHelper.Instance.QuickenTier, "HB (CA)"))) ||

                // QLD-2526/QLD-9278
                // We had two change the SKU name to HBR from RPM. As there are people with RPM installed . We need to show tsm with 
                // SKU=HBR for HBR and RPM users as well
                ((CompareString(Sku, "RPM")) && ((CompareString(MixpanelHelper.Instance.QuickenTier, "HBR")) || (CompareString(MixpanelHelper.Instance.QuickenTier, "RPM")))) ||
                ((CompareString(Sku, "HBR")) && ((CompareString(MixpanelHelper.Instance.QuickenTier, "HBR")) || (CompareString(MixpanelHelper.Instance.QuickenTier, "RPM"))))
                )
            {
                  return true;
            }
            return false;
        }

        /// <summary>
        /// Auto-renew targeting is accepted only for subscription-year configs, and only with
        /// ENABLED or DISABLED. Any other combination makes ShouldShowTsm reject the entry.
        /// </summary>
        private bool GetMappedAutoRenew(string Status)
        {
            if (IsYearSubsciption(ProductYear))
            {
                if (CompareString(Status, "ENABLED")|| (CompareString(Status, "DISABLED")))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Payment targeting is likewise accepted only for subscription-year configs, and only with
        /// VALID or INVALID.
        /// </summary>
        private bool GetMappedPaymentMethod(string method)
        {
            if (IsYearSubsciption(ProductYear))
            {
                if (CompareString(method, "INVALID") || (CompareString(method, "VALID")))
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsExpirationDateInRange(string expireOn, string mode, int minDays, int maxDays)
        {
            // The expiry must be exactly in yyyy-MM-dd form; any other form makes ParseExact
            // throw.
            DateTime endsOn = DateTime.ParseExact(expireOn, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            DateTime currentDate = DateTime.Now;
            // Round-tripping today through the date format drops the time of day, so ts.Days
            // counts whole calendar days.
            currentDate = DateTime.ParseExact(currentDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), "yyyy-MM-dd", CultureInfo.InvariantCulture);

            TimeSpan ts = endsOn.Subtract(currentDate);
            if ((mode == "FUTURE") || (mode == "PAST"))
            {
                // Zero for both bounds targets the expiry day itself, in either direction.
                if ((minDays == 0) && (maxDays == 0))
                {
                    if (ts.Days == 0)
                    {
                        return true;
                    }
                }

            }
            // FUTURE accepts an expiry between minDays and maxDays ahead. For example, with 7 and
            // 14, an expiry 10 days ahead gives ts.Days = 10 and passes.
            if (mode == "FUTURE")
            {
                if ((ts.Days <= maxDays) && (ts.Days >= minDays))
                {
                    return true;
                }
            }
            else if (mode == "PAST")
            {
                // PAST mirrors FUTURE into negative days. For example, with 7 and 14, an expiry 10
                // days ago gives ts.Days = -10, which lies between -14 and -7 and passes. Any
                // other mode returns false.
                if ((ts.Days >= -maxDays) && (ts.Days <= -minDays))
                {
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// A config set to ENABLED targets users whose subscription auto-renews, and DISABLED
        /// targets those whose subscription does not.
        /// </summary>
        private bool ShouldShowTsmForAutoRenewStatus(bool bAutoRenew)
        {
            if ((bAutoRenew) && (this.autoRenewStatus == "ENABLED"))
            {
                return true;
            }

            if ((!bAutoRenew) && (this.autoRenewStatus == "DISABLED"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// VALID targets users whose payment method is healthy, and INVALID targets those whose
        /// payment method is not.
        /// </summary>
        private bool ShouldShowTsmForPaymentMethodStatus(bool bPaymentHealthy)
        {
            if ((bPaymentHealthy) && (this.paymentMethodStatus == "VALID"))
            {
                return true;
            }

            if ((!bPaymentHealthy) && (this.paymentMethodStatus == "INVALID"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///  This function will return true, if we need to show the dialog
        /// </summary>
        /// <returns></returns>
        public bool ShouldShowTsm(uint skuId)
        {
            // The year passes when it equals the installed year, is "any", or matches the legacy
            // or subscription mapping.
            if (!CompareString(MixpanelHelper.Instance.QuickenYear, ProductYear)
                            && !CompareString(ProductYear, "any")
                            && !IsLegacy(ProductYear)
                            && !IsYearSubsciption(ProductYear)
                       )
            {
                return false;
            }


            // The country must equal the installed country unless the config says "any".
            if (!CompareString(MixpanelHelper.Instance.Country, Country) && !CompareString(Country, "any"))
            {
                return false;
            }

            if (!GetMappedTeir(Sku) && (!CompareString(Sku, "any")))
            {
                return false;
            }
      
            // A blank Version skips this filter. Otherwise the version expression must accept the
            // installed build.
            if(!String.IsNullOrEmpty(Version) && !DoesVersionMatter())
            {
                return false;
            }


            //Release type is Release or ExpressDownload or Beta
            if (!string.IsNullOrWhiteSpace(Release))
            {
                //From the PE it always comes as double . 
                double left = Convert.ToDouble(MixpanelHelper.Instance.ReleaseKeyTSM, CultureInfo.InvariantCulture);
                // Both release keys are parsed as invariant doubles, and a non-numeric value
                // throws here. Each is then rounded to the nearest integer for the first test.
                double right = Convert.ToDouble(Release, CultureInfo.InvariantCulture);
                int iLeft = Convert.ToInt32(left);
                int iRight = Convert.ToInt32(right);
                // If the rounded values are equal but the texts differ in length, a config key
                // shorter than the installed key rejects the entry. Otherwise the raw doubles are
                // compared. For example, installed "27.2" against Release "27.1" has equal
                // lengths, and 27.2 > 27.1 rejects the entry.
                if ((iLeft == iRight) && (MixpanelHelper.Instance.ReleaseKeyTSM.Length != Release.Length) )
                {
                    if(Release.Length < MixpanelHelper.Instance.ReleaseKeyTSM.Length)
                    {
                        return false;
                    }
                } else if (left>right)
                {
                    return false;
                }
            }

            if (DoesQbpFlagMatter())
            {
                // The suppression is recorded as a behavior event before the entry is rejected.
                string strValue = "tsmAction" + ";" + "dontShowIfUsingQBP" + ":" + "true";
                IBehaviorTracker behaviorTracker = IoC.Resolve<IBehaviorTracker>("Intuit.Dalvevik.Quicken.Interface.App.IBehaviorTracker");
                behaviorTracker.TrackUserEvent(strValue);
                return false;
            }

            // Configs marked "Test" reach only machines whose ini TestMode is "1", and configs
            // marked "Active" reach only the others.
            string testOrActive = "Active";
            if (IniFileHelper.IsTestMode())
            {
                testOrActive = "Test";
            }

            if (!CompareString(testOrActive, Status))
            {
                return false;
            }

            // The ini TSM section stores the last repush count per config id. For example, ini "2"
            // with config "2" suppresses the entry, while config "3" lets it show again. An empty
            // ini value never suppresses.
            string repushCount = IniFileHelper.GetConfigDataFromFile(ConfigId);
                //check if the server side has updated version key only then we push again else not
            if (!String.IsNullOrWhiteSpace(repushCount))
            {
                if (CompareString(repushCount, RepushCount))
                {
                    return false;
                }
            }

            // Subscription-based targeting applies only to configs tied to a specific year kind,
            // not to "any".
            if (!CompareString(ProductYear, "any"))
            {
                //We have expiration date configured , so it is not any condition .
                if (!CompareString(expirationDateRange.mode, "any"))
                {
                    // Expiry is checked against offline entitlement data, so the entitlement file
                    // must exist and its export must succeed before the date is compared.
                    string sEnmFilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Quicken\\Config\\entitlement.dat";
                    if (!File.Exists(sEnmFilePath))
                    {
                        return false;
                    }
                    SubscriptionClientService sbcs = new SubscriptionClientService(true);
                    if (!sbcs.ExportProductInformationSubscrRequestOffline())
                    {
                        return false;
                    }
                    if(!sbcs.IsEntitlementPresent)
                    {
                        return false;
                    }

                    if(!IsExpirationDateInRange(sbcs.SubscriptionExpiresOn, expirationDateRange.mode, expirationDateRange.minDays, expirationDateRange.maxDays))
                    {
                        return false;
                    }
                }
                if (!CompareString(autoRenewStatus, "any"))
                {
                    // Auto-renew state requires a valid sign-in session and a successful fetch of
                    // current subscriptions. Either failure rejects the entry.
                    IOAuthServices oAuthServices = IoC.Resolve<IOAuthServices>("Intuit.Dalvevik.Services.Authentication.IOAuthServices");
                    if ((oAuthServices == null) || (!oAuthServices.IsSessionValid(false)))
                    {
                        return false;
                    }
                    SubscriptionInfoClientService SubscriptionInfoClientService = new SubscriptionInfoClientService();
                    if (!SubscriptionInfoClientService.GetCurrentSubscriptions())
                    {
                        return false;
                    }


                    if (!GetMappedAutoRenew(autoRenewStatus))
                    {
                        return false;
                    }

                    if (!ShouldShowTsmForAutoRenewStatus(SubscriptionInfoClientService.AutoRenew))
                    {
                        return false;
                    }
                }
                if (!CompareString(paymentMethodStatus, "any"))
                {
                    // The mapping check runs before the network health check, so unsupported
                    // combinations never trigger the service call.
                    if (!GetMappedPaymentMethod(paymentMethodStatus))
                    {
                        return false;
                    }

                    SubscriptionHealthCheckClientService SubscriptionHealthCheckClientService = new SubscriptionHealthCheckClientService();
                    // A failed health-check call rejects the entry rather than ignoring the
                    // payment filter.
                    if (SubscriptionHealthCheckClientService.GetHealthCheck())
                    {
                        if (!ShouldShowTsmForPaymentMethodStatus(SubscriptionHealthCheckClientService.PaymentMethodHealthy))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }

                }
            }

            // These parameters are reached only after every filter has passed.
            AddProductParamsToUrl("year", MixpanelHelper.Instance.QuickenYear);
            // ver carries the config's Version text as written, including any operator, or the app
            // build number when Version is blank.
            AddProductParamsToUrl("ver", string.IsNullOrWhiteSpace(Version) ? MixpanelHelper.Instance.AppBuildNumber : Version); //app build number
            AddProductParamsToUrl("sku", skuId.ToString());
            AddProductParamsToUrl("ProdAlias", MixpanelHelper.Instance.ProductKey);

            return true;

        }


        /// <summary>
        /// The comparison ignores case under the current culture. Two nulls compare equal, and null
        /// never equals a non-null string.
        /// </summary>
        private static bool CompareString(string left, string right)
        {
            return (string.Compare(left, right, StringComparison.CurrentCultureIgnoreCase) == 0);
        }

        private static int CompareStringForGreater(string left, string right)
        {
            return (string.Compare(left, right, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Returns true unless strVersion begins with strOperator and the comparison contradicts
        /// it. After the operator is removed, only digits and dots may remain.
        /// </summary>
        public bool HelperDoesVersionMatter(string strVersion, string strOperator)
        {
            Regex regex = new Regex(@"^[0123456789.]*$");
            if (strVersion.StartsWith(strOperator))
            {
                strVersion = strVersion.Replace(strOperator, "");

                if (!regex.IsMatch(strVersion))
                {
                    return false;
                }

                // An empty or malformed string, for example "1..2", fails the filter.
                var version1 = new Version(MixpanelHelper.Instance.AppBuildNumber);
                System.Version version2;
                if (!System.Version.TryParse(strVersion, out version2))
                {
                    return false;
                }
                var result = version1.CompareTo(version2);
                if (strOperator == "<=")
                {
                   if(result > 0)
                   {
                        return false;
                   }
                }
                else if (strOperator == "<")
                {
                    if (result >= 0)
                    {
                        return false;
                    }
                }
                else if (strOperator == ">=")
                {
                    if (result < 0)
                    {
                        return false;
                    }
                }
                else if (strOperator == ">")
                {
                    if (result <= 0)
                    {
                        return false;
                    }
                }
                else if (strOperator == "==")
                {
                    if(result != 0)
                    {
                        return false;
                    }
                }
                else if (strOperator == "=")
                {
                    if (result != 0)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        //tsmVersion can be <22.2.21.26, >22.2.21.26, >=22.2.21.26,<=22.2.21.26,22.2.21.26 
        public bool DoesVersionMatter()
        {
            // Spaces are removed first, so "<= 27.1" is read as "<=27.1". Only digits, dots and
            // the characters <, > and = survive the filter.
            string strVersion = Version.Replace(" ", "");
            Regex regex = new Regex(@"^[0123456789.<>=]*$");
            if (!regex.IsMatch(strVersion))
            {
                return false;
            }
            if (!String.IsNullOrEmpty(Version))
            {
                // Two-character operators are tested before their one-character prefixes, so "<="
                // is never treated as "<" and "==" is never treated as "=".
                if(strVersion.StartsWith("<="))
                {
                    if (!HelperDoesVersionMatter(strVersion, "<="))
                    {
                        return false;
                    }
                }
                else if(strVersion.StartsWith("<"))
                {
                    if (!HelperDoesVersionMatter(strVersion, "<"))
                    {
                        return false;
                    }
                }
                else if (strVersion.StartsWith(">="))
                {
                    if (!HelperDoesVersionMatter(strVersion, ">="))
                    {
                        return false;
                    }
                }
                else if (strVersion.StartsWith(">"))
                {
                    if (!HelperDoesVersionMatter(strVersion, ">"))
                    {
                        return false;
                    }
                }
                else if (strVersion.StartsWith("=="))
                {
                    if (!HelperDoesVersionMatter(strVersion, "=="))
                    {
                        return false;
                    }
                }
                else if (strVersion.StartsWith("="))
                {
                    if (!HelperDoesVersionMatter(strVersion, "="))
                    {
                        return false;
                    }
                }
                else
                {
                    //default behavior should be <=
                    var version1 = new Version(MixpanelHelper.Instance.AppBuildNumber);
                    System.Version version2;
                    if (!System.Version.TryParse(strVersion, out version2))
                    {
                        return false;
                    }
                    var result = version1.CompareTo(version2);

                    if (result > 0)
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true only when the ini AFS QBP value is "1" and the config's dontShowIfUsingQBP
        /// parses as true.
        /// </summary>
        public bool DoesQbpFlagMatter()
        {
            string qbpValue = IniFileHelper.GetQbpValue();
            if (CompareString(qbpValue, "1"))
            {
                bool bqbp;
                bool.TryParse(DontShowIfUsingQbp, out bqbp);
                return bqbp;
            }
            return false;
        }
    }
}
