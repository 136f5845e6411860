using Newtonsoft.Json;
using EvmeFen.PasswordResetHandler.Models;
using System;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;

namespace EvmeFen.PasswordResetHandler.Helper
{
    /// <summary>
    /// Class that will parse the pwdRData in json format
    /// </summary>
    class PasswordResetDataParser
    {
        #region Public Methods

        /// <summary>
        /// This methods parses the password reset data in json format
        /// </summary>
        /// <param name="jsonData">json data</param>
        /// <returns>object of PasswordResetData</returns>
        public static PasswordResetData ParsepwdRData(string jsonData)
        {
            // Any deserialization failure is logged and turned into null instead of propagating,
            // so callers must check for null.
            try
            {
                // Json.NET returns null for null, empty or "null" input without throwing, so null
                // can come back even when no exception is raised.
                PasswordResetData passwordResetData = JsonConvert.DeserializeObject<PasswordResetData>(jsonData);
                return (passwordResetData);
            }
            catch (Exception excp)
            {
                IErrorReport error = IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString());
                error.LogData("PasswordResetDataParser::ParsepwdRData - " + excp.Message, logType.Error);
                return null;
            }

        }

        #endregion
    }
}
