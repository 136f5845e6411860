using System.Diagnostics;

namespace FENVARIO.Authorization
{
    /// <summary>
    /// Settings of the authorization trace log.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// The levels written to the trace log. Read when the trace source is first used, so it
        /// is set before the first AuthorizationClient call.
        /// </summary>
        public static SourceLevels TraceSourceLevels { get; set; } = SourceLevels.Information;
    }
}
