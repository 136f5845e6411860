namespace EvmeFen.Common.RestClient
{
    /// <summary>
    /// Accept header values for service requests.
    /// </summary>
    public static class MediaTypes
    {
        public const string AnyMediaType = "*/*";
    }
}
