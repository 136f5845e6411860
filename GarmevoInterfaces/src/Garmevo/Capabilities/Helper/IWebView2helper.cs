/*
 * Declares one parameterless notification for a frame that failed to load.
 */
using Garmevo.Interface.Net;

namespace Garmevo.Capabilities.Helper
{
    public interface IWebView2Helper
    {
        void WebViewLoadingFrameFailed();

    }
}
