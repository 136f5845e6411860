/*
 * Fetches, verifies and stores a signed subscription receipt, and exposes its entitlement details
 * as properties. The online path posts product information through MakeHttpsRequest and verifies
 * the returned bytes with QuickenReceipt. It then copies the matching entitlement via SetReceipt
 * and writes the raw receipt to entitlement.dat under the common application data folder. The
 * offline paths re-read and re-verify that file, filling either the product entitlement or the
 * bill-pay one. When the subscription override reports it can override, each export path skips all
 * of this and fills fixed values.
 */
namespace Intuit.Dalvevik.Services.SubscriptionInfo
{
    using Intuit.Dalvevik.Quicken.Interface;
    using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
    using Intuit.Dalvevik.Services.Authentication;
    using Intuit.Dalvevik.Services.SubscriptionInfo.ResponseObjects;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Security.Cryptography.X509Certificates;

    public class StringConstants
    {
        public StringConstants(){}

        public static string Windows = "WINDOWS";
        public static string ReleaseQA = "QA";
        public static string ReleaseBeta = "B";
        public static string ReleaseMR = "R";
    }

    public class SubscriptionClientService
    {
        public string UserId { get; set; }

        public string UserName { get; set; }

        public string DeviceId { get; set; }

        public string ApplicationPlatform { get; set; }

        public string ApplicationVersion { get; set; }

        private string skuName;

        //SKU name uses client facing names at application level while the web response for entitlements returns a different
        //name for the entitlements. Below getter\setter is to handle the client usage and internal usage.
        public string SkuName
        {
            get { return skuName; }
            set
            {
                skuName = value;
                try
                {
                    // An empty or whitespace name leaves InternalSkuName and EntitlementCountry
                    // untouched. The constructor's empty assignment therefore leaves
                    // InternalSkuName null.
                    if (!String.IsNullOrWhiteSpace(skuName))
                    {
                        // An unknown SKU throws here before the split, so the catch sets
                        // InternalSkuName to "" and EntitlementCountry keeps its old value. For
                        // example, "CA_QUICKEN_DELUXE" gives "Deluxe (CA)" and country "CA".
                        InternalSkuName = entitlementMap[skuName];

                        //SKU name itself doesn't carry the country information.
                        //Capturing country information from the SKU prefix.
                        string[] skuDivided = skuName.Split('_');
                        // The country is set only when the name contains an underscore, and it
                        // comes from the text before the first one.
                        if (skuDivided.Length > 1)
                        {
                            EntitlementCountry = skuDivided[0];
                        }
                    }
                }
                catch (Exception)
                {
                    InternalSkuName = "";
                }
            }
        } 

        public string EntitlementCountry { get; set; }
        
        public string InternalSkuName { get; set; }

        public string GeneratedAt { get; set; }

        public string RefreshRequestedBy { get; set; }

        public string SubscriptionExpiresOn { get; set; }

        public string SubscriptionCheckAlertsUntil { get; set; }

        public bool SubscriptionActive { get; set; }

        public bool IsEntitlementPresent { get; set; }

        /// <summary>
        /// Product SKUs that SetReceipt accepts. Each starts with a country prefix that is matched
        /// against the app's country.
        /// </summary>
        private readonly static string[] entitlementArray = { "US_QUICKEN_STARTER", "US_QUICKEN_DELUXE", "US_QUICKEN_PREMIER", "US_QUICKEN_HABRPM", "CA_QUICKEN_CASHMANAGER", "CA_QUICKEN_DELUXE", "CA_QUICKEN_HAB"};
        private readonly static string[] billPayEntitlementArray = { "BILLPAY_STANDARD", "BILLPAY_EXTRA", "BILLPAY_PLUS" };
        /// <summary>
        /// Keyed by the same SKUs as entitlementArray. The SkuName setter uses it to translate a
        /// SKU to its internal name.
        /// </summary>
        private readonly static Dictionary<string, string> entitlementMap = new Dictionary<string, string>
            { {"US_QUICKEN_STARTER", "Starter"}, {"US_QUICKEN_DELUXE", "Deluxe"}, {"US_QUICKEN_PREMIER", "Premier"}, { "US_QUICKEN_HABRPM", "HBR" }, {"CA_QUICKEN_CASHMANAGER", "Starter (CA)"}, {"CA_QUICKEN_DELUXE", "Deluxe (CA)"}, {"CA_QUICKEN_HAB","HB (CA)"}};

        /// <summary>
        /// Raw bytes of the last online response, before verification.
        /// </summary>
        private byte[] signature;

        /// <summary>
        /// Every field starts empty or false. Unless offline, the constructor switches
        /// authentication to OAuth 2 and requests auth headers with UI always shown. Any failure is
        /// logged and not thrown, so construction always completes.
        /// </summary>
        public SubscriptionClientService(bool offlineRequest = false)
        {
            this.UserId = "";
            this.UserName = "";
            this.DeviceId = "";
            this.ApplicationPlatform = "";
            this.ApplicationVersion = "";
            this.SkuName = "";
            this.GeneratedAt = "";
            this.RefreshRequestedBy = "";
            this.SubscriptionExpiresOn = "";
            this.SubscriptionCheckAlertsUntil = "";
            this.SubscriptionActive = false;
            this.IsEntitlementPresent = false;

            if (!offlineRequest) //proceed online
            {
                try
                {
                    IAuthenticationServices iAuth = IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");
                    iAuth.OAuthVersion = AuthenticationServices.OAuthAPIVersion.OAuthVersion2;
                    Intuit.Dalvevik.Quicken.Interface.App.RequestAuthHeadersEventArgs evt = new Intuit.Dalvevik.Quicken.Interface.App.RequestAuthHeadersEventArgs();
                    evt.ShowUIAlways = true;
                    iAuth.RequestAuthHeaders(evt);                
                }
                catch (Exception e)
                {
                    IErrorReport errorReport = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                    errorReport.LogData("SubscriptionClientService::SubscriptionClientService - Exception message" + e.Message, logType.defect);
                }
            }
        }

        /// <summary>
        /// Returns only the receipt's active flag; no date is compared.
        /// </summary>
        public bool IsEntitlementInFuture()
        {
            return SubscriptionActive;
        }

        /// <summary>
        /// Parses with the current culture and converts to local time. The Z in the format string
        /// is written as a literal letter, so in UTC-5 "2020-01-01T05:00:00Z" becomes
        /// "2020-01-01T00:00:00Z".
        /// </summary>
        private string ConvertUTCtoLocalTime(string utcTime)
        {
            DateTime dt = System.DateTime.Parse(utcTime);
            return dt.ToLocalTime().ToString("yyyy-MM-ddTHH:mm:ssZ");
        }

        /// <summary>
        /// Copies the identity fields and both timestamps, then takes the first entitlement that is
        /// both a known product SKU and for the app's country. Only the online call also writes its
        /// dates to QUICKEN.INI.
        /// </summary>
        public void SetReceipt(SubscriptionResponse response, bool online = false)
        {
            this.UserId = response.userId;
            this.UserName = response.username;
            this.DeviceId = response.deviceId.mac;
            this.ApplicationPlatform = response.applicationId.platform;
            this.ApplicationVersion = response.applicationId.version;
            this.RefreshRequestedBy =  ConvertUTCtoLocalTime(response.refreshRequestedBy);
            this.GeneratedAt = ConvertUTCtoLocalTime(response.generatedAt);

            // This first means that any entitlement exists. It is cleared right below and set
            // again only on a SKU and country match.
            this.IsEntitlementPresent = response.entitlements.Length > 0 ? true : false;

            if (this.IsEntitlementPresent)
            {
                this.IsEntitlementPresent = false;
                bool bFound = false;
                // Compared with the lowercased SKU prefix, so "US_QUICKEN_DELUXE" matches only
                // when this returns "us".
                string strLocale = IoC.Resolve<Intuit.Dalvevik.Quicken.Interface.App.IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth").GetCountryName();

                for (int i = 0; i < response.entitlements.Length; i++)
                {
                    for (int j = 0; j < entitlementArray.Length; j++)
                    {
                        string[] skuDivided = response.entitlements[i].id.Split('_');
                        if (((entitlementArray[j] == response.entitlements[i].id) && (strLocale == skuDivided[0].ToLower()))) //US_QUICKEN_STARTER - locale prefix
                        {
                            this.IsEntitlementPresent = true;

                            // Assigning through the property also fills InternalSkuName and
                            // EntitlementCountry.
                            this.SkuName = response.entitlements[i].id;

                            this.SubscriptionExpiresOn = response.entitlements[i].expiresOn;
                            
                            this.SubscriptionCheckAlertsUntil = response.entitlements[i].checkAlertsUntil;

                            this.SubscriptionActive = response.entitlements[i].active;

                            bFound = true;

                            // An offline read stops here; only an online fetch refreshes the INI
                            // dates.
                            if(!online)
                                break;

                            // Write the expiry date out to the ini file for native legacy code to read
                            string userProgDataQuickenIni = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                            userProgDataQuickenIni += @"\Quicken\Config\QUICKEN.INI";

                            // Update AFS_CheckAlertsUntil
                            string tempDate1 = response.entitlements[i].checkAlertsUntil;
                            // DateTime.Parse uses the current culture and the output uses the
                            // invariant one, so "2021-03-15" is written as "03/15/2021".
                            tempDate1 = DateTime.Parse(tempDate1).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                            // The return value is not checked, so a failed write goes unnoticed.
                            WritePrivateProfileString("AFS", "CheckAlertsUntil", tempDate1, userProgDataQuickenIni);

                            // Update AFS_MondoUntil
                            string tempDate = response.entitlements[i].expiresOn;
                            tempDate = DateTime.Parse(tempDate).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                            WritePrivateProfileString("AFS", "MondoUntil", tempDate, userProgDataQuickenIni);                                                        
                            // Together with the bFound check below, this leaves both loops at
                            // once, so the first matching entitlement wins.
                            break;
                        }
                    }
                    if(bFound)
                        break; 
                }           
            }
        }

        /// <summary>
        /// Takes the first bill-pay entitlement, with no country check and without touching the
        /// identity or time fields. IsEntitlementPresent is true whenever any entitlement exists,
        /// bill-pay or not. Because the BILLPAY ids are not in entitlementMap, setting SkuName
        /// leaves InternalSkuName "" and EntitlementCountry unchanged.
        /// </summary>
        public void ReadBillPaySubscrInfo(SubscriptionResponse response)
        {
            this.IsEntitlementPresent = response.entitlements.Length > 0 ? true : false;

            if (this.IsEntitlementPresent)
            {
                bool bFound = false;

                for (int i = 0; i < response.entitlements.Length; i++)
                {
                    for (int j = 0; j < billPayEntitlementArray.Length; j++)
                    {
                        string[] skuDivided = response.entitlements[i].id.Split('_');
                        if (billPayEntitlementArray[j] == response.entitlements[i].id)//"BILLPAY_STANDARD" "BILLPAY_EXTRA" or "BILLPAY_PLUS"
                        {
                            this.SkuName = response.entitlements[i].id;

                            this.SubscriptionExpiresOn = response.entitlements[i].expiresOn;

                            this.SubscriptionCheckAlertsUntil = response.entitlements[i].checkAlertsUntil;

                            this.SubscriptionActive = response.entitlements[i].active;

                            bFound = true;

                            break;
                        }
                    }
                    if (bFound)
                        break;
                }
            }
        }

        /// <summary>
        /// Flattens each header to "key:value1,value2". For example, header X with values A and B
        /// becomes "X:A,B". The array has one slot per header.
        /// </summary>
        private string[] ConvertAuthHeadersToStringArray(WebHeaderCollection authHeaderCollection)
        {
            int iCount = authHeaderCollection.Count;
            string[] CustomHeadersKeyValuePairSeparatedByComma = new string[iCount];

            for (int index = 0; index < iCount; index++)
            {
                string strKey = authHeaderCollection.GetKey(index);
                string[] strValues = authHeaderCollection.GetValues(strKey);
                string strValue = "";

                // A header without values leaves its slot null.
                if ((strValues != null) && (strValues.Length != 0))
                {
                    for (int i = 0; i < strValues.Length; i++)
                    {
                        strValue += strValues[i];
                        if (i != strValues.Length - 1)
                            strValue += ",";
                    }

                    //Using Key value pair separated by comma so that it would be easy to convert this to WebHeaderCollection
                    string CustomHeadersKeyValuePairSeparatedByComma_item = strKey + ":" + strValue;

                    //Converted the KVP to string and pushed into CustomHeadersKeyValuePairSeparatedByComma
                    CustomHeadersKeyValuePairSeparatedByComma[index] = CustomHeadersKeyValuePairSeparatedByComma_item;
                }
            }
            return CustomHeadersKeyValuePairSeparatedByComma;
        }

        /// <summary>
        /// Makes the call only when the machine is online, QCS calls are allowed and the OAuth
        /// session is valid. Otherwise it returns at once with ConnectFailure, UnknownError or
        /// AuthHeaderMissing respectively. An exception is logged, and the result built so far is
        /// returned.
        /// </summary>
        private Garmevo.Interface.Net.WebResult MakeHttpsRequest(string strEndPoint, HttpsMethod httpMethod = HttpsMethod.Post, string requestContent = "", string acceptHeader = "*/*")
        {
            Garmevo.Interface.Net.WebResult strReturn = new Garmevo.Interface.Net.WebResult();

            try
            {
                if (!IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices").IsConnectedToInternet())
                {
                    strReturn = new Garmevo.Interface.Net.WebResult();
                    strReturn.StatusCode = WebExceptionStatus.ConnectFailure;
                    return strReturn;
                }

                if (!IoC.Resolve<Intuit.Dalvevik.Quicken.Capabilities.App.IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager").CheckForCanMakeQCSCalls(true))
			    {
                    strReturn = new Garmevo.Interface.Net.WebResult();
                    strReturn.StatusCode = WebExceptionStatus.UnknownError;
                    return strReturn;
			    }

                IOAuthServices iOAuthServices = IoC.Resolve<IOAuthServices>("Intuit.Dalvevik.Services.Authentication.IOAuthServices");
                if (iOAuthServices == null || !iOAuthServices.IsSessionValid(false))
                {
                    strReturn = new Garmevo.Interface.Net.WebResult();
                    strReturn.AuthHeaderMissing = true;
                    return strReturn;
                }


                Garmevo.Interface.Net.Endpoint endPoint;

                // The method name is upper-cased, so HttpsMethod.Post is sent as "POST".
                endPoint = new Garmevo.Interface.Net.Endpoint()
                {
                    Address = strEndPoint,
                    BasicHttpBinding = new Garmevo.Interface.Net.BasicHttpBindingType()
                    {
                        Method = httpMethod.ToString().ToUpper(),
                        Timeout = 30000,
                        Headers = new Garmevo.Interface.Net.BasicHttpBindingTypeHeaders()
                        {
                            ContentType = "application/json",
                            Accept = acceptHeader
                        }
                    }
                };

                WebHeaderCollection WHCCustomHeaders;

                // Auth headers are fetched fresh for each request and attached as the string form
                // the endpoint expects.
                IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices").RequestAuthHeadersManaged(out WHCCustomHeaders, false, false);

                //Convert WHC to StringArray since APi's are written that way
                endPoint.BasicHttpBinding.CustomHeaders = ConvertAuthHeadersToStringArray(WHCCustomHeaders);

                Garmevo.Interface.Net.IWebResponse webResponse = IoC.Resolve<Garmevo.Interface.Net.IWebResponse>(typeof(Garmevo.Interface.Net.IWebResponse).ToString());

                // GET and DELETE share the body-less call and only POST sends requestContent. Any
                // other method leaves strReturn as the default result.
                switch (httpMethod)
                {
                    case HttpsMethod.Get:
                    case HttpsMethod.Delete:
                        strReturn = webResponse.GetResponse(endPoint, false);
                        break;
                    case HttpsMethod.Post:
                        strReturn = webResponse.GetPostResponse(endPoint, requestContent);
                        break;
                }

            }
            catch (Exception e)
            {
                IErrorReport errorReport = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                errorReport.LogData("SubscriptionClientService::MakeHttpsRequest - Exception message" + e.Message, logType.defect);
            }
            return strReturn;
        }

        /// <summary>
        /// Sets fixed values: the SKU from the override, expiry 2020-01-01, alerts until
        /// 2020-02-01, and active. The dates round-trip through the current culture's ToString and
        /// Parse before being formatted as yyyy-MM-dd.
        /// </summary>
        private void OverrideValues()
        {
            this.IsEntitlementPresent = true;
            this.SkuName = Helper.SubscriptionOverride.GetSkuName();
            string tempDate = new DateTime(2020, 1, 1).ToString();
            tempDate = System.DateTime.Parse(tempDate).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            this.SubscriptionExpiresOn = tempDate;
            tempDate = new DateTime(2020, 2, 1).ToString();
            tempDate = System.DateTime.Parse(tempDate).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) ;
            this.SubscriptionCheckAlertsUntil = tempDate;
            this.SubscriptionActive = true;
            return;
        }

        /// <summary>
        /// Win32 call that writes a key and value under a section of the named INI file.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        /// <summary>
        /// Returns false when the auth header is missing, on any non-200 status (with nErrorCode 1)
        /// and on an exception. A 200 response whose receipt fails verification still returns true
        /// and leaves the fields as they were.
        /// </summary>
        public bool ExportProductInformationSubscrRequest(out int nErrorCode)
        {
            nErrorCode = 0;
            if (Helper.SubscriptionOverride.CanOverride())
            {
                OverrideValues();
                return true;
            }

            bool blnReturn = true;
            try
            {
                string reqContent = Newtonsoft.Json.JsonConvert.SerializeObject(RequestObjects.ProductInformation.Instance);

                Garmevo.Interface.Net.WebResult webResponse = MakeHttpsRequest(Helper.SubscriptionEndPoints.Instance.ProductInformationEndPoint, HttpsMethod.Post, reqContent, "*/*");
                
                if (webResponse.AuthHeaderMissing)
                {
                    string errDesc = webResponse.Response + " - AuthHeader is missing";
                    IErrorReport errorReport = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                    errorReport.LogData("SubscriptionClientService::ExportProductInformationRequest - Webmethod call didn't succeed and the failure response is:" + errDesc, logType.quicken);
                    blnReturn = false;    //Failed since MakeHttpsRequest failed.
                }
                else if (webResponse.StatusCode == (WebExceptionStatus)HttpStatusCode.OK)
                {
                    // Revocation checking is off, so chain building uses NoCheck; the setter ORs
                    // these flags in with the empty defaults.
                    QuickenReceipt receipt = new QuickenReceipt(Helper.SubscriptionEndPoints.Instance.IsProduction(), false);
                    receipt.VerificationFlags = X509VerificationFlags.IgnoreEndRevocationUnknown | X509VerificationFlags.IgnoreCertificateAuthorityRevocationUnknown;

                    signature = webResponse.streamResponse;
                    receipt.DecodeAndVerify(signature);
                    if (receipt.IsValid)
                    {
                        this.SetReceipt(receipt.ReceiptData, true);

                        // FileMode.Create replaces any earlier file, and it is written only after
                        // verification passes. The offline methods read this same file.
                        using (FileStream fs = new FileStream(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\Quicken\Config\entitlement.dat", FileMode.Create))
                        {
                            fs.Write(receipt.EncodedReceipt, 0, receipt.EncodedReceipt.Length);
                            IoC.Resolve<Intuit.Dalvevik.Quicken.Capabilities.App.IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager").OnEntitlementModified();
                        }

                        Mixpanel.MixpanelHelper.Instance.InitializeSubscriptionInfo();
                    }
                }
                else
                {
                    IErrorReport errorReport = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                    errorReport.LogData("SubscriptionClientService::ExportProductInformationRequest - - Webmethod call did not succeed", logType.defect);
                    blnReturn = false;    //Failed since MakeHttpsRequest failed.
                    nErrorCode = 1;
                }
            }
            catch (Exception e)
            {
                IErrorReport errorReport = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                errorReport.LogData("SubscriptionClientService::ExportProductInformationRequest - Exception message" + e.Message, logType.defect);
                blnReturn = false;
            }
            return blnReturn;
        }

        /// <summary>
        /// Re-verifies the stored receipt without network access and fills values through
        /// SetReceipt, which skips the INI write. A missing file returns false; a file that fails
        /// verification returns true with nothing changed.
        /// </summary>
        public bool ExportProductInformationSubscrRequestOffline()
        {
            if (Helper.SubscriptionOverride.CanOverride())
            {
                OverrideValues();
                return true;
            }

            bool blnReturn = true;
            try
            {
                bool boolIsProduction = Helper.SubscriptionEndPoints.Instance.IsProduction();
            string entitlementFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            entitlementFilePath += @"\Quicken\Config\entitlement.dat";
                
                if (File.Exists(entitlementFilePath))
                {
                    QuickenReceipt receipt = new QuickenReceipt(boolIsProduction, false);
                    receipt.VerificationFlags = X509VerificationFlags.IgnoreEndRevocationUnknown | X509VerificationFlags.IgnoreCertificateAuthorityRevocationUnknown;
                    byte[] EncodedReceipt = File.ReadAllBytes(entitlementFilePath);
                    receipt.DecodeAndVerify(EncodedReceipt);
                    {
                        if (receipt.IsValid)
                        {
                            this.SetReceipt(receipt.ReceiptData);
                        }
                    }
                }
                else
                {
                    blnReturn = false;
                }
            }
            catch (Exception e)
            {
                IErrorReport errorReport = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                errorReport.LogData("SubscriptionClientService::ExportProductInformationSubscrRequestOffline - Exception message" + e.Message, logType.defect);
                blnReturn = false;
            }
            return blnReturn;
        }

        /// <summary>
        /// Same flow as the offline product read, but it fills the bill-pay entitlement through
        /// ReadBillPaySubscrInfo instead of SetReceipt.
        /// </summary>
        public bool ExportProductInformationBillPaySubscrInfoOffline()
        {
            if (Helper.SubscriptionOverride.CanOverride())
            {
                OverrideValues();
                return true;
            }

            bool blnReturn = true;
            try
            {
                bool boolIsProduction = Helper.SubscriptionEndPoints.Instance.IsProduction();
                string entitlementFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                entitlementFilePath += @"\Quicken\Config\entitlement.dat";

                if (File.Exists(entitlementFilePath))
                {
                    QuickenReceipt receipt = new QuickenReceipt(boolIsProduction, false);
                    receipt.VerificationFlags = X509VerificationFlags.IgnoreEndRevocationUnknown | X509VerificationFlags.IgnoreCertificateAuthorityRevocationUnknown;
                    byte[] EncodedReceipt = File.ReadAllBytes(entitlementFilePath);
                    receipt.DecodeAndVerify(EncodedReceipt);
                    {
                        if (receipt.IsValid)
                        {
                            this.ReadBillPaySubscrInfo(receipt.ReceiptData);
                        }
                    }
                }
                else
                {
                    blnReturn = false;
                }
            }
            catch (Exception e)
            {
                IErrorReport errorReport = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                errorReport.LogData("SubscriptionClientService::ExportProductInformationBillPaySubscrInfoOffline - Exception message" + e.Message, logType.defect);
                blnReturn = false;
            }
            return blnReturn;
        }
    }
}
