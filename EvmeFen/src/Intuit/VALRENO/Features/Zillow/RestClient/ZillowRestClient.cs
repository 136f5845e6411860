/*
 * Talks to the Zillow-backed web service to search by address, create a property resource, fetch
 * its Zestimate and details link, and delete that resource. Construction first switches the shared
 * authentication service to OAuth v2 and requests auth headers before any endpoint is called.
 * Lookups write their results into the ZillowAddress they are given, and GetZestimate and
 * GetZillowUrl then return values read from that object. Unexpected HTTP statuses and parse
 * exceptions are tracked or logged, and the caller gets an empty or default value.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.Net;
using Intuit.Dalvevik.Services.Authentication;
using CyroLix.Authentication;
using Newtonsoft.Json;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using System.Net;

namespace EvmeFen.Zillow.RestClient
{
    internal class ZillowRestClient
    {
        public ZillowRestClient()
        {
            var ctservices = IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");
            ctservices.OAuthVersion = AuthenticationServices.OAuthAPIVersion.V2;
            var authHeaderevtArgs = new RequestAuthHeadersEventArgs { ShowUIAlways = true };
            // Requested once per client, with ShowUIAlways set, before any endpoint is used.
            ctservices.RequestAuthHeaders(authHeaderevtArgs);
            zillowEndPoints = new ZillowEndPoints();
            // Each new client replaces the static LastError with an empty one whose Message is
            // null, which AddressSearchViewModel reads as no server error.
            LastError = new ZillowError();
        }

        private readonly ZillowEndPoints zillowEndPoints;
        /// <summary>
        /// Static, so every client instance and every view model reads the same value.
        /// </summary>
        public static ZillowError LastError { get; private set; }

        /// <summary>
        /// Returns an empty list on null input, a non-200 status or a parse failure. If one
        /// conversion throws partway through the loop, the addresses converted so far are returned.
        /// </summary>
        public List<ZillowAddress> QueryZillow(ZillowAddress zillowAddress)
        {   
            var zillowAddressList = new List<ZillowAddress>();
            if (zillowAddress == null)
            {
                return zillowAddressList;
            }

            ZillowHelper.Instance.TrackEvent("zillowSearch");
            var webResult = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString()).GetResponse(zillowEndPoints.GetSearchEndPoint(zillowAddress), false);
            if (webResult.StatusCode != (WebExceptionStatus)200)
            {
                ZillowHelper.Instance.TrackEvent("zillowSearchAPIFailed");
                return zillowAddressList;
            }

            try
            {
                var zillowAddressCollection = JsonConvert.DeserializeObject<ZillowAddressCollection>(webResult.Response);
                
                zillowAddressList = new List<ZillowAddress>();
                foreach (var zillowRequest in zillowAddressCollection.ZillowAddresses)
                {
                    zillowAddressList.Add(zillowRequest.GetZillowAddress());
                }
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>(typeof(IErrorReport).FullName).LogData(ex.Message);
            }

            return zillowAddressList;
        }

        /// <summary>
        /// Returns 0 for null. Otherwise it makes sure the address has a resource id, creating one
        /// through a POST when ZillowPid is blank, and then fetches the estimate. The result is
        /// whatever Zestimate holds afterward, so a failed fetch returns the address's earlier
        /// Zestimate.
        /// </summary>
        public double GetZestimate(ZillowAddress zillowAddress)
        {
            if (zillowAddress == null)
            {
                return 0;
            }

            ZillowHelper.Instance.TrackEvent("zillowZestimate");
            if (string.IsNullOrWhiteSpace(zillowAddress.ZillowPid))
            {
                GetZillowResourceId(zillowAddress);    
            }

            // This runs even when the POST failed and ZillowPid is still blank.
            GetZillowEstimate(zillowAddress);
            return zillowAddress.Zestimate;
        }

        /// <summary>
        /// Refreshes only addresses that already have a resource id. Otherwise it returns the
        /// stored DetailsUrl, with null turned into an empty string.
        /// </summary>
        public string GetZillowUrl(ZillowAddress zillowAddress)
        {
            if (zillowAddress == null)
            {
                return "";
            }

            if (!string.IsNullOrWhiteSpace(zillowAddress.ZillowPid))
            {
                GetZillowEstimate(zillowAddress);
            }

            return zillowAddress.DetailsUrl ?? "";
        }

        /// <summary>
        /// A blank id returns false without sending a request. Only a 204 response counts as
        /// success, and any other status is logged with its code.
        /// </summary>
        public bool DeleteZillowData(string zillowPid)
        {
            if (string.IsNullOrWhiteSpace(zillowPid))
            {
                return false;
            }

            var webResult = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString()).GetResponse(zillowEndPoints.GetDeleteEndPoint(zillowPid), false);
            if (webResult.StatusCode != (WebExceptionStatus)204)
            {
                var message = string.Format("Delete Zillow failed at server with error code: {0}. But still proceed to do forceful clear of zillow data", webResult.StatusCode);
                IoC.Resolve<IErrorReport>(typeof(IErrorReport).FullName).LogData(message);
                return false;
            }

            return true;
        }


        /// <summary>
        /// POSTs the serialized request as UTF-8 and expects a 201 status. The new id is copied
        /// from the qcs_resource_id response header into ZillowPid.
        /// </summary>
        private void GetZillowResourceId(ZillowAddress zillowAddress)
        {
            var webResult = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString()).GetPostResponse(zillowEndPoints.GetPostEndPoint(), JsonConvert.SerializeObject(zillowAddress.GetZillowRequest()), Encoding.UTF8, false);
            if (webResult.StatusCode != (WebExceptionStatus)201)
            {
                ZillowHelper.Instance.TrackEvent("zillowZestimateAPIFailed");
                return;
            }

            try
            {
                zillowAddress.ZillowPid = webResult.Headers.Get("qcs_resource_id");
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>(typeof(IErrorReport).FullName).LogData(ex.Message);
            }
        }

        /// <summary>
        /// GETs the estimate for the address and lets ZillowResponse copy its fields into the
        /// passed address. Callers then read Zestimate and DetailsUrl from that address.
        /// </summary>
        private void GetZillowEstimate(ZillowAddress zillowAddress)
        {
            var webResult = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString()).GetResponse(zillowEndPoints.GetEndPoint(zillowAddress), false);
            if (webResult.StatusCode != (WebExceptionStatus)200)
            {
                ZillowHelper.Instance.TrackEvent("zillowZestimateAPIFailed");
                return;
            }

            try
            {
                var zillowResponse = JsonConvert.DeserializeObject<ZillowResponse>(webResult.Response);
                zillowResponse.UpdateZillowAddress(zillowAddress);

            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>(typeof(IErrorReport).FullName).LogData(ex.Message);
            }
        }
    }
}
