using EvmeFen.Common.Utility;
using Garmevo.Interface;
using CyroLix.Authentication;
using Intuit.Dalvevik.Services.Authentication;

namespace EvmeFen.UserMessage
{
    /// <summary>
    /// Brings the up the new User Selection Modal Window
    /// </summary>
    public static class GarmevoIdUserMessageHelper
    {
        /// <summary>
        /// function called from the WinHtml interface to show the registration options
        /// </summary>
        /// <param name="registeredUserId">The currently registered Garmevo msoid</param>
        /// <param name="fileUserId">The file garmevo id (msoid)</param>
        /// <returns>0 - Cancel 1- Log off 2- Sign in/Create new ID 3- Ignore</returns>
        public static int ShowMessage(string registeredUserId, string fileUserId)
        {         
            // Both IDs are trimmed in the view model, so neither argument may be null.
            var userMessage = new GarmevoIdUserMessage(registeredUserId, fileUserId);
            UtilityClass.ShowDialog(userMessage);
            // Closing the window by any route other than the three decision buttons leaves the
            // default of 0, which means cancel.
            return userMessage.UserDecision;
        }

        public static void ResetAuthBucket()
        {
            // Resolves the service by its full interface name as the registration key.
            IAuthenticationServices authServ = IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices");

            //  QWIN-33805
            //  This is the only way to reset the auth bucket when the file is imported
            authServ.SignOutUser();
            // Signs out first, then sets the OAuth version back to OnlineServices_1_0; this order
            // is kept as written.
            authServ.OAuthVersion = AuthenticationServices.OAuthAPIVersion.OnlineServices_1_0;
        }
    }
}
