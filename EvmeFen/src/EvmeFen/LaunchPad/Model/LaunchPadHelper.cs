/*
 * Static entry points that create the launchpad dashboard view model, push fresh data into it and
 * open the settings dialog. ShowLaunchPad stores the view model it creates in a static field that
 * SetLaunchPadData later updates, so ShowLaunchPad has to run first, and each call replaces the
 * stored instance.
 */
using Garmevo.Capabilities.App;
using EvmeFen.Common;
using EvmeFen.Common.Utility;
using EvmeFen.LaunchPad.Model;
using EvmeFen.LaunchPad.ServiceAdapter;
using EvmeFen.LaunchPad.ViewModel;
using EvmeFen.LaunchPad.Views;
using Garmevo.Interface;
using Garmevo.Interface.AssemblyNames;
using CyroLix.Authentication;
using CyroLix.BusinessLogic.GarmevoRESTApis;

namespace EvmeFen.LaunchPad.Model
{
    public class LaunchPadHelper
    {
        #region Private Data

        private static LaunchPadDashboardVm launchPadViewModel;

        #endregion

        #region Public Static APIs

        public static LaunchPadDashboardVm ShowLaunchPad(string launchPadDataJson, bool isCollapsed)
        {
            // Create view model to be used by our View
            launchPadViewModel = new LaunchPadDashboardVm(launchPadDataJson, isCollapsed);

            return launchPadViewModel;
        }

        public static void SetLaunchPadData(string launchPadDataJson, bool isLaunchPadOnLeft)
        {
            launchPadViewModel.UpdateLaunchPadData(launchPadDataJson, isLaunchPadOnLeft);
        }

        public static void ShowLaunchPadSettings()
        {
            LaunchPadSettings settingWindow = new LaunchPadSettings();
            // Opens the same settings dialog as the dashboard's settings command, but without
            // recording a behavior-tracking event.
            UtilityClass.ShowDialog(settingWindow);
        }

        #endregion Public Static APIs
    }
}
