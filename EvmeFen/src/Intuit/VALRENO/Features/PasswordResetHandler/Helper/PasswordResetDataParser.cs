/*
 * Turns the password-reset JSON payload into a PasswordResetData object with Newtonsoft. Any
 * exception's message is logged at information level, and null is returned instead of throwing.
 */
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Newtonsoft.Json;
using Intuit.VALRENO.Features.PasswordResetHandler.Models;


namespace Intuit.VALRENO.Features.PasswordResetHandler.Helper
{
	internal class PasswordResetDataParser
    {

        /// <summary>
        /// Parses the jsonData
        /// </summary>
        /// <param name="jsonData">json object</param>
        /// <returns>PasswordResetData Object</returns>
        public static PasswordResetData ParsepwdRData(string jsonData)
        {
            try
            {
                return JsonConvert.DeserializeObject<PasswordResetData>(jsonData);
            }
            catch (System.Exception e)
            {
                // PasswordResetHelper.ParsepwdRData stores this result as its QDFData, so
                // malformed input leaves QDFData null and the OTP service methods then skip their
                // requests.
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("PasswordResetDataParser::ParsepwdRData - " + e.Message, logType.Information);
                return null;
            }
        }
    }


}
