using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.Common.Utility;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.FileOperations
{
    /// <summary>
    /// View model for fileoptions xaml
    /// </summary>
    public class FileOptionsViewModel : ViewModelBase
    {
        /// <summary>
        /// HelpCommand and the window's Help click handler both lead to OnHelp.
        /// </summary>
        public FileOptionsViewModel()
        {
            HelpCommand = new DelegateCommand(OnHelp);
        }
        /// <summary>
        /// Command to call help
        /// </summary>
        public DelegateCommand HelpCommand { get; set; }

        #region Event Handlers
        /// <summary>
        /// Opens the help document
        /// </summary>
        public void OnHelp()
        {
            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            // The null-conditional skips help when no app manager is registered. The number is the
            // help topic ID passed through unchanged.
            appManager?.DoGarmevoHelp(System.IntPtr.Zero, 60423);
        }
        #endregion
    }
}
