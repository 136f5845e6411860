using Intuit.VALRENO.Features.Common.Utility;
using Intuit.VALRENO.Features.PasswordResetHandler.Models;
using System;
using UserProfileManager.SMSProfile;



namespace Intuit.VALRENO.Features.PasswordResetHandler.Helper
{
    /// <summary>
    /// Password reset helper class
    /// </summary>
    public class PasswordResetHelper
    {
        /// <summary>
        /// ParsepwdRData can set this to null, so every reader checks it before use.
        /// </summary>
        PasswordResetData qdfData;

        /// <summary>
        /// Singleton
        /// </summary>
        private PasswordResetHelper()
        {
            qdfData = new PasswordResetData();

            // Starts at PARTIAL so that a dialog which never sets a result is tracked as Partial.
            PasswordResetResult = eDataFilePassword.PARTIAL;
            StrTracking = "DataFilePassword";
            StrTrackingMode = string.Empty;
            StrTrackingType = string.Empty;
            TxnPasswordResetResult = false;
            TxnPwdReset = false;
        }

        /// <summary>
        /// Gets the singleton instance
        /// </summary>
        public static PasswordResetHelper Instance
        {
            get
            {
                return pwdRHelperInstance;
            }
        }

        internal PasswordResetData QDFData
        {
            get
            {
                return qdfData;
            }
        }

        /// <summary>
        /// Quicken DataFile Password Reset dialog result
        /// </summary>
        public eDataFilePassword PasswordResetResult
        {
            get;
            set;
        }

        /// <summary>
        /// Assigns DataFile Password Reset dialog tracking
        /// </summary>
        public string StrTracking
        {
            get;
            set;
        }

        /// <summary>
        /// Assigns DataFile Password Reset dialog Mode tracking
        /// </summary>
        public string StrTrackingMode
        {
            get;
            set;
        }

        /// <summary>
        /// Assigns DataFile Password Reset dialog Type tracking
        /// </summary>
        public string StrTrackingType
        {
            get;
            set;
        }

        /// <summary>
        /// Txn Password Reset dialog result
        /// </summary>
        public bool TxnPasswordResetResult
        {
            get;
            set;
        }

        /// <summary>
        /// Txn Password Reset dialog is launched
        /// </summary>
        public bool TxnPwdReset
        {
            get;
            set;
        }

        #region Extensions

        #region Methods

        /// <summary>
        /// Masks the email address except first 2 characters and last 5 characters
        /// </summary>
        /// <param name="strEmailAddress">email address</param>
        /// <returns>masked email address</returns>
        public string MaskEmailAddress(string strEmailAddress)
        {
            string strMaskedStr = string.Empty;

            if (!string.IsNullOrWhiteSpace(strEmailAddress))
            {
                if (strEmailAddress.Length > 5)
                {
                    int iIndexOfStr = strEmailAddress.IndexOf('@');
                    int iPrefixLen = Math.Min(2, strEmailAddress.Length - 5);
                    for (int i = iPrefixLen; i < (strEmailAddress.Length - 5); i++)
                    {
                        if (iIndexOfStr != i)
                        {
                            strMaskedStr = strMaskedStr + "*";
                        }
                        else
                        {
                            strMaskedStr = strMaskedStr + "@";
                        }
                    }
                    // The first characters go in front of the masked part, so the output has the
                    // same length as the input.
                    strMaskedStr = strEmailAddress.Substring(0, iPrefixLen) + strMaskedStr;
                    strMaskedStr = strMaskedStr + strEmailAddress.Substring(strEmailAddress.Length - 5, 5);
                }
                else
                {
                    // Strings of five characters or fewer are returned unmasked.
                    strMaskedStr = strEmailAddress;
                }
            }

            return strMaskedStr;
        }

        /// <summary>
        /// Masks the phone number except first 3 characters and last 4 characters
        /// </summary>
        /// <param name="strUnmaskedPhoneNumber">phone number</param>
        /// <returns>masked phone number</returns>
        public string MaskPhoneNumber(string strUnmaskedPhoneNumber)
        {
            string strMaskedPhoneNumber = string.Empty;

            // Only numbers longer than 8 characters are masked; anything else comes back as an
            // empty string.
            if (!string.IsNullOrWhiteSpace(strUnmaskedPhoneNumber) && strUnmaskedPhoneNumber.Length > 8)
            {
                strMaskedPhoneNumber = strUnmaskedPhoneNumber.Substring(0, 3);
                // Masks the characters from index 3 up to the last four. Example: "5551234567"
                // gives "555***4567".
                for (int i = 3; i < (strUnmaskedPhoneNumber.Length - 4); i++)
                {
                    strMaskedPhoneNumber = strMaskedPhoneNumber + "*";
                }
                strMaskedPhoneNumber = strMaskedPhoneNumber + strUnmaskedPhoneNumber.Substring(strUnmaskedPhoneNumber.Length - 4, 4);
            }
            return strMaskedPhoneNumber;
        }

        /// <summary>
        /// Parses the jsonData
        /// </summary>
        /// <param name="pwdRData">json data</param>
        public void ParsepwdRData(string pwdRData)
        {
            // Replaces the current data, and may set it to null when the JSON cannot be parsed.
            qdfData = PasswordResetDataParser.ParsepwdRData(pwdRData);
        }

        /// <summary>
        /// Launches Password Reset dialog
        /// </summary>
        public void LaunchpwrdRDialog()
        {
            // Resets the result before the dialog opens, so tracking reflects only this launch;
            // the dialog is expected to update it.
            Instance.PasswordResetResult = eDataFilePassword.PARTIAL;
            // Signed-up users get no security question option; every other case, including missing
            // data, falls back to QuestionAnswer.
            if (qdfData != null && qdfData.QdfDataCollection != null && qdfData.QdfDataCollection.QuickenUserSignedupFlag == true)
            {
                Utility.LaunchDialog(PasswordResetOption.None);
            }
            else
            {
                Utility.LaunchDialog(PasswordResetOption.QuestionAnswer);
            }

            string strTrackData = ";Result:";
            if (Instance.PasswordResetResult == eDataFilePassword.PARTIAL)
            {
                strTrackData = strTrackData + "Partial";
            }
            else if (Instance.PasswordResetResult == eDataFilePassword.SUCCESS)
            {
                strTrackData = strTrackData + "Success";
            }
            else if (Instance.PasswordResetResult == eDataFilePassword.FAILED)
            {
                strTrackData = strTrackData + "Failed";
            }
            // The tracked event is the tracking name, mode and type joined with no separator,
            // followed by ";Result:" and the outcome.
            Utility.TrackAlwaysEvent(Instance.StrTracking + Instance.StrTrackingMode + Instance.StrTrackingType + strTrackData);
        }

        /// <summary>
        /// Launches Txn Password Reset dialog
        /// </summary>
        public void LaunchTxnpwdRDialog()
        {
            Utility.LaunchTxnPwdResetDialog();
        }


        #endregion

        #endregion

        /// <summary>
        /// Created at type load. The instance is shared, so the tracking fields persist between
        /// launches until they are reassigned.
        /// </summary>
        private static readonly PasswordResetHelper pwdRHelperInstance = new PasswordResetHelper();
    }

}
