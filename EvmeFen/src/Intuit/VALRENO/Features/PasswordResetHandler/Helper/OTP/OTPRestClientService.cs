/*
 * Client for the OTP and user-profile web endpoints used during password reset. Each method builds
 * its own RestClientServiceHandler and does nothing unless PasswordResetHelper.Instance.QDFData is
 * set. It then sends one HTTPS request to an endpoint from ServiceEndpoints, turns the result into
 * a bool or a string, and calls ResetQdfAuthData on both the normal path and the exception path.
 * Failed web results are logged at information level, exceptions are swallowed, and callers get
 * false or an empty string instead. GetUserProfileInformationRequest also calls
 * GetDefaultOtpChannel, so loading a profile issues two requests.
 */
using Intuit.VALRENO.Features.Common.RestClient;
using Intuit.VALRENO.Features.Common.Utility;
using Intuit.VALRENO.Features.PasswordResetHandler.Helper.OTP.RequestObject;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.Net;
using Newtonsoft.Json;
using System;
using UserProfileManager.RestClient.RequestObjects;

namespace Intuit.VALRENO.Features.PasswordResetHandler.Helper.OTP
{
    /// <summary>
    /// This class interacts with the OTP and user profile endpoints
    /// </summary>
    class OTPRestClientService
    {

        /// <summary>
        /// Send OTP Event
        /// </summary>
        /// <param name="requestObject"></param>
        /// <returns>true / false</returns>
        public bool SendOTP(OTPRequest requestObject)
        {
            // Starts false, so a null QDFData skips the request and returns false without touching
            // the handler's auth data.
            bool otpResStatus = false;
            RestClientServiceHandler restclientservicehandler = new RestClientServiceHandler(true);

            try
            {
                if (PasswordResetHelper.Instance.QDFData != null)
                {
                    string serializedRequest = JsonConvert.SerializeObject(requestObject);
                    WebResult otpResStatusObj = restclientservicehandler.MakeHttpsRequest(ServiceEndpoints.Instance.SendOTPEndPoint, HttpsMethod.Post, serializedRequest, "*/*", "", true, "", true);

                    if (otpResStatusObj != null)
                    {
                        // Success means the status code's string form is exactly "202". Any other
                        // code, or a null result, leaves the flag false.
                        otpResStatus = (otpResStatusObj.StatusCode.ToString() == "202");
                    }

                    if (!otpResStatus)
                    {
                        IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("OTPRestClientService::SendOTP - Webmethod call did not succeed", logType.Information);
                        otpResStatus = false;
                    }
                    // Reset after every completed request, whether it succeeded or not. The catch
                    // block repeats the reset so that an exception during serialization or the
                    // request does not skip it.
                    restclientservicehandler.ResetQdfAuthData();
                }
            }
            catch (Exception)
            {
                otpResStatus = false;
                restclientservicehandler.ResetQdfAuthData();
            }

            return otpResStatus;
        }

        /// <summary>
        /// Verify OTP event
        /// </summary>
        /// <param name="requestObject"></param>
        /// <returns>true / false</returns>
        public bool VerifyOTP(VerifyOTPRequest requestObject)
        {
            bool otpResStatus = false;
            RestClientServiceHandler restclientservicehandler = new RestClientServiceHandler(true);

            try
            {
                if (PasswordResetHelper.Instance.QDFData != null)
                {
                    string serializedRequest = JsonConvert.SerializeObject(requestObject);
                    WebResult otpResStatusObj = restclientservicehandler.MakeHttpsRequest(ServiceEndpoints.Instance.VerifyOTPEndPoint, HttpsMethod.Post, serializedRequest, "*/*", "", true, "", true);

                    if (otpResStatusObj != null)
                    {
                        // Same pattern as SendOTP, but only a "204" status counts as success here.
                        otpResStatus = (otpResStatusObj.StatusCode.ToString() == "204");
                    }

                    if (!otpResStatus)
                    {
                        IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("OTPRestClientService::VerifyOTP - Webmethod call did not succeed", logType.Information);
                        otpResStatus = false;
                    }
                    restclientservicehandler.ResetQdfAuthData();
                }
            }
            catch (Exception)
            {
                otpResStatus = false;
                restclientservicehandler.ResetQdfAuthData();
            }
            return otpResStatus;
        }

        /// <summary>
        /// Get User's information MAID and MFA phone and email
        /// </summary>
        /// <returns></returns>
        public bool GetUserProfileInformationRequest(ref UserProfileInformation userprofileInfo)
        {
            bool otpResStatus = false;
            RestClientServiceHandler restclientservicehandler = new RestClientServiceHandler(true);
            try
            {
                if (PasswordResetHelper.Instance.QDFData != null)
                {
                    // A GET with an empty body. A null result, or one flagged AuthHeaderMissing,
                    // is logged and returns false. A result with an empty Response returns false
                    // silently and leaves userprofileInfo as the caller passed it.
                    WebResult otpResStatusObj = restclientservicehandler.MakeHttpsRequest(ServiceEndpoints.Instance.UserprofilesEndPoint, HttpsMethod.Get, "", "*/*", "", true, "", true);

                    if (otpResStatusObj == null || otpResStatusObj.AuthHeaderMissing)
                    {
                        IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("OTPRestClientService::GetUserProfileInformationRequest - Webmethod call did not succeed", logType.Information);
                        otpResStatus = false;
                    }
                    else if (!string.IsNullOrEmpty(otpResStatusObj.Response))
                    {
                        userprofileInfo = JsonConvert.DeserializeObject<UserProfileInformation>(otpResStatusObj.Response);
                        // Filled by a second request to the userinfo endpoint, which yields an
                        // empty string if that request fails.
                        userprofileInfo.DefaultOptChannel = GetDefaultOtpChannel();
                        if (userprofileInfo != null )
                        {
                            // At least one contact must be present. A null PhoneInfo with a
                            // non-blank email address returns true, while a blank number together
                            // with a whitespace-only address returns false, though the
                            // deserialized object is still handed back through the ref parameter.
                            if((userprofileInfo.PhoneInfo != null && !String.IsNullOrWhiteSpace(userprofileInfo.PhoneInfo.Number)) || (userprofileInfo.EmailInfo != null && !String.IsNullOrWhiteSpace(userprofileInfo.EmailInfo.Address)))
                            {
                                otpResStatus = true;
                            }
                        
                        }
                    }
                    restclientservicehandler.ResetQdfAuthData();
                }
            }
            catch (Exception)
            {
                // On any exception the caller's reference is replaced with null.
                userprofileInfo = null;
                restclientservicehandler.ResetQdfAuthData();
            }

            return otpResStatus;
        }

        /// <summary>
        /// Gets the user's default OTP channel
        /// </summary>
        /// <returns></returns>
        public string GetDefaultOtpChannel()
        {
            Dalvevik.Services.Authentication.QcsUserId QcsUserDeatil = null;
            RestClientServiceHandler restclientservicehandler = new RestClientServiceHandler(true);
            try
            {
                if (PasswordResetHelper.Instance.QDFData != null)
                {
                    // Unlike the other calls in this class, this request passes false as the last
                    // argument to MakeHttpsRequest.
                    WebResult otpResStatusObj = restclientservicehandler.MakeHttpsRequest(ServiceEndpoints.Instance.UserinfoEndPoint, HttpsMethod.Get, "", "*/*", "", true, "", false);

                    if (otpResStatusObj == null || otpResStatusObj.AuthHeaderMissing)
                    {
                        IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("OTPRestClientService::GetDefaultOtpChannel - Webmethod call did not succeed", logType.Information);
                    }
                    else if (!string.IsNullOrEmpty(otpResStatusObj.Response))
                    {
                        QcsUserDeatil = JsonConvert.DeserializeObject<Dalvevik.Services.Authentication.QcsUserId>(otpResStatusObj.Response);
                    }
                    restclientservicehandler.ResetQdfAuthData();
                }
            }
            catch (Exception)
            {
                QcsUserDeatil = null;
                restclientservicehandler.ResetQdfAuthData();
            }

            // Stays null when QDFData is missing, the web result is null or lacks the auth header,
            // the response is empty, or an exception is caught; each of those cases returns an
            // empty string.
            if (QcsUserDeatil != null)
            {
                return QcsUserDeatil.DefaultOptChannel;
            }
            return "";
        }
    }
}
