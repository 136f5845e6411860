namespace EvmeFen.NotificationManager.RestClientService
{
    using System;
    using EvmeFen.Common.RestClient;
    using EvmeFen.NotificationManager.RestClientService.RequestObjects;
    using Newtonsoft.Json;

    /// <summary>
    /// Class to provide method to do REST Calls to Notification Service
    /// </summary>
    internal class NotificationRestClientService
    {
        /// <summary>
        /// Method to send Email
        /// </summary>
        /// <param name="requestObject">Email request Object</param>
        /// <returns>true if sent successfully, else false</returns>
        public bool SendEmail(EmailRequest requestObject)
        {
            RestClientServiceHandler restClientServiceHandler = new RestClientServiceHandler(false);
            string request = JsonConvert.SerializeObject(requestObject);
            // The request body is the JSON of EmailRequest, without the fields whose
            // ShouldSerialize methods return false.
            var httpResponse = restClientServiceHandler.MakeHttpsRequest(ServiceEndpoints.Instance.NotificationServiceEndPoint, HttpsMethod.Post, request, "*/*", string.Empty, true, string.Empty, false);
            // Only 200 counts as success; any other status, including other 2xx codes, is treated
            // as failure.
            if (httpResponse.StatusCode.ToString() != "200")
            {
                return false;
            }

            return true;
        }
    }
}
