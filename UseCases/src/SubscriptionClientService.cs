/*
 * Obtains and keeps a user's subscription entitlement. The online path posts product information
 * over HTTPS with OAuth headers, decodes and verifies the signed receipt that comes back, stores
 * its fields through SetReceipt and saves the encoded receipt to entitlement.dat under the common
 * application data folder. The offline path reads and verifies that saved file instead. SetReceipt
 * keeps the first entitlement whose id is in the accepted list and matches the user's country, and
 * assigning SkuName derives the display name and country. When SubscriptionOverride allows it,
 * both paths skip all of this and report a fixed entitlement.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Net.NetworkInformation;
using Garmevo.Interface;
using Intuit.Dalvevik.Garmevo.Interface.Utility;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Services.Authentication;
using Newtonsoft;
using Garmevo.Interface.Net;
using Newtonsoft.Json;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using UseCases.SubscriptionInfo.Helper;
using UseCases.SubscriptionInfo.RequestObjects;
using UseCases.SubscriptionInfo.ResponseObjects;
using Intuit.Dalvevik.Garmevo.Capabilities.Configuration;
using Intuit.Dalvevik.Quicken.Capabilities.App;

namespace UseCases
{
    namespace SubscriptionInfo
    {
        public class SubscriptionClientService
        {
            /// <summary>
            /// Raw bytes of the last online response, kept before decoding; only
            /// ExportProductInformationSubscrRequest assigns it.
            /// </summary>
            private byte[] signature;
            /// <summary>
            /// Ids that SetReceipt accepts. They are exactly the keys of entitlementMap, so any id
            /// matched here always resolves in the map.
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
            /// Maps each accepted id to its display name, e.g. "CA_GARMEVO_DELUXE" gives "Deluxe
            /// (CA)".
            /// </summary>
            private static readonly Dictionary<string, string> entitlementMap = new Dictionary<string, string>
                                                                                {
                                                                                    { "US_GARMEVO_STARTER","Starter" },
                                                                                    { "US_GARMEVO_DELUXE","Deluxe" },
                                                                                    { "US_GARMEVO_PREMIER","Premier" },
                                                                                    { "US_GARMEVO_HABRPM","HBR" },
                                                                                    { "CA_GARMEVO_CASHMANAGER","Starter (CA)" },
                                                                                    { "CA_GARMEVO_DELUXE","Deluxe (CA)" },
                                                                                    { "CA_GARMEVO_HAB","HB (CA)" }
                                                                                };
            public String UserId { get; set; }
            public String UserName { get; set; }
            public String DeviceId { get; set; }
            public String ApplicationPlatform { get; set; }
            public String ApplicationVersion { get; set; }

            private String skuName;
            public String SkuName { get { return skuName; }
                set
                {
                    skuName = value;
                    try
                    {
                        // The indexer throws for any id not in entitlementMap, including the empty
                        // string the constructor assigns and null. The catch then blanks
                        // InternalSkuName and skips the split, so EntitlementCountry keeps its
                        // earlier value.
                        InternalSkuName = entitlementMap[SkuName];
                        // The country is the text before the first underscore, e.g.
                        // "US_GARMEVO_PREMIER" gives "US".
                        String[] arr = skuName.Split('_');

                        if (arr.Length > 1)
                        {
                            EntitlementCountry = arr[0];
                        }
                    }
                    catch(Exception e)
                    {
                        InternalSkuName = "";
                    }
                } }
            public String EntitlementCountry { get; set; }

            public String InternalSkuName { get; set; }
            public String SubscriptionExpiryDate { get; set; }
            public String GeneratedAt { get; set; }
            public String RefreshRequestedBy { get; set; }
            public Boolean IsEntitlementPresent { get; set; }

            /// <summary>
            /// Every field starts empty or false so the receipt and override paths fill them.
            /// Passing offlineRequest as true skips the authentication request, which suits
            /// ExportProductInformationSubscrRequestOffline.
            /// </summary>
            public SubscriptionClientService(bool offlineRequest = false)
            {
                UserId = "";
                UserName = "";
                DeviceId = "";
                ApplicationPlatform = "";
                ApplicationVersion = "";
                SkuName = "";
                SubscriptionExpiryDate = "";
                GeneratedAt = "";
                RefreshRequestedBy = "";
                IsEntitlementPresent = false;
                if (!offlineRequest)
                {
                    try
                    {
                        var AuthService = IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");
                        // Selects the v2 OAuth API and asks for auth headers with ShowUIAlways
                        // set, so this step may show UI; any exception is only logged and the
                        // object stays usable.
                        AuthService.OAuthVersion = AuthenticationServices.OAuthAPIVersion.iusoauth_v2;
                        RequestAuthHeadersEventArgs _args = new RequestAuthHeadersEventArgs() { ShowUIAlways = true };
                        AuthService.RequestAuthHeaders(_args);
                    }
                    catch(Exception e)  // we don't have entitlement file and user is offline.
                    {
                        IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Garmevo.Interface.ErrorReport.IErrorReport").LogData("SubscriptionClientService::SubscriptionClientService - Exception message" + e.Message, logType.PersistentData);
                    }
               }
            }

            /// <summary>
            /// Returns the sign of DateTime.Compare: positive when SubscriptionExpiryDate is later
            /// than the current UTC time, zero when equal, negative when it has passed. Parse is
            /// unguarded, so the empty default expiry throws FormatException to the caller.
            /// </summary>
            public int IsEntitlementInFuture()
            {
                DateTime now = DateTime.Now.ToUniversalTime();
                DateTime entitlementExpiry = DateTime.Parse(SubscriptionExpiryDate);
                int result = DateTime.Compare(entitlementExpiry, now);
                return result;
            }

            string ConvertUTCtoLocalTime(String utcTime)
            {
                DateTime dt = DateTime.Parse(utcTime);
                // T and Z are not format specifiers here and are written as literal characters
                // around the converted local time; no offset is emitted.
                string localTime = dt.ToLocalTime().ToString("yyyy-MM-ddTHH:mm:ssZ");
                return localTime;
            }
            public void SetReceipt(SubscriptionResponse response)
            {
                // Identity fields are copied straight from the response; a null deviceId or
                // applicationId object throws NullReferenceException before any entitlement is
                // read.
                UserId = response.userId;
                UserName = response.username;
                DeviceId = response.deviceId.mac;
                ApplicationPlatform = response.applicationId.platform;
                ApplicationVersion = response.applicationId.version;

                RefreshRequestedBy = ConvertUTCtoLocalTime(response.refreshRequestedBy);
                GeneratedAt = ConvertUTCtoLocalTime(response.generatedAt);
                // An empty entitlements array leaves the flag false and SkuName and
                // SubscriptionExpiryDate as they were.
                IsEntitlementPresent = (response.entitlements.Length > 0);
                if (IsEntitlementPresent)
                {
                    // Reset before the search so the flag ends true only when an id matches both
                    // the accepted list and the user's country.
                    IsEntitlementPresent = false;
                    Boolean bfound = false;
                    IAuth auth = IoC.Resolve<IAuth>("Intuit.Dalvevik.Garmevo.Interface.Auth.IAuth");
                    String country = auth.GetCountryName();
                    for (int i = 0; i < response.entitlements.Length; i++)
                    {
                        for (int j = 0; j < SubscriptionClientService.entitlementArray.Length; j++)
                        {
                            // The country check lowercases the text before the first underscore,
                            // e.g. "CA_GARMEVO_DELUXE" gives "ca", and it matches only if
                            // GetCountryName returns exactly that string.
                            var tempArray = response.entitlements[i].id.Split('_');
                            if (SubscriptionClientService.entitlementArray[j] == response.entitlements[i].id &&
                                country == tempArray[0].ToLower())
                            {
                                IsEntitlementPresent = true;
                                // Assigning SkuName runs its setter, which also sets
                                // InternalSkuName and EntitlementCountry.
                                SkuName = response.entitlements[i].id;
                                SubscriptionExpiryDate = ConvertUTCtoLocalTime(response.entitlements[i].expiresAt);
                                bfound = true;
                                break;
                            }
                        }
                        // bfound carries the inner break outward, so the first qualifying
                        // entitlement in response order wins and later ones are ignored. If none
                        // qualify, SkuName and the expiry keep their earlier values.
                        if (bfound)
                            break;
                    }

                }
            }
            string[] ConvertAuthHeadersToStringArray(WebHeaderCollection authHeaderCollection)
            {
                // Gives one slot per header, in collection order, as key:value1,value2; e.g. key X
                // with values a and b becomes "X:a,b". A header with null or no values leaves its
                // slot null.
                int count = authHeaderCollection.Count;
                //key:value1,value2
                string[] headersArray = new string[count];
                for (int i = 0; i < count; i++)
                {
                    string key = authHeaderCollection.GetKey(i);
                    string[] values = authHeaderCollection.GetValues(key);
                    string mergedvalue = "";
                    if ((values != null) && (values.Length > 0))
                    {
                        int length = values.Length;
                        for (int valueCounter = 0; valueCounter < length; valueCounter++)
                        {
                            mergedvalue += values[valueCounter];
                            if (valueCounter != length - 1)
                                mergedvalue += ",";
                        }
                        string result = key + ":" + mergedvalue;
                        headersArray[i] = result;
                    }
                }
                return headersArray;
            }

            /// <summary>
            /// Every early exit returns a fresh WebResult: StatusCode ConnectFailure when there is
            /// no internet, AuthHeaderMissing when the OAuth service is absent or its session is
            /// invalid. An exception is only logged, and whatever response existed at that point is
            /// returned.
            /// </summary>
            WebResult MakeHttpsRequest(String strEndPoint, HttpsMethod httpMethod = HttpsMethod.Post, String requestContent = "", String acceptHeader = "*/*")
            {
                var response = new WebResult();
                try
                {
                    IAuthenticationServices authSvcs = IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");
                    if (!authSvcs.IsConnectedToInternet())
                    {
                        response.StatusCode = WebExceptionStatus.ConnectFailure;
                        return response;
                    }


                    IOAuthServices oAuthService = IoC.Resolve<IOAuthServices>("Intuit.Dalvevik.Services.Authentication.IOAuthServices");
                    if (oAuthService == null || !oAuthService.IsSessionValid())
                    {
                        response.AuthHeaderMissing = true;
                        return response;
                    }

                    // The verb is the enum name uppercased, e.g. HttpsMethod.Post becomes "POST";
                    // the body is always declared as JSON, with a timeout value of 30000.
                    Endpoint endPoint = new Endpoint
                    {
                        Address = strEndPoint,
                        BasicHttpBinding = new BasicHttpBindingType
                        {
                            Method = httpMethod.ToString().ToUpper(),
                            Timeout = 30000,
                            Headers = new BasicHttpBindingTypeHeaders
                            {
                                ContentType = "application/json",
                                Accept = acceptHeader
                            }
                        }
                    };


                    IAuthenticationServices authService = IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");
                    WebHeaderCollection authHeaderCollection;
                    // Fresh auth headers are fetched on every call and attached to the endpoint as
                    // key:values strings.
                    authService.RequestAuthHeadersManaged(out authHeaderCollection, false);

                    endPoint.BasicHttpBinding.CustomHeaders = this.ConvertAuthHeadersToStringArray(authHeaderCollection);

                    var webResource = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString());
                    // Get and Delete share GetResponse and ignore requestContent; any other
                    // HttpsMethod value sends nothing and returns the empty WebResult.
                    switch (httpMethod)
                    {
                        case HttpsMethod.Post:
                            response = webResource.GetPostResponse(endPoint, requestContent);
                            break;
                        case HttpsMethod.Get:
                        case HttpsMethod.Delete:
                            response = webResource.GetResponse(endPoint, false);
                            break;
                    }
                }
                catch (Exception e)
                {
                    IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Garmevo.Interface.ErrorReport.IErrorReport").LogData("SubscriptionClientService::MakeHttpsRequest - Exception message" + e.Message, logType.PersistentData);
                }
                return response;

            }

            /// <summary>
            /// Returns true when the override applies, or when the request neither threw nor lacked
            /// auth. A receipt that fails verification still gives true, but it changes no fields
            /// and writes no file.
            /// </summary>
            public bool ExportProductInformationSubscrRequest()
            {
                // The override skips the network and the file entirely, setting a present
                // entitlement with the override's SKU and a fixed expiry date.
                if( SubscriptionOverride.CanOverride() )
                {
                    IsEntitlementPresent = true;
                    SkuName = SubscriptionOverride.GetSkuName();
                    DateTime dt = new DateTime(2020,1,1);

                    SubscriptionExpiryDate = dt.ToString();
                    return true;
                }

                bool responseStatus = true;
                try
                {
                    var req = ProductInformation.Instance;
                    // The request body is the ProductInformation singleton serialized to JSON.
                    var postData = Newtonsoft.Json.JsonConvert.SerializeObject(req);

                    WebResult response = MakeHttpsRequest(SubscriptionEndPoints.Instance.ProductInformationEndPoint, HttpsMethod.Post, postData, "*/*");
                    // Only AuthHeaderMissing is tested before decoding; the logged text is the
                    // response body with a note appended.
                    if (response.AuthHeaderMissing == true)
                    {
                        string failureResponse = response.Response;
                        if (response.AuthHeaderMissing)
                            failureResponse += " - AuthHeader is missing";
                        IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Garmevo.Interface.ErrorReport.IErrorReport").LogData("SubscriptionClientService::ExportProductInformationRequest - Webmethod call didn't succeed and the failure response is:" + failureResponse, logType.Error);
                        responseStatus = false;
                    }
                    else
                    {
                        bool Production = SubscriptionEndPoints.Instance.IsProduction();
                        GarmevoReceipt receipt = new GarmevoReceipt(Production,false);
                        // An unknown revocation status, for either the end certificate or the
                        // certificate authority, does not fail verification.
                        receipt.VerificationFlags = X509VerificationFlags.IgnoreEndRevocationUnknown | X509VerificationFlags.IgnoreCertificateAuthorityRevocationUnknown;
                        signature = response.streamResponse;
                        receipt.DecodeAndVerify(signature);
                        if (receipt.IsValid)
                        {
                            // Fields are set from the verified receipt before the file is written,
                            // so they hold the server's data even if the write then throws.
                            SetReceipt(receipt.ReceiptData);
                            // Save entitlements to entitlement.dat file
                            string _path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                            _path = _path + @"\Quicken\Config\entitlement.dat";
                            // FileMode.Create replaces any existing entitlement.dat. The app
                            // manager is notified after Write but before the using block disposes
                            // the stream.
                            using (FileStream fileStream = new FileStream(_path, FileMode.Create))
                            {
                                fileStream.Write(receipt.EncodedReceipt, 0, receipt.EncodedReceipt.Length);
                                var qwAppManager = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Garmevo.Interface.App.ICQWAppManager");

                                qwAppManager.OnEntitlementModified();
                            }

                            // Reached only after a valid receipt has been stored and saved.
                            QWClientUploader.BehaviorTracker.InitializeSubscriptionInfo();
                        }
                    }
                }
                catch (Exception e)
                {
                    IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Garmevo.Interface.ErrorReport.IErrorReport").LogData("SubscriptionClientService::ExportProductInformationRequest - Exception message" + e.Message, logType.PersistentData);
                    responseStatus = false;
                }
                return responseStatus;
            }

            /// <summary>
            /// Reads the receipt saved by the online call from the same path and verifies it with
            /// the same flags. A missing file gives false; an invalid receipt gives true with
            /// fields unchanged.
            /// </summary>
            public bool ExportProductInformationSubscrRequestOffline()
            {
                if( SubscriptionOverride.CanOverride() )
                {
                    IsEntitlementPresent = true;
                    SkuName = SubscriptionOverride.GetSkuName();
                    DateTime dt = new DateTime(2020,1,1);

                    SubscriptionExpiryDate = dt.ToString();
                    return true;
                }

                bool responseStatus = true;
                try
                {
                    bool Production = SubscriptionEndPoints.Instance.IsProduction();
                    string _path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    _path = _path + @"\Quicken\Config\entitlement.dat";
                    // Without a saved file there is nothing to verify, so the result is false with
                    // no log entry.
                    if (File.Exists(_path))
                    {
                        GarmevoReceipt receipt = new GarmevoReceipt(Production,false);
                        receipt.VerificationFlags = X509VerificationFlags.IgnoreEndRevocationUnknown | X509VerificationFlags.IgnoreCertificateAuthorityRevocationUnknown;
                        var encodedReceipt = File.ReadAllBytes(_path);
                        receipt.DecodeAndVerify(encodedReceipt);
                        if (receipt.IsValid)
                        {
                            SetReceipt(receipt.ReceiptData);

                        }
                    }
                    else
                    {
                        responseStatus = false;
                    }

                }
                catch (Exception e)
                {
                    // Read or decode errors are logged as persistent data and turn the result to
                    // false.
                    IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Garmevo.Interface.ErrorReport.IErrorReport").LogData("SubscriptionClientService::ExportProductInformationSubscrRequestOffline - Exception message" + e.Message, logType.PersistentData);
                    responseStatus = false;
                }
                return responseStatus;
            }
        }
    }
}
