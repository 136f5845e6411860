/*
 * Wraps the real-estate service calls: searching for addresses, registering an address to get its
 * resource id, reading its estimate and details, and deleting it. Each call resolves an
 * IWebResponse, takes a ready-made request from ZillowEndPoints and checks the status against the
 * one success code it expects. It then parses the JSON into ZillowAddress objects or updates the
 * address passed in. Bad statuses and parse errors are tracked or logged rather than thrown. The
 * caller then gets an empty list, 0.0, an empty string or false, or the address is left unchanged.
 */
using Newtonsoft.Json;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.Net;
using CyroLix;
using CyroLix.Authentication;
using static Intuit.Dalvevik.Services.Authentication.AuthenticationServices;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace EvmeFen.Zillow.RestClient
{
    internal class ZillowRestClient
    {
        private readonly ZillowEndPoints zillowEndPoints;

        public ZillowRestClient()
        {
            //Get the Auth headers for the Zillow call
            IAuthenticationServices authenticationServices = IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices");
            // The authentication request runs before ZillowEndPoints is built, and ZillowEndPoints
            // reads the header tokens once in its own constructor.
            authenticationServices.OAuthVersion = OAuthAPIVersion.Default;
            RequestAuthHeadersEventArgs args = new RequestAuthHeadersEventArgs();
            args.ShowUIAlways = true;
            authenticationServices.RequestAuthHeaders(args);

            zillowEndPoints = new ZillowEndPoints();
            // LastError is static, so each new client replaces the shared value with an empty
            // ZillowError whose Message is null.
            LastError = new ZillowError();
        }

        public static ZillowError LastError { get; private set; }

        public List<ZillowAddress> QueryZillow(ZillowAddress zillowAddress)
        {
            List<ZillowAddress> addressCollection = new List<ZillowAddress>();
            if (zillowAddress == null)
            {
                return addressCollection;
            }
            ZillowHelper.Instance.TrackEvent("zillowSearch");
            IWebResponse responseProvider = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString());
            var result = responseProvider.GetResponse(zillowEndPoints.GetSearchEndPoint(zillowAddress), false);
            // The cast compares the underlying integer values, so a status of 200 matches OK here.
            if (result.StatusCode != (WebExceptionStatus)HttpStatusCode.OK)
            {
                ZillowHelper.Instance.TrackEvent("zillowSearchAPIFailed");
                return addressCollection;
            }

            try
            {
                var jsonObject = JsonConvert.DeserializeObject<ZillowAddressCollection>(result.Response);
                // Reset before filling, so a parse failure returns only the addresses added before
                // the exception; a null jsonObject throws and yields an empty list.
                addressCollection = new List<ZillowAddress>();
                foreach (var unserializedAddress in jsonObject.ZillowAddresses)
                {
                    addressCollection.Add(unserializedAddress.GetZillowAddress());
                }
            }
            catch (Exception ex)
            {
                IErrorReport errorReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                errorReport.LogData(ex.Message, logType.StackTrace);
            }

            return addressCollection;
        }

        public double GetZestimate(ZillowAddress zillowAddress)
        {
            if (zillowAddress == null)
            {
                return 0.0;
            }
            ZillowHelper.Instance.TrackEvent("zillowZestimate");
            // An address without a resource id is first registered by POST; the GET below then
            // uses the id set there.
            if (string.IsNullOrWhiteSpace(zillowAddress.ZillowPid))
            {
                GetZillowResourceId(zillowAddress);
            }
            GetZillowEstimate(zillowAddress);
            // If the GET fails its status check, Zestimate keeps whatever value the address
            // already had.
            return zillowAddress.Zestimate;
        }

        public string GetZillowUrl(ZillowAddress zillowAddress)
        {
            if (zillowAddress == null)
            {
                return "";
            }
            // Unlike GetZestimate, no resource id is created here; without one, the stored
            // DetailsUrl is returned as it is, or an empty string.
            if (!string.IsNullOrWhiteSpace(zillowAddress.ZillowPid))
            {
                GetZillowEstimate(zillowAddress);
            }
            return zillowAddress.DetailsUrl ?? "";
        }

        public bool DeleteZillowData(string zillowPid)
        {
            if (string.IsNullOrWhiteSpace(zillowPid))
            {
                return false;
            }
            IWebResponse responseProvider = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString());
            var result = responseProvider.GetResponse(zillowEndPoints.GetDeleteEndPoint(zillowPid), false);
            // Only 204 No Content counts as success; any other status is logged and reported as
            // false.
            if (result.StatusCode != (WebExceptionStatus)HttpStatusCode.NoContent)
            {
                string error = String.Format("Delete Zillow failed at server with error code: {0}. But still proceed to do forceful clear of zillow data", result.StatusCode);
                IErrorReport errorReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                errorReport.LogData(error, logType.StackTrace);
                return false;
            }

            return true;
        }

        private void GetZillowResourceId(ZillowAddress zillowAddress)
        {
            IWebResponse responseProvider = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString());
            // The request body is the address's request object, serialized to JSON and sent as
            // UTF-8.
            var result = responseProvider.GetPostResponse(zillowEndPoints.GetPostEndPoint(), JsonConvert.SerializeObject(zillowAddress.GetZillowRequest()), Encoding.UTF8, false);
            // Only 201 Created is accepted; on any other status ZillowPid stays as it was.
            if (result.StatusCode != (WebExceptionStatus)HttpStatusCode.Created)
            {
                ZillowHelper.Instance.TrackEvent("zillowZestimateAPIFailed");
                return;
            }

            try
            {
                // The new id arrives in the qcs_resource_id response header, not in the body.
                zillowAddress.ZillowPid = result.Headers.Get("qcs_resource_id");
            }
            catch (Exception ex)
            {
                IErrorReport errorReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                errorReport.LogData(ex.Message, logType.StackTrace);
            }
        }

        private void GetZillowEstimate(ZillowAddress zillowAddress)
        {
            IWebResponse responseProvider = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString());
            var result = responseProvider.GetResponse(zillowEndPoints.GetEndPoint(zillowAddress), false);
            if (result.StatusCode != (WebExceptionStatus)HttpStatusCode.OK)
            {
                ZillowHelper.Instance.TrackEvent("zillowZestimateAPIFailed");
                return;
            }

            try
            {
                var jsonResponse = JsonConvert.DeserializeObject<ZillowResponse>(result.Response);
                // The parsed response copies its values into the address passed in, which is how
                // GetZestimate and GetZillowUrl see the results.
                jsonResponse.UpdateZillowAddress(zillowAddress);
            }
            catch (Exception ex)
            {
                IErrorReport errorReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                errorReport.LogData(ex.Message, logType.StackTrace);
            }
        }
    }
}
