using Intuit.Dalvevik.Quicken.Interface;

namespace Intuit.Dalvevik.Quicken.Capabilities.App
{
    /// <summary>
    /// Gobal Field Imports for Interface IQWAppManager.
    /// </summary>
    public class IQWAppManager_Field
    {
        /// <summary>
        /// The import name for Interface IQWAppManager.
        /// </summary>
        public const string name = "Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager";
    }
}
