using EvmeFen.PasswordResetHandler.Models;
using System.Runtime.Remoting.Messaging;
using System.Windows;
using CyroLix.Authentication;
using Intuit.Dalvevik.Services.Authentication;
using EvmeFen.Common.RestClient;
using Garmevo.Interface;
using System;
using Intuit.Dalvevik.Services.Mixpanel;
using EvmeFen.Common;
using System.Runtime.CompilerServices;

namespace EvmeFen.PasswordResetHandler.Helper
{
    /// <summary>
    /// This class is responsible for invoking password reset dialog with appropriate password reset data(pwRData).
    /// </summary>
    public class PasswordResetHelper
    {
        #region Members
        /// <summary>
        /// Eagerly created singleton shared by every page in the flow; state set by one dialog
        /// stays visible to the next.
        /// </summary>
        private static readonly PasswordResetHelper pwdRHelperInstance = new PasswordResetHelper();
        private PasswordResetData qdfData;
        private PasswordKey.PasswordKeyRestClient passwordKeyRestClient;

        #endregion

        #region Constructor

        /// <summary>
        /// PARTIAL is the starting outcome; only an explicit SUCCESS or FAILED changes what is
        /// reported.
        /// </summary>
        private PasswordResetHelper()
        {
            qdfData = new PasswordResetData();
            PasswordResetResult = eDataFilePassword.PARTIAL;
            StrTracking = "DataFilePassword";
            StrConnectedMode = string.Empty;
            StrTrackingMode = string.Empty;
            StrTrackingType = string.Empty;
            TxnPasswordResetResult = false;
            TxnPwdReset = false;
            passwordKeyRestClient = new PasswordKey.PasswordKeyRestClient();

        }
        #endregion

        #region Properties

        /// <summary>
        /// This returns the password request helper class singleton.
        /// </summary>
        public static PasswordResetHelper Instance
        {
            get
            {
                return pwdRHelperInstance;
            }
        }

        /// <summary>
        /// Gets the Qdf data.
        /// </summary>
        internal PasswordResetData QDFData
        {
            get
            {
                return this.qdfData;
            }
        }

        /// <summary>
        /// Gets/Sets the Password reset success/Failure.
        /// </summary>
        public eDataFilePassword PasswordResetResult { get; set; }

        /// <summary>
        /// The information to be used for passowrd reset tracking
        /// </summary>
        public string StrTracking { get; set; }
        public string StrConnectedMode { get; set; }

        public string StrTrackingMode { get; set; }

        public string StrTrackingType { get; set; }
        public bool TxnPasswordResetResult { get; set; }

        public bool TxnPwdReset { get; set; }

        #endregion
        #region Public Methods
        /// <summary>
        /// This method will mask the email address
        /// </summary>
        /// <param name="strEmailAddress"></param>
        /// <returns></returns>
        public string MaskEmailAddress(string strEmailAddress)
        {
            string maskedEmailAddress = string.Empty;
            if (!String.IsNullOrWhiteSpace(strEmailAddress))
            {
                // Addresses of five characters or fewer are returned unmasked.
                if (strEmailAddress.Length > 5) //Only masking if the lenght > 5.. else no need to mask :)
                {
                    // The '@' is kept in place, so the output has the same length as the input.
                    int whichAtIndex = strEmailAddress.IndexOf('@');
                    //The first and second letter  should appear as is.... all characters between the second character and 
                    //the last 5 characters should be replaced with *
                    int prefixLength = Math.Min(2, strEmailAddress.Length - 5);
                    for (int index = prefixLength; index < strEmailAddress.Length - 5; index++)
                    {
                        if (whichAtIndex != index)
                        {
                            maskedEmailAddress = maskedEmailAddress + "*";
                        }
                        else
                        {
                            maskedEmailAddress = maskedEmailAddress + "@";
                        }
                    }

                    //Send the last 5 characters as is.
                    maskedEmailAddress = strEmailAddress.Substring(0, prefixLength) + maskedEmailAddress;
                    maskedEmailAddress += strEmailAddress.Substring(strEmailAddress.Length - 5, 5);
                }
                else
                {
                    maskedEmailAddress = strEmailAddress;
                }
            }

            return maskedEmailAddress;
        }

        /// <summary>
        /// This method masks the phone number
        /// </summary>
        /// <param name="strUnmaskedPhoneNumber"></param>
        /// <returns></returns>
        public string MaskPhoneNumber(string strUnmaskedPhoneNumber)
        {
            string maskedPhoneNumber = string.Empty;
            // Numbers of eight characters or fewer, and blank input, produce an empty string, not
            // the original value.
            if (!String.IsNullOrWhiteSpace(strUnmaskedPhoneNumber) &&
                strUnmaskedPhoneNumber.Length > 8)//Need to mask this only if the area code + last 4 number is greater than 8
            {
                //First 3 characters can be left for area code... then add * to all the digits except the last 4 digits.

                maskedPhoneNumber = strUnmaskedPhoneNumber.Substring(0, 3); //extract the area code

                // Example: "5551234567" gives "555***4567": first three kept, last four kept, the
                // rest starred.
                for (int index = 3; index < strUnmaskedPhoneNumber.Length - 4; index++)
                {
                    maskedPhoneNumber += "*";
                }

                //Send the last 4 characters as is.
                maskedPhoneNumber += strUnmaskedPhoneNumber.Substring(strUnmaskedPhoneNumber.Length - 4, 4);
            }

            return maskedPhoneNumber;
        }

        /// <summary>
        /// This method will just parse the data
        /// </summary>
        /// <param name="pwdRData"></param>
        public void ParsepwdRData(string pwdRData)
        {
            // The parser can return null, after which QDFData is null until the next successful
            // parse.
            qdfData = PasswordResetDataParser.ParsepwdRData(pwdRData);
        }

        /// <summary>
        /// This method launches the password reset dialog and tracks its result
        /// </summary>
        public void LaunchpwrdRDialog()
        {
            // Reset before showing the dialog so that a result left over from an earlier run is
            // not reported again.
            Instance.PasswordResetResult = eDataFilePassword.PARTIAL;

            // Signed-up users skip the question path; missing data or a false flag falls back to
            // security questions.
            if (qdfData != null && qdfData.QdfDataCollection != null && qdfData.QdfDataCollection.GarmevoUserSignedupFlag)
            {
                Utility.LaunchDialog(PasswordResetOption.None); //User is signed up/existing
            }
            else
            {
                Utility.LaunchDialog(PasswordResetOption.QuestionAnswer);
            }
            string szPwdRResult = ";Result:";
            // Any other enum value leaves the result label blank in the tracked string.
            if (Instance.PasswordResetResult == eDataFilePassword.PARTIAL)
            {
                szPwdRResult += "Partial";
            }
            else if (Instance.PasswordResetResult == eDataFilePassword.SUCCESS)
            {
                szPwdRResult += "Success";
            }
            else if (Instance.PasswordResetResult == eDataFilePassword.FAILED)
            {
                szPwdRResult += "Failed";
            }
            string strPwrR = Instance.StrTracking + Instance.StrTrackingMode + Instance.StrTrackingType + szPwdRResult;
            IAuthenticationServices authService = IoC.Resolve<IAuthenticationServices>(typeof(IAuthenticationServices).ToString());
            // When online, common tracking data is initialised first and the event is sent through
            // the always-track path.
            if (authService.IsConnectedToInternet())
            {
                MixpanelHelper.Instance.InitCommonData();
                strPwrR += StringConstants.Tracking_ConnectedMode;
                Utility.TrackAlwaysEvent(strPwrR);
            }
            else
            {
                strPwrR += StringConstants.Tracking_NonConnectedMode;
                Utility.TrackEvent(strPwrR);
            }

        }
        /// <summary>
        /// Launches the transaction password reset dialog
        /// </summary>
        public void LaunchTxnpwdRDialog()
        {
            Utility.LaunchTxnPwdResetDialog();
        }

        public string KeyRecoveryRegister(string dataFilePassword, string authToken, bool bSilent)
        {
            return passwordKeyRestClient.Register(dataFilePassword, authToken, bSilent);
        }

        public string KeyRecoveryRetrieve(string keyRecoveryBlock, string authToken, bool bSilent)
        {
            return passwordKeyRestClient.Retrieve(keyRecoveryBlock, authToken, bSilent);
        }

        public string KeyRecoveryPrimitiveRetrieve(string encrypteddataFilePassword, string authToken, bool bSilent)
        {
            return passwordKeyRestClient.PrimitiveRetrieve(encrypteddataFilePassword, authToken, bSilent);
        }

        /// <summary>
        /// If the OAuth service is not registered, it is created by setting the default OAuth
        /// version and then unregistered afterwards so the temporary registration does not linger.
        /// </summary>
        public string GetSubsciptionUserDetails()
        {
            bool bRegisterReqd = false;
            //First resolve the OAuthService.
            IOAuthServices oauthServices = IoC.Resolve<IOAuthServices>(typeof(IOAuthServices).ToString());
            //If it fails, try to re-register the OAuthServices with the default OAuth version
            if (oauthServices == null)
            {
                IAuthenticationServices authService = IoC.Resolve<IAuthenticationServices>(typeof(IAuthenticationServices).ToString());
                if (authService != null)
                {
                    authService.OAuthVersion = AuthenticationServices.OAuthAPIVersion.Default;
                    oauthServices = IoC.Resolve<IOAuthServices>(typeof(IOAuthServices).ToString());
                    bRegisterReqd = true;
                }
            }
            string szSubscitionDetails = string.Empty;
            if (oauthServices != null)
            {
                // Returns an empty string when no OAuth service can be resolved or the call gives
                // nothing back.
                oauthServices.GetQCSUserDetails(out szSubscitionDetails, out _);
            }
            if (bRegisterReqd)
            {
                IoC.UnRegister<IOAuthServices>(typeof(IOAuthServices).ToString());
            }

            return (szSubscitionDetails);
        }

        /// <summary>
        /// This is a simple function to launch just the email validation. 
        /// 1. Used during import notifications.
        /// </summary>
        /// <param name="szEmailAddress"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public bool LaunchEmailValidationDialog(string szEmailAddress, string authToken)
        {
            // Starts at FAILED, so closing the dialog without completing the OTP counts as a
            // failure.
            Instance.PasswordResetResult = eDataFilePassword.FAILED;
            if (qdfData == null)
            {
                qdfData = new PasswordResetData();
            }
            if (qdfData.QdfDataCollection == null)
            {
                qdfData.QdfDataCollection = new QdfData();
            }
            // These fields feed the OTP flow, which reads the auth header and user name from the
            // shared file data.
            qdfData.QdfDataCollection.GarmevoUserSignedupFlag = true;
            qdfData.QdfDataCollection.garmevoUserName = szEmailAddress;
            qdfData.QdfDataCollection.GarmevoAuthHeader = authToken;
            Utility.LaunchDialog(PasswordResetOption.Otp);
            // Cleared after the dialog so the injected identity cannot later be used to recover
            // the file password.
            qdfData.QdfDataCollection = null; //Invalidating the QdfDataCollection after the OTP, Do not allow password recovery.
            return (Instance.PasswordResetResult == eDataFilePassword.SUCCESS);
        }
        #endregion
    }
}
