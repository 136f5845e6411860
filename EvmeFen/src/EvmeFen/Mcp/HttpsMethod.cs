/*
 * Names the four HTTP verbs, Get through Delete, for this namespace, numbered zero to three.
 */
using RestSharp;

namespace EvmeFen.Mcp
{
    enum HttpsMethod
    {
        Get,
        Post,
        Put,
        Delete
    }
}
