using RestSharp;
using Garmevo.Interface.Commanding;

namespace EvmeFen.Feedback
{
    /// <summary>
    /// Internal to Feedback; kept separate from the other HttpsMethod types.
    /// </summary>
    enum HttpsMethod
    {
        Get,
        Post,
        Put,
        Delete
    }
}
