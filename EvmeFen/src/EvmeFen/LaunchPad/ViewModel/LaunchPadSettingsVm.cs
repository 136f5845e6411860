using System.Windows;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.LaunchPad.Model;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.LaunchPad.ViewModel
{
    /// <summary>
    /// Represents launch pad settings view model class
    /// </summary>
    public class LaunchPadSettingsVm : ViewModelBase
    {
        #region Construction/Destruction
        public LaunchPadSettingsVm()
        {
            // Both commands receive the dialog window as their parameter, so the view must bind
            // CommandParameter to the window.
            CancelCommand = new DelegateCommand<Window>(OnCancelCommand);
            ContinueCommand = new DelegateCommand<Window>(OnContinueCommand);
        }
        #endregion Construction/Destruction

        #region Properties
        /// <summary>
        /// Property to signal command for cancel button
        /// </summary>
        public DelegateCommand<Window> CancelCommand { get; set; }

        /// <summary>
        /// Property to signal command for continue button
        /// </summary>
        public DelegateCommand<Window> ContinueCommand { get; set; }
        #endregion Properties

        #region Command Handlers
        /// <summary>
        /// Command handler for cancel command
        /// </summary>
        /// <param name="parentWindow"></param>
        private void OnCancelCommand(Window parentWindow)
        {
            parentWindow.Close();
        }

        /// <summary>
        /// Command handler for continue button
        /// </summary>
        /// <param name="parentWindow"></param>
        private void OnContinueCommand(Window parentWindow)
        {
            IQWAppManager appInstance = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            // Hiding is handed to the app manager before the event is tracked and the dialog is
            // closed; Cancel just closes without hiding anything.
            appInstance.HideLaunchPad(true);

            // Track user behavior
            string trackString = "launchPad;settings:hide";

            IBehaviorTracker m_QWBehaviorTracker = IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
            m_QWBehaviorTracker.TrackFeatureEvent(trackString);

            parentWindow.Close();
        }
        #endregion Command Handlers
    }
}
