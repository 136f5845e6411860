/*
 * Blocks any browser navigation whose last URL path segment is loginSuccessful.html, since
 * returning true from OnFilterNavigation filters it out; all other navigations and resource
 * requests go ahead.
 */
using System.Linq;
using Awesomium.Core;

namespace UseCases.Registration.ViewModels.RegistrationPages
{
    public class CustomResourceIntercept : IResourceInterceptor
    {
        /// <inheritDoc />
        public bool OnFilterNavigation(NavigationRequest request)
        {
            string lastPartOfUrl = request.Url.Segments.Last();
            // The match ignores case, and Uri.Segments leaves out the query, so
            // ".../LoginSuccessful.html?x=1" is blocked too.
            if (string.Compare(lastPartOfUrl, "loginSuccessful.html",true) == 0)
            {
                return true;
            }
            return false;
        }

        /// <inheritDoc />
        public ResourceResponse OnRequest(ResourceRequest request)
        {
            return null;
        }

    }
}
