/*
 * Names four HTTP verbs, Get, Post, Put and Delete, numbered zero to three.
 */
using RestSharp;

namespace EvmeFen.Common.RestClient
{
    public enum HttpsMethod
    {
        Get,
        Post,
        Put,
        Delete
    }
}
