using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.Net;
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace Intuit.Dalvevik.Quicken.Interface.Net
{
    public class Connectivity
    {
        #region Private methods

        /// <summary>
        /// The Request State of the Connectivity API 
        /// Nested class that wraps context of the current Request made and keep track of state. 
        /// </summary>
        private class ConnectivityCheckRequestState
        {
            /// <summary>
            /// Shared between the calling thread and the thread-pool callbacks; the response is
            /// written by the callback and read only after allDone has been signalled.
            /// </summary>
            public HttpWebRequest request = null;
            public HttpWebResponse response = null;
            public ManualResetEvent allDone = new ManualResetEvent(false);
        }




        /// <summary>
        /// Asynchronous Method which waits for any asynchronous requests to return from Servers.
        /// 
        /// Marshelling it back to the Main logic if applicable. 
        /// </summary>
        /// <param name="ar"></param>
        private static void ConnectivityCheckGetResponseCallback(IAsyncResult ar)
        {
            ConnectivityCheckRequestState state = ar.AsyncState as ConnectivityCheckRequestState;
            if (state != null)
            {
                try
                {
                    HttpWebRequest request = state.request;
                    // A failed request or an aborted one, including a timeout, throws here and
                    // leaves response null, so the caller reports not connected.
                    state.response = request.EndGetResponse(ar) as HttpWebResponse;
                }
                catch (Exception)
                {
                    IoC.Resolve<IErrorReport>(IErrorReport_Field.name).LogData("Error checking connectivity", logType.Error);
                }
                finally
                {
                    if (state.allDone != null)
                    {
                        // Signalled in finally on every path so the waiting caller is always
                        // released, even when EndGetResponse throws.
                        state.allDone.Set();
                    }
                }
            }
            else
            {
                // When the state is missing, allDone is never set here, so IsConnected would keep
                // waiting.
                IoC.Resolve<IErrorReport>(IErrorReport_Field.name).LogData("Error checking asynchronous connectivity", logType.Error);
            }
        }

        /// <summary>
        /// Asynchronous Callback method which aborts the Http request when it times out.
        /// </summary>
        /// <param name="state"></param>
        /// <param name="timedOut"></param>
        private static void ConnectivityCheckTimeoutCallback(object state, bool timedOut)
        {
            // Abort makes the pending BeginGetResponse finish with an error, which runs the
            // response callback and so releases the waiting caller.
            if (timedOut)
            {
                ConnectivityCheckRequestState requestState = state as ConnectivityCheckRequestState;
                if (requestState != null && requestState.request != null)
                {
                    requestState.request.Abort();
                }
            }
        }


        #endregion

        #region Public methods
        /// <summary>
        /// Determine if we're online. 
        /// Should be used only when the absolute minimum of access 
        /// is needed (e.g. at startup, before making any other HTTP
        /// requests), and doing so quickly is imperative.
        /// </summary>
        /// <returns>true if the request was successful, false if not</returns>
        public static bool IsConnected(Endpoint endpoint)
        {
            ConnectivityCheckRequestState connectivityCheckRequest = new ConnectivityCheckRequestState();
            bool retVal = false;

            try
            {
                // ValidateEndpoint and InitializeWebRequest belong to this namespace's WebResponse
                // type, not System.Net.WebResponse.
                if (!WebResponse.ValidateEndpoint(endpoint))
                    return false;

                HttpWebRequest request = connectivityCheckRequest.request = (HttpWebRequest)HttpWebRequest.Create(endpoint.Address);
                if (!WebResponse.InitializeWebRequest(request, endpoint))
                {
                    return false;
                }

                IAsyncResult ar = request.BeginGetResponse(ConnectivityCheckGetResponseCallback, connectivityCheckRequest);
                // The timeout is registered after InitializeWebRequest, so it uses whatever
                // Timeout that call set. The registration is one-shot.
                ThreadPool.RegisterWaitForSingleObject(ar.AsyncWaitHandle, ConnectivityCheckTimeoutCallback, connectivityCheckRequest, request.Timeout, true);
                // This blocks the calling thread until the callback runs; the timeout abort is
                // what keeps this wait bounded.
                connectivityCheckRequest.allDone.WaitOne();
                // Only HTTP 200 counts as connected. EndGetResponse throws for error status codes,
                // so those come back as a null response.
                if (connectivityCheckRequest.response != null)
                    retVal = connectivityCheckRequest.response.StatusCode == HttpStatusCode.OK;
            }
            catch (Exception)
            {
                IoC.Resolve<IErrorReport>(IErrorReport_Field.name).LogData("Error checking connectivity", logType.Error);
            }
            finally
            {
                // The response is closed on every path, because an unclosed response holds on to
                // its connection.
                if (connectivityCheckRequest != null && connectivityCheckRequest.response != null)
                    connectivityCheckRequest.response.Close();
            }

            return retVal;
        }

        #endregion
    }
}
