using CyroLix.Authentication;
using Garmevo.Interface;
using Garmevo.Interface.GarmevoConfig;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using UserProfileManager.RestClient.RequestObjects;

namespace UserProfileManager.RestClient
{
    /// <summary>
    /// Client of the user profile service (UPS): reads and writes the signed-in user's profile,
    /// email addresses and products as JSON, under the QCS base URL's /userprofiles/me, with the
    /// signed-in user's auth headers.
    /// </summary>
    public class UPSRestClientService
    {
        private const string UserprofilesEndPoint = "/userprofiles/me";

        private static readonly UPSRestClientService instance = new UPSRestClientService();

        /// <summary>
        /// The user's product list, shared by every client object and read from the service only
        /// when empty. ResetProductCache empties it.
        /// </summary>
        private static readonly object productCacheLock = new object();
        private static UserProductInformation productCache;

        public static UPSRestClientService Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Reads the profile. On any failure the profile is null and false is returned.
        /// </summary>
        public bool GetUserProfileInformationRequest(out UserProfileInformation userProfileInformation)
        {
            userProfileInformation = Get<UserProfileInformation>(string.Empty);
            return userProfileInformation != null;
        }

        /// <summary>
        /// Writes the whole profile back; what the caller left empty is sent empty.
        /// </summary>
        public UPSResponse UpdateUserProfileInformationRequest(UserProfileInformation userProfileInformation)
        {
            string response;
            return SendRequest("PUT", string.Empty, JsonConvert.SerializeObject(userProfileInformation), out response);
        }

        /// <summary>
        /// Registers this install's product to the user, with the registration survey answers.
        /// The product list changes, so the cached one is dropped.
        /// </summary>
        public bool ExportProductInformationRequest(string channel, string previousFinanceManager)
        {
            var productInformation = new ProductInformationRequest
            {
                Channel = channel,
                PreviousFinanceManager = previousFinanceManager
            };
            string response;
            bool success = SendRequest("POST", "/products", JsonConvert.SerializeObject(productInformation), out response).eUPSResponse == UPSResponseCode.Success;
            if (success)
            {
                ResetProductCache();
            }
            return success;
        }

        /// <summary>
        /// True when exactly one product is registered to the user; false also when the list
        /// can't be read.
        /// </summary>
        public bool IsSingleProduct()
        {
            UserProductInformation products = GetProducts();
            return products != null && products.ProductList != null && products.ProductList.Count == 1;
        }

        /// <summary>
        /// True for a returning user: products are registered, but none is active any more.
        /// </summary>
        public bool IsWinBackUser()
        {
            UserProductInformation products = GetProducts();
            return products != null && products.ProductList != null && products.ProductList.Count > 0
                && !products.ProductList.Any(product => product.Active);
        }

        public void ResetProductCache()
        {
            lock (productCacheLock)
            {
                productCache = null;
            }
        }

        /// <summary>
        /// All the user's email addresses, or null when they can't be read.
        /// </summary>
        public UserEmailInformation GetAllEmailIdsOfUser()
        {
            return Get<UserEmailInformation>("/emails");
        }

        /// <summary>
        /// Adds the address to the user's email addresses, as a secondary one.
        /// </summary>
        public bool AddSecondaryEmailId(string emailId)
        {
            var emailInformation = new EmailInformationRequest { Address = emailId };
            string response;
            return SendRequest("POST", "/emails", JsonConvert.SerializeObject(emailInformation), out response).eUPSResponse == UPSResponseCode.Success;
        }

        public bool DeleteSecondaryEmailId(string emailId)
        {
            string response;
            return SendRequest("DELETE", "/emails/" + Uri.EscapeDataString(emailId), null, out response).eUPSResponse == UPSResponseCode.Success;
        }

        /// <summary>
        /// Asks the service to mail the address a new verification link.
        /// </summary>
        public bool SendVerificationMail(string emailId)
        {
            string response;
            return SendRequest("POST", "/emails/" + Uri.EscapeDataString(emailId) + "/verification", string.Empty, out response).eUPSResponse == UPSResponseCode.Success;
        }

        private UserProductInformation GetProducts()
        {
            lock (productCacheLock)
            {
                if (productCache == null)
                {
                    productCache = Get<UserProductInformation>("/products");
                }
                return productCache;
            }
        }

        /// <summary>
        /// GETs the endpoint path and reads the JSON answer; null when the call fails or the
        /// answer is not that JSON.
        /// </summary>
        private T Get<T>(string path) where T : class
        {
            string response;
            if (SendRequest("GET", path, null, out response).eUPSResponse != UPSResponseCode.Success)
            {
                return null;
            }
            try
            {
                return JsonConvert.DeserializeObject<T>(response);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>
        /// Sends one request to base URL + profile endpoint + path, with the auth headers when the
        /// user is signed in and a JSON body when one is given, and maps the HTTP status to a
        /// UPSResponseCode.
        /// </summary>
        private UPSResponse SendRequest(string method, string path, string body, out string response)
        {
            response = null;
            try
            {
                string url = ConfigInfo.Instance.GetQCSBaseURL() + UserprofilesEndPoint + path;
                var request = (HttpWebRequest)WebRequest.Create(url);
                WebHeaderCollection authHeaders;
                IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices").RequestAuthHeadersManaged(out authHeaders);
                if (authHeaders != null)
                {
                    request.Headers.Add(authHeaders);
                }
                request.Method = method;
                request.Accept = "application/json";
                request.Timeout = 30000;
                if (body != null)
                {
                    byte[] content = Encoding.UTF8.GetBytes(body);
                    request.ContentType = "application/json";
                    request.ContentLength = content.Length;
                    using (Stream requestStream = request.GetRequestStream())
                    {
                        requestStream.Write(content, 0, content.Length);
                    }
                }
                using (var webResponse = (HttpWebResponse)request.GetResponse())
                using (var reader = new StreamReader(webResponse.GetResponseStream(), Encoding.UTF8))
                {
                    response = reader.ReadToEnd();
                    return ToUPSResponse(webResponse.StatusCode);
                }
            }
            catch (WebException e)
            {
                var errorResponse = e.Response as HttpWebResponse;
                if (errorResponse != null)
                {
                    using (errorResponse)
                    {
                        return ToUPSResponse(errorResponse.StatusCode);
                    }
                }
            }
            catch (Exception)
            {
                // A missing or malformed base URL, or no auth service: no request could be made.
            }
            return new UPSResponse { eUPSResponse = UPSResponseCode.NoResponse };
        }

        private static UPSResponse ToUPSResponse(HttpStatusCode statusCode)
        {
            var code = UPSResponseCode.NoResponse;
            if ((int)statusCode >= 200 && (int)statusCode < 300)
            {
                code = UPSResponseCode.Success;
            }
            else if (statusCode == HttpStatusCode.BadRequest)
            {
                code = UPSResponseCode.BadRequest;
            }
            else if (statusCode == HttpStatusCode.Unauthorized)
            {
                code = UPSResponseCode.UnAuthourized;
            }
            else if (statusCode == HttpStatusCode.NotFound)
            {
                code = UPSResponseCode.NotFound;
            }
            return new UPSResponse { eUPSResponse = code };
        }
    }
}
