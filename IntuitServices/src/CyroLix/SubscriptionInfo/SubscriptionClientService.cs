/*
 * Fetches, verifies, stores and interprets signed entitlement receipts, and exposes the chosen
 * subscription through settable properties. Online, ExportProductInformationSubscrRequest posts
 * the serialized ProductInformation through MakeHttpsRequest, verifies the returned bytes as a
 * GarmevoReceipt, writes the encoded receipt to entitlement.dat and passes its payload to
 * SetReceipt. The offline exports read that file back, verify it again, and hand the payload to
 * SetReceipt, ReadBillPaySubscrInfo or ReadOLBSubscrInfo. Each of these readers overwrites the
 * shared SkuName, date and active properties. When SubscriptionOverride allows it, every export
 * skips network and file and fills fixed values instead.
 */
using Newtonsoft.Json;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.Net;
using Garmevo.Interface.GarmevoConfig;
using CyroLix.Authentication;
using Intuit.Dalvevik.Services.Authentication;
using Intuit.Dalvevik.Services.Mixpanel;
using CyroLix.SubscriptionInfo.RequestObjects;
using CyroLix.SubscriptionInfo.ResponseObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using CyroLix.SubscriptionInfo.Helper;
using System.Security.Cryptography.X509Certificates;
using System.IO;

namespace CyroLix.SubscriptionInfo
{
    public class SubscriptionClientService
    {
        #region private variables
        /// <summary>
        /// Raw bytes of the last OK online response, exactly as passed to DecodeAndVerify.
        /// </summary>
        byte[] signature;
        private string skuName;
        private string skuNameCA;
        private string skuNameUS;
        #endregion

        /// <summary>
        /// Win32 call that writes one key under a section of an INI file; SetReceipt uses it to
        /// record the alert and expiry dates.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        #region public properties
        public string UserId { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// Holds the MAC address echoed in the receipt's device entry.
        /// </summary>
        public string DeviceId { get; set; }
        public string ApplicationPlatform { get; set; }
        public string ApplicationVersion { get; set; }
        public string SkuName
        {
            get
            {
                return skuName;
            }
            // Setting a non-blank SKU also looks up InternalSkuName in entitlementMap and takes
            // EntitlementCountry from the text before the first underscore. For example,
            // "CA_GARMEVO_DELUXE" gives "Deluxe (CA)" and "CA". An id missing from the map throws
            // KeyNotFoundException, which is caught: InternalSkuName becomes empty and
            // EntitlementCountry keeps its previous value. A blank or null value changes neither
            // property.
            set
            {
                skuName = value;
                try
                {
                    if (!String.IsNullOrWhiteSpace(skuName))
                    {
                        InternalSkuName = SubscriptionClientService.entitlementMap[skuName];
                        string[] splitResult = skuName.Split(new[] { '_' });
                        if (splitResult.Length > 1)
                        {
                            EntitlementCountry = splitResult[0];
                        }
                    }
                }
                catch (Exception)
                {
                    InternalSkuName = "";
                }
            }
        }
        public string SkuNameUS
        {
            get
            {
                return skuNameUS;
            }
            set
            {
                skuNameUS = value;
            }
        }
        public string SkuNameCA
        {
            get
            {
                return skuNameCA;
            }
            set
            {
                skuNameCA = value;
            }
        }

        /// <summary>
        /// Written by the SkuName setter from the SKU's prefix.
        /// </summary>
        public string EntitlementCountry { get; set; }
        public string InternalSkuName { get; set; }
        /// <summary>
        /// GeneratedAt and RefreshRequestedBy hold the local-time strings that SetReceipt produces
        /// through ConvertUTCtoLocalTime.
        /// </summary>
        public string GeneratedAt { get; set; }
        public string RefreshRequestedBy { get; set; }
        public string SubscriptionExpiresOn { get; set; }
        public string SubscriptionCheckAlertsUntil { get; set; }
        public bool SubscriptionActive { get; set; }

        /// <summary>
        /// SetReceipt sets this true only when an id matches entitlementArray,
        /// ReadBillPaySubscrInfo sets it true whenever the array is non-empty, and OverrideValues
        /// always sets it true.
        /// </summary>
        public bool IsEntitlementPresent { get; set; }
        /// <summary>
        /// Set by SetReceipt when more than one id matched; no method here sets it back to false
        /// after the constructor.
        /// </summary>
        public bool IsBothEntitlementPresent { get; set; } 
        public bool IsOLBEntitlementPresent { get; set; }
        public bool IsQEMEntitlementPresent { get; set; }
        public string QEMEntitlementExpiresOn { get; set; }
        /// <summary>
        /// The Us_ and Ca_ groups keep the last matched entitlement of each country, so that
        /// SetReceipt can choose one by country after its loop.
        /// </summary>
        public string Us_SubscriptionExpiresOn { get; set; }
        public string Us_SubscriptionCheckAlertsUntil { get; set; }
        public bool  Us_SubscriptionActive { get; set; }
        
        public string Ca_SubscriptionExpiresOn { get; set; }
        public string Ca_SubscriptionCheckAlertsUntil { get; set; }
        public bool Ca_SubscriptionActive { get; set; }
        
        #endregion

        #region constructor
        /// <summary>
        /// Every field starts empty or false. SkuName = "" goes through the setter, which skips
        /// blank values, so InternalSkuName and EntitlementCountry stay null until a real SKU
        /// arrives. Pass offlineRequest as true to skip contacting authentication.
        /// </summary>
        public SubscriptionClientService(bool offlineRequest = false) 
        {
            UserId = "";
            UserName = "";
            DeviceId = "";
            ApplicationPlatform = "";
            ApplicationVersion = "";
            SkuName = "";
            GeneratedAt = "";
            RefreshRequestedBy = "";
            SubscriptionExpiresOn = "";
            SubscriptionCheckAlertsUntil = "";
            SubscriptionActive = false;

            IsEntitlementPresent = false;
            IsBothEntitlementPresent = false;
            IsOLBEntitlementPresent = false;
            IsQEMEntitlementPresent = false;
            QEMEntitlementExpiresOn = "";
            Us_SubscriptionExpiresOn = "";
            Us_SubscriptionCheckAlertsUntil = "";
            Us_SubscriptionActive = false;
            Ca_SubscriptionExpiresOn = "";
            Ca_SubscriptionCheckAlertsUntil = "";
            Ca_SubscriptionActive = false;

            if (!offlineRequest)
            {
                try
                {
                    // Lets awake the AuthServices upon the client service creation such that authData will be updated in future to handle onlineness.
                    IAuthenticationServices auth = IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices");
                    auth.OAuthVersion = AuthenticationServices.OAuthAPIVersion.OAuthVersion2;
                    RequestAuthHeadersEventArgs authRequest = new RequestAuthHeadersEventArgs { ShowUIAlways = true };
                    auth.RequestAuthHeaders(authRequest);
                }

                catch (Exception ex)
                {
                    // A failure here is only logged, so construction still completes and the
                    // offline readers remain usable.
                    IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("SubscriptionClientService::SubscriptionClientService - Exception message" + ex.Message);
                }
            }   
        }

        #endregion

        #region private methods

        public bool IsEntitlementInFuture()
        {
            // Returns the active flag of the chosen entitlement as the receipt stated it; no date
            // is compared here.
            return SubscriptionActive;
        }

        /// <summary>
        /// Converts UTC to local time
        /// </summary>
        /// <param name="utcTime"></param>
        /// <returns></returns>
        private string ConvertUTCtoLocalTime(string utcTime)
        {
            // convert string to date
            DateTime converted = DateTime.Parse(utcTime);

            // Convert UTC to the local time
            return converted.ToLocalTime().ToString("yyyy-MM-ddTHH:mm:ssZ");
        }

        private bool EnquiryForUsAndCanada(Entitlements[] arr)
        {
            return true;
        }

        /// <summary>
        /// Fetches the expiry date from successful web response
        /// </summary>
        /// <param name="response">Success response</param>
        public void SetReceipt(SubscriptionResponse response, bool online = false)
        {
            // Identity fields are copied straight from the payload. A missing deviceId or
            // applicationId object throws NullReferenceException here, before any entitlement
            // property changes.
            UserId = response.userId;
            UserName = response.username;
            DeviceId = response.deviceId.mac;
            ApplicationPlatform = response.applicationId.platform;
            ApplicationVersion = response.applicationId.version;
            // DateTime.Parse reads each timestamp, which is then written in the local zone with
            // the format's literal Z suffix; for example, 10:00 UTC is written as 11:00Z when the
            // local zone is UTC+1. A null or unparsable value throws to the caller.
            RefreshRequestedBy = ConvertUTCtoLocalTime(response.refreshRequestedBy);
            GeneratedAt = ConvertUTCtoLocalTime(response.generatedAt);
            // A non-empty array only opens the search. The flag is cleared, and set again only
            // when an id equals an entitlementArray entry exactly (case-sensitive). With an empty
            // array, every entitlement property keeps its previous value.
            IsEntitlementPresent = response.entitlements.Length > 0 ? true : false;
            if (IsEntitlementPresent)
            {
                IsEntitlementPresent = false;

                string countryName = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth").GetCountryName();
                int count = 0;
                // For each entitlement, the inner loop looks for an exact table match and stops at
                // the first. Each match overwrites the general SkuName, dates and active flag, so
                // with a single match that entitlement wins, and with several the last one in
                // response order holds them until the country choice below.
                for (int i = 0; i < response.entitlements.Length; i++)
                {
                    for (int entra = 0; entra < entitlementArray.Length; entra++)
                    {
                        string[] splitResult = response.entitlements[i].id.Split(new[] { '_' });
                        if (entitlementArray[entra] == response.entitlements[i].id)
                        {
                            // Every table entry contains exactly one of the two country markers,
                            // so each match fills one country group. count grows by one for each
                            // matched entitlement, so it exceeds 1 whenever two or more ids match,
                            // whatever their countries.
                            if (entitlementArray[entra].Contains("US_GARMEVO"))
                            {
                                SkuNameUS = response.entitlements[i].id;
                                Us_SubscriptionExpiresOn = response.entitlements[i].expiresOn;
                                Us_SubscriptionCheckAlertsUntil = response.entitlements[i].checkAlertsUntil;
                                Us_SubscriptionActive = response.entitlements[i].active;
                                count = count + 1;
                            }
                            else if (entitlementArray[entra].Contains("CA_GARMEVO"))
                            {
                                SkuNameCA = response.entitlements[i].id;
                                Ca_SubscriptionExpiresOn = response.entitlements[i].expiresOn;
                                Ca_SubscriptionCheckAlertsUntil = response.entitlements[i].checkAlertsUntil;

                                Ca_SubscriptionActive = response.entitlements[i].active;
                                count = count + 1;
                            }
                            IsEntitlementPresent = true;
                            SkuName = response.entitlements[i].id;
                            SubscriptionExpiresOn = response.entitlements[i].expiresOn;
                            SubscriptionCheckAlertsUntil = response.entitlements[i].checkAlertsUntil;

                            SubscriptionActive = response.entitlements[i].active;
                            break;
                        }
                    }
                }
                // With more than one match, SkuName and both dates are replaced from the chosen
                // country group. SubscriptionActive keeps the value of the last match in the loop.
                if (count > 1)
                {
                    // The country is compared exactly with lowercase "us". Any other non-blank
                    // value, such as "US" or "ca", selects the Canadian values.
                    if (String.IsNullOrWhiteSpace(countryName) || countryName == "us")
                    {
                        SkuName = SkuNameUS;
                        SubscriptionExpiresOn = Us_SubscriptionExpiresOn;
                        SubscriptionCheckAlertsUntil = Us_SubscriptionCheckAlertsUntil;
                    }
                    else
                    {
                        SkuName = SkuNameCA;
                        SubscriptionExpiresOn = Ca_SubscriptionExpiresOn;
                        SubscriptionCheckAlertsUntil = Ca_SubscriptionCheckAlertsUntil;
                    }
                    IsBothEntitlementPresent = true;
                }

                // update bulls eye ini
                if (online)
                {
                    // Only the online caller writes the INI file: CheckAlertsUntil and then
                    // MondoUntil under section AFS, each reformatted as MM/dd/yyyy in the
                    // invariant culture. This block runs whenever the array was non-empty, even
                    // with no match. If the dates are then still the constructor's empty strings,
                    // Parse throws FormatException and neither key is written.
                    const string sectionBullsEye = "AFS";
                    const string keyName = "CheckAlertsUntil";
                    const string expiresKeyName = "MondoUntil";
                    const string ini = "\\Garmevo\\Config\\GARMEVO.INI";
                    
                    string filePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + ini;
                    DateTime date = DateTime.Parse(SubscriptionCheckAlertsUntil);
                    string dateString = date.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                    WritePrivateProfileString(sectionBullsEye, keyName, dateString, filePath); // write the entitlement date info into GARMEVO.INI
                    date = DateTime.Parse(SubscriptionExpiresOn);
                    dateString = date.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                    WritePrivateProfileString(sectionBullsEye, expiresKeyName, dateString, filePath);
                }
            }
        }

        /// <summary>
        /// reads the bill pay subscription info
        /// </summary>
        /// <param name="response"></param>
        public void ReadBillPaySubscrInfo(SubscriptionResponse response)
        {
            // Here the flag reflects only whether the array is non-empty. The general fields
            // change only for an id containing "billpay" in any letter case, and the first such id
            // wins.
            IsEntitlementPresent = response.entitlements.Length > 0 ? true : false;
            if (IsEntitlementPresent)
            {
                for (int i = 0; i < response.entitlements.Length; i++)
                {
                    if (response.entitlements[i].id.IndexOf("billpay", StringComparison.OrdinalIgnoreCase) >= 0) // if has billpay sub
                    {
                        SkuName = response.entitlements[i].id;
                        SubscriptionExpiresOn = response.entitlements[i].expiresOn;
                        SubscriptionCheckAlertsUntil = response.entitlements[i].checkAlertsUntil;
                        SubscriptionActive = response.entitlements[i].active;
                        break;
                    }
                }
            }
            // QEM fields are refreshed on every call, including one with an empty array.
            ReadQEMSubscrInfo(response);
        }

        /// <summary>
        /// reads the QEM entitlement carried in the same receipt: present while it is active; its expiry date is
        /// kept either way, so a lapsed one can be told from none
        /// </summary>
        /// <param name="response"></param>
        public void ReadQEMSubscrInfo(SubscriptionResponse response)
        {
            // Both fields are reset first, so a receipt with no QEM id reports not present and an
            // empty date.
            IsQEMEntitlementPresent = false;
            QEMEntitlementExpiresOn = "";
            for (int i = 0; i < response.entitlements.Length; i++)
            {
                // Only the first id containing "qem" in any letter case is used; later ones are
                // ignored.
                if (response.entitlements[i].id.IndexOf("qem", StringComparison.OrdinalIgnoreCase) >= 0) // if has QEM sub
                {
                    IsQEMEntitlementPresent = response.entitlements[i].active;
                    QEMEntitlementExpiresOn = response.entitlements[i].expiresOn;
                    break;
                }
            }
        }

        /// <summary>
        /// reads the online backup (OLB) subscription info: an entitlement whose id names OLB
        /// </summary>
        /// <param name="response"></param>
        public void ReadOLBSubscrInfo(SubscriptionResponse response)
        {
            // Unlike the QEM flag, presence here is true for a matching id whether it is active or
            // not; its active state goes to SubscriptionActive. With no match, only this flag is
            // reset and the general fields keep their earlier values.
            IsOLBEntitlementPresent = false;
            for (int i = 0; i < response.entitlements.Length; i++)
            {
                if (response.entitlements[i].id.IndexOf("olb", StringComparison.OrdinalIgnoreCase) >= 0) // if has online backup sub
                {
                    IsOLBEntitlementPresent = true;
                    SkuName = response.entitlements[i].id;
                    SubscriptionExpiresOn = response.entitlements[i].expiresOn;
                    SubscriptionCheckAlertsUntil = response.entitlements[i].checkAlertsUntil;
                    SubscriptionActive = response.entitlements[i].active;
                    break;
                }
            }
        }

        /// <summary>
        /// Convert headerCollection into a String array
        /// </summary>
        /// <param name="authHeaderCollection"></param>
        /// <returns></returns>
        private string[] ConvertAuthHeadersToStringArray(WebHeaderCollection authHeaderCollection)
        {
            // Produces one "name:value" string per header, with several values joined by commas;
            // for example, header X with values a and b becomes "X:a,b". A header with no values
            // leaves a null slot at its index, so the array length always equals the header count.
            int length = authHeaderCollection.Count;
            string[] authHeaders = new string[length];

            for (int i = 0; i < length; i++)
            {
                string key = authHeaderCollection.GetKey(i);
                string[] values = authHeaderCollection.GetValues(key);
                string headerValue = "";

                if (values != null && values.Length > 0)
                {
                    for (int j = 0; j < values.Length; j++)
                    {
                        headerValue += values[j];
                        if (j != values.Length - 1)
                        {
                            headerValue += ",";
                        }
                    }

                    string header = key + ":" + headerValue;
                    authHeaders[i] = header;
                }
            }
            return authHeaders;
        }

        /// <summary>
        /// This method Makes a Http request to a https end point
        /// </summary>
        /// <param name="strEndPoint">End point URL</param>
        private WebResult MakeHttpsRequest(string strEndPoint, HttpsMethod httpMethod = HttpsMethod.Post, string requestContent = "", string acceptHeader = "*/*")
        {
            // Each early exit returns a fresh result that marks why: ConnectFailure when offline,
            // UnknownError while entitlement calls are held back, AuthHeaderMissing when the
            // session or the headers are missing. An exception is logged and returns this initial
            // result, because no later statement that can throw runs after it is replaced.
            WebResult result = new WebResult();
            try
            {
                // Check Whether There is netowrk available
                if (!IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices").IsConnectedToInternet())
                {
                    result.StatusCode = WebExceptionStatus.ConnectFailure;
                    return result;
                }
                // Check whether Entitlement calls are under cool off                
                if (!IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").CheckForCanMakeQCSCalls(true))
                {
                    result.StatusCode = WebExceptionStatus.UnknownError;
                    return result;
                }

                IOAuthServices auth = IoC.Resolve<IOAuthServices>("CyroLix.Authentication.IOAuthServices");
                // A null service or an invalid session stops before any headers are requested, and
                // is reported the same way as missing headers.
                if (auth == null || !auth.IsSessionValid())
                {
                    result.AuthHeaderMissing = true;
                    return result;
                }

                // Define the end point
                Endpoint endpoint = new Endpoint
                {
                    Address = strEndPoint,
                    BasicHttpBinding = new BasicHttpBindingType()
                    {
                        Method = httpMethod.ToString().ToUpper(),
                        Timeout = 30 * 1000,
                        Headers = new BasicHttpBindingTypeHeaders()
                        {
                            ContentType = "application/json",
                            Accept = acceptHeader
                        }
                    }
                };

                // Get Auth Headers
                WebHeaderCollection authHeaders;
                // Authentication headers are fetched afresh for each request and copied into
                // CustomHeaders as name:value strings.
                IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices").RequestAuthHeadersManaged(out authHeaders);
                if (authHeaders == null)
                {
                    result.AuthHeaderMissing = true;
                    return result;
                }
                endpoint.BasicHttpBinding.CustomHeaders = ConvertAuthHeadersToStringArray(authHeaders);

                IWebResponse iWebResp = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString());
                // Get and Delete share the call without a body, so requestContent is ignored for
                // them; only Post sends it. The method name was uppercased above, so
                // HttpsMethod.Post goes out as "POST".
                switch (httpMethod)
                {
                    case HttpsMethod.Get:
                    case HttpsMethod.Delete:
                        {
                            result = iWebResp.GetResponse(endpoint);
                            break;
                        }
                    case HttpsMethod.Post:
                        {
                            result = iWebResp.GetPostResponse(endpoint, requestContent);
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("SubscriptionClientService::MakeHttpsRequest - Exception message" + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Overrides values in SubscriptionClientService
        /// </summary>
        private void OverrideValues()
        {
            // Fills an active entitlement with the SKU from Override.ini and fixed dates formatted
            // yyyy-MM-dd, with the alert date one month after the expiry date. The round trip
            // through ToString and Parse uses the current culture on both sides, so it yields the
            // same date. The country groups and the OLB and QEM fields are left untouched.
            IsEntitlementPresent = true;
            SkuName = SubscriptionOverride.GetSkuName();
            DateTime date = new DateTime(2020, 01, 01);
            string dateString = date.ToString();
            dateString = DateTime.Parse(dateString).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            SubscriptionExpiresOn = dateString;
            date = new DateTime(2020, 02, 01);
            dateString = date.ToString();
            dateString = DateTime.Parse(dateString).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            SubscriptionCheckAlertsUntil = dateString;
            SubscriptionActive = true;
        }
        #endregion

        #region public methods

        /// <summary>
        /// This Method is Called when the product is expored out for the first time/subscription is renewed.
        /// </summary>
        /// <returns>Subscription details</returns>
        public bool ExportProductInformationSubscrRequest(out int nErrorCode)
        {
            // nErrorCode becomes 1 only for missing auth headers or a non-OK status. An exception
            // returns false with nErrorCode still 0, and a receipt that fails verification returns
            // true with no property changed.
            nErrorCode = 0;

            // check Override
            if (SubscriptionOverride.CanOverride())
            {
                OverrideValues();
                return true;
            }
            bool sessionSuccess = true;
            try
            {
                // HTTPS post call

                // Serialize relevant product info
                string strProductInfoJson = JsonConvert.SerializeObject(ProductInformation.Instance);
                // Make Https Post call
                WebResult webResult = MakeHttpsRequest(SubscriptionEndPoints.Instance.ProductInformationEndPoint, HttpsMethod.Post, strProductInfoJson);

                // Things might went wrong
                if (webResult.AuthHeaderMissing)
                {
                    string response = webResult.Response + " - AuthHeader is missing";
                    IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("SubscriptionClientService::ExportProductInformationRequest - Webmethod call didn't succeed and the failure response is:" + response, logType.Error);
                    sessionSuccess = false;
                    nErrorCode = 1;
                }
                else if (webResult.StatusCode == (WebExceptionStatus)HttpStatusCode.OK)
                {
                    // The verifier takes the production flag from SubscriptionEndPoints and is
                    // told to ignore unknown revocation status for both the end certificate and
                    // the authority certificates.
                    GarmevoReceipt receipt = new GarmevoReceipt(SubscriptionEndPoints.Instance.IsProduction())
                    {
                        VerificationFlags = X509VerificationFlags.IgnoreEndRevocationUnknown | X509VerificationFlags.IgnoreCertificateAuthorityRevocationUnknown
                    };
                    signature = webResult.streamResponse;
                    receipt.DecodeAndVerify(signature);

                    if (receipt.IsValid)
                    {
                        // SetReceipt runs before the file is written. A throw inside it, for
                        // example from an unparsable date, leaves the earlier entitlement.dat
                        // unchanged and makes the method return false.
                        SetReceipt(receipt.ReceiptData, true);

                        // FileMode.Create replaces any existing file. The encoded receipt, not the
                        // decoded payload, is stored, so each offline read can verify it again.
                        using (FileStream entitlementFile = new FileStream((Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Garmevo\\Config\\entitlement.dat"), FileMode.Create))
                        {
                            entitlementFile.Write(receipt.EncodedReceipt, 0, receipt.EncodedReceipt.Length);

                            // Entitlement has been modified
                            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").OnEntitlementModified();
                        }

                        // Initialize Mixpanel subscription info.
                        MixpanelHelper.Instance.InitializeSubscriptionInfo();

                    }
                }
                else
                {
                    IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("SubscriptionClientService::ExportProductInformationRequest - - Webmethod call did not succeed");
                    sessionSuccess = false;
                    nErrorCode = 1;
                }
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("SubscriptionClientService::ExportProductInformationRequest - Exception message" + ex.Message);
                sessionSuccess = false;
            }
            return sessionSuccess;
        }

        public bool ExportProductInformationSubscrRequestOffline()
        {
            // Works like ExportSubscrInfoOffline with SetReceipt as the reader in offline mode, so
            // the INI file is never written here. It returns false only for a missing file or an
            // exception, and true when the stored receipt fails verification.
            if (SubscriptionOverride.CanOverride())
            {
                OverrideValues();
                return true;
            }
            bool sessionSuccess = true;
            try
            {
                bool isProduction = SubscriptionEndPoints.Instance.IsProduction();
                // Same location the online export writes: the common application data folder plus
                // Garmevo\Config\entitlement.dat.
                string fileName = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                fileName += "\\Garmevo\\Config\\entitlement.dat";
                if (File.Exists(fileName))
                {
                    GarmevoReceipt receipt = new GarmevoReceipt(isProduction)
                    {
                        VerificationFlags = X509VerificationFlags.IgnoreEndRevocationUnknown | X509VerificationFlags.IgnoreCertificateAuthorityRevocationUnknown
                    };
                    byte[] contents = File.ReadAllBytes(fileName);
                    receipt.DecodeAndVerify(contents);                    
                    if (receipt.IsValid)
                    {
                        SetReceipt(receipt.ReceiptData);
                    }
                }
                else
                {
                    sessionSuccess = false;
                }
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("SubscriptionClientService::ExportProductInformationSubscrRequestOffline - Exception message" + ex.Message);
                sessionSuccess = false;
            }
            return sessionSuccess;
        }

        public bool ExportProductInformationBillPaySubscrInfoOffline()
        {
            // Each wrapper passes its reader and its own name, which appears in the error log.
            return ExportSubscrInfoOffline(ReadBillPaySubscrInfo, "ExportProductInformationBillPaySubscrInfoOffline");
        }

        public bool ExportProductInformationOLBSubscrInfoOffline()
        {
            return ExportSubscrInfoOffline(ReadOLBSubscrInfo, "ExportProductInformationOLBSubscrInfoOffline");
        }

        /// <summary>
        /// Reads the stored entitlement receipt and hands a valid one to readSubscrInfo.
        /// </summary>
        private bool ExportSubscrInfoOffline(Action<SubscriptionResponse> readSubscrInfo, string caller)
        {
            // Under override, OverrideValues runs instead of readSubscrInfo, so the OLB and QEM
            // fields keep their earlier values.
            if (SubscriptionOverride.CanOverride())
            {
                OverrideValues();
                return true;
            }
            bool sessionSuccess = true;
            try
            {
                bool isProduction = SubscriptionEndPoints.Instance.IsProduction();
                string fileName = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                fileName += "\\Garmevo\\Config\\entitlement.dat";
                if (File.Exists(fileName))
                {
                    GarmevoReceipt receipt = new GarmevoReceipt(isProduction)
                    {
                        VerificationFlags = X509VerificationFlags.IgnoreEndRevocationUnknown | X509VerificationFlags.IgnoreCertificateAuthorityRevocationUnknown
                    };
                    byte[] contents = File.ReadAllBytes(fileName);
                    receipt.DecodeAndVerify(contents);
                    // A receipt that fails verification skips the reader but still returns true;
                    // only a missing file or an exception returns false.
                    if (receipt.IsValid)
                    {
                        readSubscrInfo(receipt.ReceiptData);
                    }
                }
                else
                {
                    sessionSuccess = false;
                }
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("SubscriptionClientService::" + caller + " - Exception message" + ex.Message);
                sessionSuccess = false;
            }
            return sessionSuccess;
        }
        #endregion // public methods

        /// <summary>
        /// Ids that SetReceipt accepts, matched exactly and case-sensitively; the US_GARMEVO or
        /// CA_GARMEVO part decides which country group a match fills.
        /// </summary>
        private static readonly string[] entitlementArray = {
            "US_GARMEVO_STARTER",
            "US_GARMEVO_DELUXE",
            "US_GARMEVO_PREMIER",
            "US_GARMEVO_HABRPM",
            "CA_GARMEVO_CASHMANAGER",
            "CA_GARMEVO_DELUXE",
            "CA_GARMEVO_HAB"
        };

        /// <summary>
        /// Display names that the SkuName setter stores in InternalSkuName. Keep the keys in step
        /// with entitlementArray; otherwise SetReceipt can match an id whose display name comes out
        /// empty. Bill pay, OLB and QEM ids have no entry here, so setting one of them clears
        /// InternalSkuName.
        /// </summary>
        private static readonly Dictionary<string, string> entitlementMap = new Dictionary<string, string>()
        {
            {"US_GARMEVO_STARTER", "Starter"},
            {"US_GARMEVO_DELUXE", "Deluxe"},
            {"US_GARMEVO_PREMIER", "Premier"},
            {"US_GARMEVO_HABRPM", "HBR"},
            {"CA_GARMEVO_CASHMANAGER", "Starter (CA)"},
            {"CA_GARMEVO_DELUXE", "Deluxe (CA)"},
            {"CA_GARMEVO_HAB", "HB (CA)"}
        };
    }
}
