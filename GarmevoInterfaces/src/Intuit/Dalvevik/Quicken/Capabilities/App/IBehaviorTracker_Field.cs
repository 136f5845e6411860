using Intuit.Dalvevik.Quicken.Interface;

namespace Intuit.Dalvevik.Quicken.Capabilities.App
{
    /// <summary>
    /// Gobal Field Imports for Interface IBehaviorTracker.
    /// </summary>
    public class IBehaviorTracker_Field
    {
        /// <summary>
        /// The import name for Interface IBehaviorTracker.
        /// </summary>
        public const string name = "Intuit.Dalvevik.Quicken.Interface.App.IBehaviorTracker";
    }
}
