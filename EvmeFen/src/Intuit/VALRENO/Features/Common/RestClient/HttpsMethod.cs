/*
 * Internal set of four HTTP verbs, with Get as 0 and the default.
 */
namespace Intuit.VALRENO.Features.Common.RestClient
{
    internal enum HttpsMethod
    {
        Get,
        Post,
        Put,
        Delete
    }
}
