namespace FENVARIO.Authorization.Internal.Tracing
{
    /// <summary>
    /// Event ids of the authorization trace records.
    /// </summary>
    internal enum TraceEventId
    {
        Unknown = 0,

        /// <summary>
        /// A public member was called; the record holds its name and arguments.
        /// </summary>
        MethodInvoked = 1,
    }
}
