using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;

namespace Garmevo.Interface
{
    /// <summary>
    /// IoC key names of the shared services, the same strings the services are registered under.
    /// </summary>
    public static class ServiceNames
    {
        /// <summary>
        /// Key of the native host's app manager (IQWAppManager).
        /// </summary>
        public const string CQWAppManager = IQWAppManager_Field.name;

        /// <summary>
        /// Key of the error report service (IErrorReport).
        /// </summary>
        public const string IErrorReport = IErrorReport_Field.name;
    }
}
