/*
 * Internal three-way option where None is 2, so a default-initialized value is QuestionAnswer (0);
 * "no option" must be assigned as None explicitly.
 */
using Intuit.VALRENO.Features.Mcp;
using Intuit.Dalvevik.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Intuit.Dalvevik.Quicken.NetworkTracing;
using Intuit.Dalvevik.Services.DataReportSender;
using Intuit.Dalvevik.SystemInfo;
using Intuit.Dalvevik.Util;

namespace Intuit.VALRENO.Features.PasswordResetHandler
{
    /// <summary>
    /// Denotes the password resetoption type
    /// </summary>
    internal enum PasswordResetOption
    {
        QuestionAnswer,
        Otp,
        None
    }
}
