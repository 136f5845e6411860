/*
 * Builds the request descriptions for the real-estate asset service: one to search by address, one
 * to create an asset record, one to read it and one to delete it. The constructor resolves the
 * authentication services once to get the server base URL, derives the two asset URLs from it and
 * captures the header tokens. Every Endpoint made afterwards reuses those values. Each method
 * fills a new Endpoint with JSON content and accept types, a timeout of 30000 and the HTTP verb
 * for its operation.
 */
using Garmevo.Interface;
using Garmevo.Interface.Net;
using CyroLix;
using CyroLix.Authentication;
using System.Windows.Threading;

namespace EvmeFen.Zillow.RestClient
{
    internal class ZillowEndPoints
    {
        public ZillowEndPoints()
        {
            IAuthenticationServices authenticationServices = IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices");
            ZillowBaseUrl = authenticationServices.GetIUSServerBaseURL();
            // With base URL B, AssetsEndPoint is B/realestate/assets and AssetsSearchEndPoint is
            // B/realestate/assets/search.
            AssetsEndPoint = ZillowBaseUrl + "/realestate/assets";
            AssetsSearchEndPoint = ZillowBaseUrl + "/realestate/assets/search";
            
            IOAuthServices _OAuthServices = IoC.Resolve<IOAuthServices>("CyroLix.Authentication.IOAuthServices");
            // Tokens are read once here, so endpoints built later carry this array unless
            // AuthHeaderToken is reassigned.
            AuthHeaderToken = _OAuthServices.GetAllHeaderTokens();
        }

        #region PROPERTIES
        public string[] AuthHeaderToken { get; set; }
        public string ZillowBaseUrl { get; private set; }
        public string AssetsEndPoint { get; private set; }
        public string AssetsSearchEndPoint { get; private set; }
        #endregion

        public Endpoint GetSearchEndPoint(ZillowAddress zillowAddress)
        {
            Endpoint endPoint = new Endpoint();
            // The address object builds the query string on top of the search URL.
            endPoint.Address = zillowAddress.GetSearchQueryUrl(AssetsSearchEndPoint);
            endPoint.BasicHttpBinding = new BasicHttpBindingType
            {
                Method = "GET",
                Timeout = 30000,
                Headers = new BasicHttpBindingTypeHeaders
                {
                    ContentType = "application/json",
                    Accept = "application/json"
                    
                }
            };
            // Every endpoint gets the same array instance, so changing one element affects all of
            // them.
            endPoint.BasicHttpBinding.CustomHeaders = AuthHeaderToken;
            return endPoint;
        }

        public Endpoint GetPostEndPoint()
        {
            Endpoint endPoint = new Endpoint();
            endPoint.Address = AssetsEndPoint;
            endPoint.BasicHttpBinding = new BasicHttpBindingType
            {
                Method = "POST",
                Timeout = 30000,
                Headers = new BasicHttpBindingTypeHeaders
                {
                    ContentType = "application/json",
                    Accept = "application/json"

                }
            };
            endPoint.BasicHttpBinding.CustomHeaders = AuthHeaderToken;
            return endPoint;
        }

        public Endpoint GetEndPoint(ZillowAddress zillowAddress)
        {
            Endpoint endPoint = new Endpoint();
            // With ZillowPid 123 the address is AssetsEndPoint/123; a null pid concatenates as
            // empty and leaves a trailing slash.
            endPoint.Address = AssetsEndPoint + "/" + zillowAddress.ZillowPid;
            endPoint.BasicHttpBinding = new BasicHttpBindingType
            {
                Method = "GET",
                Timeout = 30000,
                Headers = new BasicHttpBindingTypeHeaders
                {
                    ContentType = "application/json",
                    Accept = "application/json"

                }
            };
            endPoint.BasicHttpBinding.CustomHeaders = AuthHeaderToken;
            return endPoint;
        }
        
        public Endpoint GetDeleteEndPoint(string zillowPid)
        {
            Endpoint endPoint = new Endpoint();
            // Same URL shape as GetEndPoint but takes the pid directly; the DELETE verb is what
            // sets this request apart.
            endPoint.Address = AssetsEndPoint + "/" + zillowPid;
            endPoint.BasicHttpBinding = new BasicHttpBindingType
            {
                Method = "DELETE",
                Timeout = 30000,
                Headers = new BasicHttpBindingTypeHeaders
                {
                    ContentType = "application/json",
                    Accept = "application/json"

                }
            };
            endPoint.BasicHttpBinding.CustomHeaders = AuthHeaderToken;
            return endPoint;
        }
    }
}
