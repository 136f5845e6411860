/*
 * Backs the LaunchPad settings dialog, and both commands receive the dialog window as their
 * parameter. Cancel just closes it. Continue hides the LaunchPad through the app manager, records
 * a launchPad;settings:hide event, then closes the window.
 */
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using System.Windows;

namespace Intuit.VALRENO.Features.LaunchPad.ViewModel
{
    public class LaunchPadSettingsVm : ViewModelBase
    {
        public LaunchPadSettingsVm()
        {
            CancelCommand = new DelegateCommand<Window>(OnCancelCommand);
            ContinueCommand = new DelegateCommand<Window>(OnContinueCommand);
            
        }

        /// <summary>
        /// A null parentWindow would throw a NullReferenceException at Close.
        /// </summary>
        private void OnCancelCommand(Window parentWindow)
        {
            parentWindow.Close();
        }

        /// <summary>
        /// Hiding and tracking happen before Close, so the window stays open until both calls
        /// return.
        /// </summary>
        private void OnContinueCommand(Window parentWindow)
        {
            var iAppManager = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");

            iAppManager.HideLaunchPad(true);
            var settingsEvent = "launchPad;settings:hide";
            var behaviourTracker = IoC.Resolve<IBehaviorTracker>("Intuit.Dalvevik.Quicken.Interface.App.IBehaviorTracker");
            behaviourTracker.TrackFeatureEvent(settingsEvent);
            parentWindow.Close();
        }

        public DelegateCommand<Window> CancelCommand { get; set; }

        public DelegateCommand<Window> ContinueCommand { get; set; }
    }
}
