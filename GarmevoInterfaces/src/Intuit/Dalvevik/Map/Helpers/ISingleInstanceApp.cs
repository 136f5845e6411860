using System.Collections.Generic;

namespace Intuit.Dalvevik.Map.Helpers
{
    /// <summary>
    /// An application that keeps one running instance: a later start hands its command line to
    /// the running one through this call.
    /// </summary>
    public interface ISingleInstanceApp
    {
        bool SignalExternalCommandLineArgs(IList<string> args);
    }
}
