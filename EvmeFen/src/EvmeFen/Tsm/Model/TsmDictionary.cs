/*
 * Defines the JSON shape of a server-delivered TSM configuration entry and decides whether an
 * entry applies to the running install. ShouldShowTsm checks the entry in this order: year,
 * country, tier, version, release, QBP flag, status against test mode, repush count, then
 * subscription expiry, auto-renew and payment method. It returns false at the first mismatch.
 * Product facts come from MixpanelHelper.Instance, local settings from IniFileHelper and
 * subscription state from service clients. On success it appends year, ver, sku and ProdAlias
 * query parameters to Url, so each successful call appends them again.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Garmevo.Interface;
using Intuit.Dalvevik.Services.Mixpanel;
using Intuit.Dalvevik.Services.SubscriptionHealthCheck;
using CyroLix.SubscriptionInfo;
using Intuit.Dalvevik.Services.CurrentSubscription;
using CyroLix.Authentication;
using EvmeFen.Tsm;
using Newtonsoft.Json;
using System.Net.Sockets;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using System.Windows;

namespace EvmeFen.Tsm.Model
{
    /// <summary>
    /// mode is compared with "FUTURE", "PAST" or "any". minDays and maxDays give the window in
    /// whole days that IsExpirationDateInRange tests the subscription expiry against.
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

    /// <summary>
    /// Most values stay as the strings delivered in the JSON and are parsed only when a computed
    /// property or a check reads them. ConfigId and ConfigName are overwritten by TsmHelper after
    /// deserialization.
    /// </summary>
    public class TsmData
    {
        [JsonProperty("productYear")]
        public string ProductYear { get; set; }
        /// <summary>
        /// The JSON "tier" code; GetMappedTeir matches it against the running tier.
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
        public string DontShowIfUsingQbp { get; set; }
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

        [JsonIgnore]
        public bool IsAutoSignInNeeded
        {
            // Boolean.TryParse ignores case and leaves false for null, empty or non-boolean text,
            // so "True" and "true" both give true and "yes" gives false.
            get
            {
                bool bRet;
                Boolean.TryParse(AutoSignIn, out bRet);
                return bRet;
            }
        }

        /// <summary>
        /// Get-only with a JsonProperty, so it is written as "remindMeLater" when serialized but
        /// ignored when deserializing.
        /// </summary>
        [JsonProperty("remindMeLater")]
        public bool CanUserDismissTsm
        {
            get
            {
                bool bRet;
                Boolean.TryParse(CanUserDismiss, out bRet);
                return bRet;
            }
        }

        [JsonProperty("browserWidth")]
        public int BrowserWidth
        {
            // For example, ContentWidth "640" gives 640 and "640px" gives 500.
            get
            {
                // The default of 500 is kept when ContentWidth is missing or not a number.
                return int.TryParse(ContentWidth, out int width) ? width : 500;
            }
        }

        [JsonProperty("browserHeight")]
        public int BrowserHeight
        {
            get
            {
                // As with width, a missing or non-numeric ContentHeight keeps the default of 400.
                return int.TryParse(ContentHeight, out int height) ? height : 400;
            }
        }

        /// <summary>
        /// Parses the same AutoSignIn text as IsAutoSignInNeeded, so the two properties always
        /// agree.
        /// </summary>
        [JsonProperty("needsAuthToken")]
        public bool NeedsAuthToken
        {
            get
            {
                bool tokenNeeded = false;
                bool.TryParse(AutoSignIn, out tokenNeeded);
                return tokenNeeded;
            }
        }

        /// <summary>
        /// Requires a non-null Url. The first parameter is joined with '?' and later ones with
        /// '&amp;'. For example, a Url with no '?' plus ("year","2019") then ("ver","27.1") ends in
        /// "?year=2019&amp;ver=27.1". Values are appended without URL encoding.
        /// </summary>
        private void AddProductParamsToUrl(string key, String value)
        {
            if (Url.IndexOf("?", StringComparison.Ordinal) == -1)
            {
                value = "?" + key + "=" + value;
            }
            else
            {
                value = "&" + key + "=" + value;
            }
            Url += value;
        }

        /// <summary>
        /// Returns true only when the ini value QBP in section AFS equals "1", ignoring case, and
        /// DontShowIfUsingQbp parses as true. Unparseable text counts as false.
        /// </summary>
        public bool DoesQbpFlagMatter()
        {
            if (CompareString(IniFileHelper.GetQbpValue(), "1"))
            {
                bool shouldNotShow;
                Boolean.TryParse(DontShowIfUsingQbp, out shouldNotShow);
                return shouldNotShow;
            }
            return false;
        }

        public bool HelperDoesVersionMatter(string strVersion, string strOperator)
        {
            // The empty string also matches; it then fails TryParse below and returns false.
            Regex regexVersion = new Regex(@"^[0123456789.]*$");

            if (strVersion.StartsWith(strOperator))
            {
                strVersion = strVersion.Replace(strOperator, "");
                if (!regexVersion.IsMatch(strVersion))
                {
                    return false;
                }
                // Text the regex accepts but Version cannot parse, such as "1..2" or a single
                // number with no dot, fails the filter.
                Version currentProd = new Version(MixpanelHelper.Instance.AppBuildNumber);
                System.Version tsmProd;
                if (!System.Version.TryParse(strVersion, out tsmProd))
                {
                    return false;
                }

                // Negative when the running build is older than the configured version, zero when
                // equal, positive when newer.
                int rslt = currentProd.CompareTo(tsmProd);

                if (strOperator == "<=")
                {
                    if (rslt > 0)
                    {
                        return false;
                    }
                }
                else if (strOperator == "<")
                {
                    if (rslt >= 0)
                    {
                        return false;
                    }
                }
                else if (strOperator == ">=")
                {
                    if (rslt < 0)
                    {
                        return false;
                    }
                }
                else if (strOperator == ">")
                {
                    if (rslt <= 0)
                    {
                        return false;
                    }
                }
                else if (strOperator == "==")
                {
                    if (rslt != 0)
                    {
                        return false;
                    }
                }
                else if (strOperator == "=")
                {
                    if (rslt != 0)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// ShouldShowTsm calls this only when Version is non-empty. Spaces are stripped first, and
        /// any character outside digits, dots and &lt;&gt;= rejects the entry.
        /// </summary>
        public bool DoesVersionMatter()
        {
            string strVersionTemp = Version.Replace(" ", "");
            Regex regexVersionTemp = new Regex(@"^[0123456789.<>=]*$");
            if (!regexVersionTemp.IsMatch(strVersionTemp))
            {//characters other than 0123456789.<>= found
                return false;
            }
            // A Version of only spaces reaches this point as "": it passes the regex, matches no
            // operator and fails TryParse in the default branch, giving false.
            if (!string.IsNullOrEmpty(Version))
            {
                // Two-character operators are tested before their one-character prefixes. If "<"
                // were tested first, "<=1.2" would become "=1.2" and fail the digit regex.
                if (strVersionTemp.StartsWith("<="))
                {
                    if (!HelperDoesVersionMatter(strVersionTemp, "<="))
                    {
                        return false;
                    }
                }
                else if (strVersionTemp.StartsWith("<"))
                {
                    if (!HelperDoesVersionMatter(strVersionTemp, "<"))
                    {
                        return false;
                    }
                }
                else if (strVersionTemp.StartsWith(">="))
                {
                    if (!HelperDoesVersionMatter(strVersionTemp, ">="))
                    {
                        return false;
                    }
                }
                else if (strVersionTemp.StartsWith(">"))
                {
                    if (!HelperDoesVersionMatter(strVersionTemp, ">"))
                    {
                        return false;
                    }
                }
                else if (strVersionTemp.StartsWith("=="))
                {
                    if (!HelperDoesVersionMatter(strVersionTemp, "=="))
                    {
                        return false;
                    }
                }
                else if (strVersionTemp.StartsWith("="))
                {
                    if (!HelperDoesVersionMatter(strVersionTemp, "="))
                    {
                        return false;
                    }
                }
                else // default is <=
                {
                    Version currentProd = new Version(MixpanelHelper.Instance.AppBuildNumber);
                    System.Version tsmProd;
                    if (!System.Version.TryParse(strVersionTemp, out tsmProd))
                    {
                        return false;
                    }

                    if (currentProd.CompareTo(tsmProd) > 0)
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
        /// True only for a "legacy" entry while the running year is 2015, 2016 or 2017.
        /// </summary>
        private bool IsLegacy(string ProductYear)
        {
            if (!CompareString(ProductYear, "legacy"))
            {
                return false;
            }
            if (CompareString(MixpanelHelper.Instance.QuickenYear, "2015")
                || CompareString(MixpanelHelper.Instance.QuickenYear, "2016")
                || CompareString(MixpanelHelper.Instance.QuickenYear, "2017"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The complement of IsLegacy for "SUBSCRIPTION" entries: they apply to every running year
        /// except 2015, 2016 and 2017.
        /// </summary>
        private bool IsYearSubsciption(string ProductYear)
        {
            if (!CompareString(ProductYear, "SUBSCRIPTION"))
            {
                return false;
            }
            if (CompareString(MixpanelHelper.Instance.QuickenYear, "2015")
                || CompareString(MixpanelHelper.Instance.QuickenYear, "2016")
                || CompareString(MixpanelHelper.Instance.QuickenYear, "2017"))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Maps server tier codes to running tier names. &amp;&amp; binds tighter than ||, so each
        /// line is one code/name pair. For example, "DLX" matches "Deluxe" or "Deluxe (CA)", and
        /// both "RPM" and "HBR" accept a running tier of "HBR" or "RPM".
        /// </summary>
        private bool GetMappedTeir(string Sku)
        {
            if (CompareString(Sku, "SE") && CompareString(MixpanelHelper.Instance.QuickenTier, "Starter") ||
                CompareString(Sku, "SE") && CompareString(MixpanelHelper.Instance.QuickenTier, "Starter (CA)") ||
                CompareString(Sku, "DLX") && CompareString(MixpanelHelper.Instance.QuickenTier, "Deluxe") ||
                CompareString(Sku, "DLX") && CompareString(MixpanelHelper.Instance.QuickenTier, "Deluxe (CA)") ||
                CompareString(Sku, "PRM") && CompareString(MixpanelHelper.Instance.QuickenTier, "Premier") ||
                CompareString(Sku, "HB") && CompareString(MixpanelHelper.Instance.QuickenTier, "HAB") ||
                CompareString(Sku, "HB") && CompareString(MixpanelHelper.Instance.QuickenTier, "HB (CA)") ||
                CompareString(Sku, "RPM") && (CompareString(MixpanelHelper.Instance.QuickenTier, "HBR") || CompareString(MixpanelHelper.Instance.QuickenTier, "RPM")) ||
                CompareString(Sku, "HBR") && (CompareString(MixpanelHelper.Instance.QuickenTier, "HBR") || CompareString(MixpanelHelper.Instance.QuickenTier, "RPM")))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the ProductYear field, not a parameter. It accepts only ENABLED or DISABLED,
        /// ignoring case, and only on a subscription-year entry.
        /// </summary>
        private bool GetMappedAutoRenew(string Status)
        {
            if (IsYearSubsciption(ProductYear))
            {
                if (CompareString(Status, "ENABLED") || CompareString(Status, "DISABLED"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Like GetMappedAutoRenew, but for the payment values VALID and INVALID.
        /// </summary>
        private bool GetMappedPaymentMethod(string method)
        {
            if (IsYearSubsciption(ProductYear))
            {
                if (CompareString(method, "INVALID") || CompareString(method, "VALID"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// expireOn must be exactly yyyy-MM-dd, or ParseExact throws. Both dates sit at midnight,
        /// so difference.Days counts whole calendar days. For FUTURE, an expiry 10 days ahead
        /// passes with minDays 7 and maxDays 30. For PAST, an expiry 5 days ago gives -5 and passes
        /// when minDays ≤ 5 ≤ maxDays. mode is compared case-sensitively, and any other mode
        /// returns false.
        /// </summary>
        private bool IsExpirationDateInRange(string expireOn, string mode, int minDays, int maxDays)
        {
            // convert expireOn to a DateTime at 00:00:00
            var formatedExpireOnDate = DateTime.ParseExact(expireOn, "yyyy-MM-dd", CultureInfo.InvariantCulture);

            // convert now to a DateTime at 00:00:00
            var dateNow = DateTime.Now;
            var formatedDateNow = DateTime.ParseExact(dateNow.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), "yyyy-MM-dd", CultureInfo.InvariantCulture);

            // Find the numeber of days from now.
            TimeSpan difference = formatedExpireOnDate.Subtract(formatedDateNow);

            // Compare expirationDate to configuration
            if ((mode == "FUTURE" || mode == "PAST") && minDays == 0 && maxDays == 0)
            {
                // Special case: range is Days from today, in this case return true only if it is today.
                if (0 == difference.Days)
                    return true;
            }
            else if ("FUTURE" == mode)
            {
                if (difference.Days <= maxDays && difference.Days >= minDays)
                {
                    return true;
                }
            }
            else if ("PAST" == mode)
            {
                if (difference.Days >= -maxDays && difference.Days <= -minDays)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True when the subscription's actual auto-renew state matches the configured one. This
        /// uses ==, so case matters here, unlike in GetMappedAutoRenew.
        /// </summary>
        private bool ShouldShowTsmForAutoRenewStatus(bool bAutoRenew)
        {
            if (bAutoRenew && autoRenewStatus == "ENABLED")
            {
                return true;
            }
            else if (!bAutoRenew && autoRenewStatus == "DISABLED")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same pairing for payment health: healthy needs "VALID" and unhealthy needs "INVALID",
        /// compared case-sensitively.
        /// </summary>
        private bool ShouldShowTsmForPaymentMethodStatus(bool bPaymentHealthy)
        {
            if (bPaymentHealthy && paymentMethodStatus == "VALID")
            {
                return true;
            }
            else if (!bPaymentHealthy && paymentMethodStatus == "INVALID")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// skuId is used only as the sku URL parameter; every filter reads the object's own fields.
        /// </summary>
        public bool ShouldShowTsm(uint skuId)
        {
            // Passes when ProductYear equals the running year, is "any", or is a legacy or
            // subscription entry that fits the running year. For example, "SUBSCRIPTION" passes
            // with a running year of 2019.
            if (!CompareString(MixpanelHelper.Instance.QuickenYear, ProductYear) && !CompareString(ProductYear, "any") && !IsLegacy(ProductYear) && !IsYearSubsciption(ProductYear))
            {
                return false;
            }

            if (!CompareString(MixpanelHelper.Instance.Country, Country) && !CompareString(Country, "any"))
            {
                return false;
            }

            if (!GetMappedTeir(Sku) && !CompareString(Sku, "any"))
            {
                return false;
            }

            // An empty Version skips version filtering entirely.
            if (!String.IsNullOrEmpty(Version) && !DoesVersionMatter())
            {
                return false;
            }

            if (!String.IsNullOrWhiteSpace(Release))
            {
                // Some simple code to allow our SKUs to work with single or double digit Release info.
                double builtWith = Convert.ToDouble(MixpanelHelper.Instance.ReleaseKeyTSM, CultureInfo.InvariantCulture);
                double server = Convert.ToDouble(Release, CultureInfo.InvariantCulture);

                int intBuiltWith = Convert.ToInt32(builtWith);
                int intServer = Convert.ToInt32(server);

                if (intBuiltWith == intServer &&
                    MixpanelHelper.Instance.ReleaseKeyTSM.Length != Release.Length)
                {
                    // We are trying to convert a shorter release to a longer release.
                    if (Release.Length < MixpanelHelper.Instance.ReleaseKeyTSM.Length)
                    {
                        return false;
                    }
                }
                else if (builtWith > server)
                {
                    return false;
                }
            }

            // The suppression is recorded as a user event before the entry is rejected.
            if (DoesQbpFlagMatter())
            {
                string strUserEvent = "tsmAction;dontShowIfUsingQBP:true";
                IBehaviorTracker _behaviorTracker = IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
                _behaviorTracker.TrackUserEvent(strUserEvent);
                return false;
            }

            // Status must be "Active", or "Test" when the ini TestMode is "1"; the comparison
            // ignores case.
            var strTestActive = "Active";
            if (IniFileHelper.IsTestMode())
            {
                strTestActive = "Test";
            }

            if (!CompareString(strTestActive, Status))
            {
                return false;
            }

            // The TSM section keyed by ConfigId holds a stored count. When it equals the entry's
            // RepushCount, the entry is hidden. For example, stored "2" hides RepushCount "2" but
            // not "3", and a missing key never hides.
            var strRepushCount = IniFileHelper.GetConfigDataFromFile(ConfigId);
            if (!string.IsNullOrWhiteSpace(strRepushCount))
            {
                if (CompareString(strRepushCount, RepushCount))
                {
                    return false;
                }
            }

            // Check if this TSM is to determine if user has a valid subscription.
            if (!CompareString(ProductYear, "any"))
            {
                if (!CompareString(expirationDateRange.mode, "any"))
                {
                    // The expiry check needs the local entitlement.dat, a successful offline
                    // export and a present entitlement before the date range is tested.
                    var userProfileDatFile = Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\Garmevo\\Config\\entitlement.dat";
                    if (!File.Exists(userProfileDatFile))
                    {
                        return false;
                    }

                    SubscriptionClientService subService = new SubscriptionClientService(true);
                    if (!subService.ExportProductInformationSubscrRequestOffline())
                    {
                        return false;
                    }

                    if (!subService.IsEntitlementPresent)
                    {
                        return false;
                    }

                    if (!IsExpirationDateInRange(subService.SubscriptionExpiresOn, expirationDateRange.mode, expirationDateRange.minDays, expirationDateRange.maxDays))
                    {
                        return false;
                    }
                }

                // Auto-renew needs a valid session and fetched subscriptions, and the configured
                // value must map, before the actual AutoRenew flag is compared.
                if (!CompareString(autoRenewStatus, "any"))
                {
                    IOAuthServices authService = IoC.Resolve<IOAuthServices>("CyroLix.Authentication.IOAuthServices");
                    if (authService == null || !authService.IsSessionValid(false))
                    {
                        return false;
                    }

                    SubscriptionInfoClientService subService = new SubscriptionInfoClientService();
                    if (!subService.GetCurrentSubscriptions())
                    {
                        return false;
                    }

                    if (!GetMappedAutoRenew(autoRenewStatus))
                    {
                        return false;
                    }

                    if (!ShouldShowTsmForAutoRenewStatus(subService.AutoRenew))
                    {
                        return false;
                    }
                }

                if (!CompareString(paymentMethodStatus, "any"))
                {
                    // Here the configured value is mapped before the service is called; a failed
                    // health check also rejects the entry.
                    if (!GetMappedPaymentMethod(paymentMethodStatus))
                    {
                        return false;
                    }

                    SubscriptionHealthCheckClientService subService = new SubscriptionHealthCheckClientService();
                    if (subService.GetHealthCheck())
                    {
                        if (!ShouldShowTsmForPaymentMethodStatus(subService.PaymentMethodHealthy))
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

			// Add product info to URL
            AddProductParamsToUrl("year", MixpanelHelper.Instance.QuickenYear);
            // ver carries the configured Version text when present, which can include an operator
            // such as "<=27.1", and otherwise the running build number.
            AddProductParamsToUrl("ver", String.IsNullOrWhiteSpace(Version) ? MixpanelHelper.Instance.AppBuildNumber : Version);
            AddProductParamsToUrl("sku", skuId.ToString());
            AddProductParamsToUrl("ProdAlias", MixpanelHelper.Instance.ProductKey);
            return true;
        }

        /// <summary>
        /// Culture-aware and case-insensitive. Two nulls compare equal, but null against any text
        /// does not, so a missing Country only matches through the "any" check.
        /// </summary>
        private static bool CompareString(String left, String right)
        {
            return String.Compare(left, right, StringComparison.CurrentCultureIgnoreCase) == 0;
        }

        private static int CompareStringForGreater(String left, String right)
        {
            return (String.Compare(left, right, StringComparison.CurrentCultureIgnoreCase));
        }
    }
}
