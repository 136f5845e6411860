/*
 * Checks whether an HTTP endpoint answers by sending one asynchronous request and blocking the
 * caller until it completes or times out. The response callback stores the reply in a per-call
 * state object and signals its event, while a thread-pool wait aborts the request once the
 * request's own Timeout elapses. Aborting makes the response callback run anyway, so the waiting
 * caller is released in both cases.
 */
using System;
using System.Threading;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using System.Net;

namespace Garmevo.Interface.Net
{
    public class Connectivity
    {
        /// <summary>
        /// Per-call state shared by IsConnected and both callbacks; allDone is the only thing
        /// IsConnected waits on.
        /// </summary>
        private class ConnectivityCheckRequestState
        {
            public HttpWebRequest request;
            public HttpWebResponse response;
            public ManualResetEvent allDone = new ManualResetEvent(false);
        }

        /// <summary>
        /// Returns true only when a response arrived with status 200 OK; a failed endpoint check or
        /// request setup, a timeout, or any exception all yield false.
        /// </summary>
        public static bool IsConnected(Endpoint endpoint)
        {
            var reqState = new ConnectivityCheckRequestState();
            bool online = false;

            try
            {
                if (!WebResponse.ValidateEndpoint(endpoint))
                    return false;

                var request = reqState.request = (HttpWebRequest)WebRequest.Create(endpoint.Address);

                //Disable caching for the request
                if (!WebResponse.InitializeWebRequest(request, endpoint))
                    return false;

                //Start asynchronous operation to check if connected
                var asyncResult = request.BeginGetResponse(ConnectivityCheckGetResponseCallback, reqState);

                //Abort the asynchronous operation if timeout expires.
                ThreadPool.RegisterWaitForSingleObject(asyncResult.AsyncWaitHandle, new WaitOrTimerCallback(ConnectivityCheckTimeoutCallback), reqState, request.Timeout, true);
                // Waits with no limit of its own; release depends on the response callback setting
                // allDone, which the timeout's Abort forces to happen.
                reqState.allDone.WaitOne();

                if (reqState.response != null)
                {
                    // A response with any other status still counts as offline.
                    online = reqState.response.StatusCode == HttpStatusCode.OK;
                    return online;
                }
            }
            catch (Exception)
            {
                IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("Error checking connectivity", logType.Error);
            }
            finally
            {
                //Close the stream if it is still open
                if (reqState != null && reqState.response != null)
                    reqState.response.Close();
            }

            return online;
        }

        private static void ConnectivityCheckGetResponseCallback(IAsyncResult ar)
        {
            var reqState = ar.AsyncState as ConnectivityCheckRequestState;

            if (reqState != null)
            {
                // The finally block sets allDone on success and failure alike; without it
                // IsConnected would block forever.
                try
                {
                    //Complete the asynchronous operation
                    var request = reqState.request;
                    // Throws when the request was aborted or failed, leaving response null so
                    // IsConnected reports offline.
                    reqState.response = request.EndGetResponse(ar) as HttpWebResponse;
                }
                catch (Exception)
                {
                    IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("Error checking connectivity", logType.Error);
                }
                finally
                {
                    //Let the Main thread know that this operation is complete/timed out
                    if (reqState.allDone != null)
                        reqState.allDone.Set();
                }
            }
            else
            {
                IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("Error checking asynchronous connectivity", logType.Error);
            }
        }

        private static void ConnectivityCheckTimeoutCallback(object state, bool timedOut)
        {
            // timedOut is false when the response finished first; then the request is left alone.
            if (timedOut)
            {
                var reqState = state as ConnectivityCheckRequestState;

                if (reqState != null)
                {
                    //Abort the asynchronous request if it timed out
                    HttpWebRequest request = reqState.request;

                    if (request != null)
                        request.Abort();
                }
            }
        }
    }
}
