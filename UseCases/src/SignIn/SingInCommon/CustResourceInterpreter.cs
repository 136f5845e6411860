/*
 * Stops navigation once the URL's last path segment equals loginSuccessful.html in any letter
 * case, and leaves every resource request to load normally.
 */
using Awesomium.Core;
using System.Linq;

namespace UseCases.SignIn.SingInCommon
{
    public class CustResourceInterpreter : IResourceInterceptor
    {
        /// <inheritDoc />
        public bool OnFilterNavigation(NavigationRequest request)
        {
            string lastPartOfUrl = request.Url.Segments.Last();
            if (string.Compare(lastPartOfUrl, "loginSuccessful.html", true) == 0)
            {
                return true;
            }
            return false;
        }

        /// <inheritDoc />
        public ResourceResponse OnRequest(ResourceRequest request)
        {
            // A null response lets the request load normally.
            return null;
        }

    }
}
