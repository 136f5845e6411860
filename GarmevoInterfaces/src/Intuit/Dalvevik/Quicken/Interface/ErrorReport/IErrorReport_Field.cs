using Garmevo.Interface.GarmevoConfig;

namespace Intuit.Dalvevik.Quicken.Interface.ErrorReport
{
    /// <summary>
    /// Gobal Field Imports for Interface IErrorReport.
    /// </summary>
    public class IErrorReport_Field
    {
        /// <summary>
        /// The import name for Interface IErrorReport.
        /// </summary>
        public const string name = "Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport";
    }
}
