/*
 * Sends and checks one-time codes and reads the user's contact profile over HTTPS, each method
 * building its own RestClientServiceHandler. All four methods do nothing unless
 * PasswordResetHelper.Instance.QDFData is non-null, and in that case they return false or an empty
 * string. SendOTP and VerifyOTP serialize their request to JSON and choose a transport by
 * PasswordRecoveryFlow, while the two GET methods always use the handler. After every request, and
 * in every catch block, ResetQdfAuthData is called on that method's handler.
 * GetUserProfileInformationRequest makes a second request through GetDefaultOtpChannel to fill in
 * the profile's channel.
 */
using Newtonsoft.Json;
using EvmeFen.Common.RestClient;
using EvmeFen.PasswordResetHandler.Helper.OTP.RequestObject;
using EvmeFen.PasswordResetHandler.Helper.PasswordKey;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.Net;
using CyroLix.Authentication;
using Intuit.Dalvevik.Services.Authentication;
using System;
using UserProfileManager.RestClient.RequestObjects;

namespace EvmeFen.PasswordResetHandler.Helper.OTP
{
    class OTPRestClientService
    {
        /// <summary>
        /// Defaults to false, so a plain new OTPRestClientService() sends through
        /// RestClientServiceHandler rather than PasswordKeyRestClient.
        /// </summary>
        public OTPRestClientService(bool passwordRecoveryFlow=false)
        {
            this.PasswordRecoveryFlow = passwordRecoveryFlow;
        }

        public bool PasswordRecoveryFlow { get; set; }

        /// <summary>
        /// Returns true only when the response status code, turned to text, equals "202"; a null
        /// result, any other code or an exception gives false.
        /// </summary>
        public bool SendOTP(OTPRequest requestObject)
        {
            bool bSuccess = false;
            // Created outside the try so the catch block can still reset its auth data after a
            // failed request.
            RestClientServiceHandler restClientServiceHandler = new RestClientServiceHandler(/*saveResponseToFile = */true);
            try
            {
                // With no QDF data nothing is sent or logged, and the method returns false.
                if (PasswordResetHelper.Instance.QDFData != null)
                {
                    string content = JsonConvert.SerializeObject(requestObject);
                    WebResult webResult = null;
                    if (PasswordRecoveryFlow)
                    {
                        // The recovery flow passes the auth header stored in the QDF data
                        // explicitly, along with the JSON body and the endpoint.
                        webResult = PasswordKeyRestClient.MakeHttpsRequest(PasswordResetHelper.Instance.QDFData.QdfDataCollection.GarmevoAuthHeader, content, ServiceEndpoints.Instance.SendOTPEndPoint);
                    }
                    else
                    {
                        // The other flow POSTs the JSON body to the same endpoint through the
                        // per-call handler.
                        webResult = restClientServiceHandler.MakeHttpsRequest(ServiceEndpoints.Instance.SendOTPEndPoint, HttpsMethod.Post, content, MediaTypes.AnyMediaType, string.Empty, true, string.Empty);
                    }
                    
                    if (webResult != null)
                    {
                        bSuccess = webResult.StatusCode.ToString() == "202" ? true : false;
                    }

                    // Failures, including a null result, are logged through the IErrorReport
                    // resolved from IoC; the request itself is not retried.
                    if (!bSuccess)
                    {
                        IErrorReport error = IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString());
                        error.LogData("OTPRestClientService::SendOTP - Webmethod call did not succeed", logType.Error);
                        bSuccess = false;

                    }
                    //This was added for TD: 359177 which was caused as a result of security exploit fix for Keyvault
                    restClientServiceHandler.ResetQdfAuthData();
                }
            }
            catch (Exception)
            {
                // Any exception is swallowed without logging; the method still returns false and
                // clears the handler's auth data, as the normal path does.
                bSuccess = false;
                //This was added for TD: 359177 which was caused as a result of security exploit fix for Keyvault
                restClientServiceHandler.ResetQdfAuthData();
            }

            return bSuccess;
        }

        /// <summary>
        /// Follows the same steps as SendOTP against VerifyOTPEndPoint, but counts only status
        /// "204" as success, so a "202" here returns false.
        /// </summary>
        public bool VerifyOTP(VerifyOTPRequest requestObject)
        {
            bool bSuccess = false;
            RestClientServiceHandler restClientServiceHandler = new RestClientServiceHandler(/*saveResponseToFile = */true);
            try
            {
                if (PasswordResetHelper.Instance.QDFData != null)
                {
                    string content = JsonConvert.SerializeObject(requestObject);
                    WebResult webResult = null;
                    if (PasswordRecoveryFlow)
                    { 
                        webResult = PasswordKeyRestClient.MakeHttpsRequest(PasswordResetHelper.Instance.QDFData.QdfDataCollection.GarmevoAuthHeader, content, ServiceEndpoints.Instance.VerifyOTPEndPoint);
                    }
                    else
                    {
                        webResult = restClientServiceHandler.MakeHttpsRequest(ServiceEndpoints.Instance.VerifyOTPEndPoint,HttpsMethod.Post, content, MediaTypes.AnyMediaType, string.Empty, true, string.Empty);
                    }
                    
                    if (webResult != null)
                    {
                        bSuccess = webResult.StatusCode.ToString() == "204" ? true : false;
                    }

                    if (!bSuccess)
                    {
                        IErrorReport error = IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString());
                        error.LogData("OTPRestClientService::VerifyOTP - Webmethod call did not succeed", logType.Error);
                        bSuccess = false;
                    }
                    //This was added for TD: 359177 which was caused as a result of security exploit fix for Keyvault
                    restClientServiceHandler.ResetQdfAuthData();
                }
            }
            catch (Exception)
            {
                bSuccess = false;
                //This was added for TD: 359177 which was caused as a result of security exploit fix for Keyvault
                restClientServiceHandler.ResetQdfAuthData();
            }

            return bSuccess;
        }

        

        /// <summary>
        /// Issues a GET to UserprofilesEndPoint and deserializes the body into the ref parameter;
        /// returns true only when the profile has a non-blank phone number or a non-blank email
        /// address. The ref value is left as passed in when the result is null, the auth header is
        /// missing or the body is empty, and it is set to null after an exception.
        /// </summary>
        public bool GetUserProfileInformationRequest(ref UserProfileInformation userprofileInfo)
        {
            bool bSuccess = false;
            RestClientServiceHandler restClientServiceHandler = new RestClientServiceHandler(/*saveResponseToFile = */true);
            try
            {
                if (PasswordResetHelper.Instance.QDFData != null)
                {
                    WebResult webResult = restClientServiceHandler.MakeHttpsRequest(ServiceEndpoints.Instance.UserprofilesEndPoint, HttpsMethod.Get, string.Empty, MediaTypes.AnyMediaType, string.Empty, true, string.Empty);
                    
                    // A missing auth header is treated like a null result and logged; an empty
                    // body skips both branches and returns false without a log entry.
                    if (webResult == null || webResult.AuthHeaderMissing)
                    {
                        IErrorReport error = IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString());
                        error.LogData("OTPRestClientService::GetUserProfileInformationRequest - Webmethod call did not succeed", logType.Error);
                        bSuccess = false;

                    }
                    else if (!string.IsNullOrEmpty(webResult.Response))
                    {
                        // After deserializing, the channel comes from a second GET through
                        // GetDefaultOtpChannel, which yields an empty string if that call fails.
                        userprofileInfo = JsonConvert.DeserializeObject<UserProfileInformation>(webResult.Response);

                        //we need to additional call to get channel
                        userprofileInfo.DefaultOptChannel = GetDefaultOtpChannel();
                        

                        if (userprofileInfo != null)
                        {
                            if ((userprofileInfo.PhoneInfo != null && !string.IsNullOrWhiteSpace(userprofileInfo.PhoneInfo.Number))
                                    || (userprofileInfo.EmailInfo != null && !string.IsNullOrWhiteSpace(userprofileInfo.EmailInfo.Address)))
                            {
                                bSuccess = true;
                            }
                        }

                    }
                    //This was added for TD: 359177 which was caused as a result of security exploit fix for Keyvault
                    restClientServiceHandler.ResetQdfAuthData();
                }
            }
            catch (Exception)
            {
                userprofileInfo = null;
                //This was added for TD: 359177 which was caused as a result of security exploit fix for Keyvault
                restClientServiceHandler.ResetQdfAuthData();
            }

            return bSuccess;
        }

        /// <summary>
        /// QCS CustomerDB does not have otp channel.  This method does a GET to QCS Token bld /userinfo
        /// </summary>
        public string GetDefaultOtpChannel()
        {
            // Stays null unless the userinfo call returns a non-empty body that deserializes, so
            // every failure path ends in the empty-string return.
            QcsUserId qcsUserId = null;
            RestClientServiceHandler restClientServiceHandler = new RestClientServiceHandler(/*saveResponseToFile = */true);    
            try
            {
                if (PasswordResetHelper.Instance.QDFData != null)
                {
                    // Always uses the per-call handler, whatever PasswordRecoveryFlow is set to.
                    WebResult webResult = restClientServiceHandler.MakeHttpsRequest(ServiceEndpoints.Instance.UserinfoEndPoint, HttpsMethod.Get, string.Empty, MediaTypes.AnyMediaType, string.Empty, true, string.Empty);

                    if (webResult == null || webResult.AuthHeaderMissing)
                    {
                        IErrorReport error = IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString());
                        error.LogData("OTPRestClientService::GetDefaultOtpChannel - Webmethod call did not succeed", logType.Error);
                    }
                    else if (!string.IsNullOrEmpty(webResult.Response))
                    {
                        qcsUserId = JsonConvert.DeserializeObject<QcsUserId>(webResult.Response);
                    }
                    //This was added for TD: 359177 which was caused as a result of security exploit fix for Keyvault
                    restClientServiceHandler.ResetQdfAuthData();
                }
            }
            catch (Exception)
            {
                // An exception is not logged here; the caller just gets an empty channel.
                qcsUserId = null;
                //This was added for TD: 359177 which was caused as a result of security exploit fix for Keyvault
                restClientServiceHandler.ResetQdfAuthData();
            }

            if (qcsUserId != null)
            {
                return qcsUserId.DefaultOptChannel;
            }

            return "";
        }
    }
}
