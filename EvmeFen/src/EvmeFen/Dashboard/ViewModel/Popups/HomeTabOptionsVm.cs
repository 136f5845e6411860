/*
 * Turns the home tab options popup into calls on the app manager. Each menu command or switch
 * change records a feature event, closes the popup and passes a numeric action code to
 * ExecuteHomeTabOptions. The restore and customize commands instead open their own dialogs without
 * closing the popup. The constructor resolves the app manager once and keeps the popup it was
 * given, and every later action that closes the popup uses both.
 */
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.Common.Utility;
using EvmeFen.Dashboard.Helper;
using EvmeFen.Dashboard.View.Popups;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.Dashboard.ViewModel.Popups
{
   /// <summary>
   /// View model for the home tab options popup. The optionsMode value picks which of the classic
   /// or modern show/hide switches appear and their starting state.
   /// </summary>
   public class HomeTabOptionsVm : ViewModelBase
   {
      /// <summary>
      /// Closed by every action that goes through the app manager; the two dialog commands leave it
      /// alone.
      /// </summary>
      private readonly HomeTabOptions optionsPopup;
      private bool showOrHideClassicDashboard;
      private bool showOrHideModernDashboard;
      /// <summary>
      /// Resolved once in the constructor by its registered name and reused by every action call.
      /// </summary>
      private readonly IQWAppManager qwAppManager;
      /// <summary>
      /// Action codes passed to ExecuteHomeTabOptions.
      /// </summary>
      private const int AddView = 1;
      private const int CustomizeView = 2;
      private const int HideClassicDashboard = 3;
      private const int ShowClassicDashboard = 4;
      private const int HideModernDashboard = 5;
      private const int ShowModernDashboard = 6;

      /// <summary>
      /// Values accepted for optionsMode.
      /// </summary>
      private const int StandardWithDashboard = 0;
      private const int StandardWithoutDashboard = 1;
      private const int ClassicOnlyNowOn = 2;
      private const int ClassicOnlyNowOff = 3;

      public HomeTabOptionsVm(int optionsMode, bool zeroDataState, HomeTabOptions optionsPopup)
      {
         this.optionsPopup = optionsPopup;

         qwAppManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");

         AddViewCommand = new DelegateCommand(OnAddViewCommand);
         CustomizeViewCommand = new DelegateCommand(OnCustomizeViewCommand);
         RestoreTilesCommand = new DelegateCommand(OnRestoreTilesCommand);
         CustomizeShowOrHideCommand = new DelegateCommand(OnCustomizeShowOrHideCommand);

         // Add view is not offered on the starter SKU.
         ShowAddView = !DashboardHelper.Instance.IsStarterSku;
         // In the zero data state the customize menu flag is false.
         CustomizeMenuVisibility = !zeroDataState;

         string trackingMode = string.Empty;
         // Any other mode leaves all flags false and sends an empty mode in the tracking event.
         switch (optionsMode)
         {
         // Classic-only modes turn ClassicDashboard on and the other two flags off, and start the
         // classic switch on for NowOn and off for NowOff.
         case ClassicOnlyNowOn:
            ClassicDashboard = true;
            ClassicDashboardOptions = false;
            ModernDashboard = false;
            showOrHideClassicDashboard = true;
            trackingMode = "ClassicOnlyNowOn";
            break;

         case ClassicOnlyNowOff:
            ClassicDashboard = true;
            ClassicDashboardOptions = false;
            ModernDashboard = false;
            showOrHideClassicDashboard = false;
            trackingMode = "ClassicOnlyNowOff";
            break;

         // Standard modes do the reverse: ClassicDashboardOptions and ModernDashboard on,
         // ClassicDashboard off, with the modern switch on for WithDashboard and off for
         // WithoutDashboard.
         case StandardWithDashboard:
            ClassicDashboard = false;
            ClassicDashboardOptions = true;
            ModernDashboard = true;
            // The backing field is set rather than the property, so the setter's event, popup
            // close and action call do not run during construction.
            showOrHideModernDashboard = true;
            trackingMode = "StandardWithDashboard";
            break;

         case StandardWithoutDashboard:
            ClassicDashboard = false;
            ClassicDashboardOptions = true;
            ModernDashboard = true;
            showOrHideModernDashboard = false;
            trackingMode = "StandardWithoutDashboard";
            break;
         }
         // Sent once per construction; for example optionsMode 2 sends
         // "dashboard:Settings;mode:ClassicOnlyNowOn".
         DashboardHelper.Tracker.TrackFeatureEvent("dashboard:Settings;mode:" + trackingMode);
      }

      public bool ShowOrHideClassicDashboard
      {
         get { return showOrHideClassicDashboard; }
         // The setter does more than store the value: each set records an event, closes the popup
         // and runs the show or hide action, even when the value has not changed.
         set
         {
            showOrHideClassicDashboard = value;
            DashboardHelper.Tracker.TrackFeatureEvent("dashboard:Settings;classicDashboard:" + (showOrHideClassicDashboard ? "show" : "hide"));
            optionsPopup.IsOpen = false;
            // True sends code 4 (ShowClassicDashboard) and false sends code 3.
            qwAppManager.ExecuteHomeTabOptions(showOrHideClassicDashboard ? ShowClassicDashboard : HideClassicDashboard);
         }
      }

      public bool ShowOrHideModernDashboard
      {
         get { return showOrHideModernDashboard; }
         // Same pattern as the classic setter: true sends code 6 (ShowModernDashboard) and false
         // sends code 5, each time the value is set.
         set
         {
            showOrHideModernDashboard = value;
            DashboardHelper.Tracker.TrackFeatureEvent("dashboard:Settings;modernDashboard:" + (showOrHideModernDashboard ? "show" : "hide"));
            optionsPopup.IsOpen = false;
            qwAppManager.ExecuteHomeTabOptions(showOrHideModernDashboard ? ShowModernDashboard : HideModernDashboard);
         }
      }

      public DelegateCommand AddViewCommand { get; set; }
      public DelegateCommand CustomizeViewCommand { get; set; }
      public DelegateCommand RestoreTilesCommand { get; set; }
      public DelegateCommand CustomizeShowOrHideCommand { get; set; }

      /// <summary>
      /// These flags are plain auto-properties with no change notification, and in this class they
      /// are assigned only in the constructor.
      /// </summary>
      public bool ClassicDashboard { get; set; }

      public bool ClassicDashboardOptions { get; set; }

      public bool ModernDashboard { get; set; }

      public bool ShowAddView { get; set; }

      public bool CustomizeMenuVisibility { get; set; }

      private void OnCustomizeViewCommand()
      {
         DashboardHelper.Tracker.TrackFeatureEvent("dashboard:Settings:customizeView");
         optionsPopup.IsOpen = false;
         // Sends action code 2.
         qwAppManager.ExecuteHomeTabOptions(CustomizeView);
      }

      private void OnAddViewCommand()
      {
         DashboardHelper.Tracker.TrackFeatureEvent("dashboard:Settings:addView");
         optionsPopup.IsOpen = false;
         // Sends action code 1; the command is still created on the starter SKU, where ShowAddView
         // is false.
         qwAppManager.ExecuteHomeTabOptions(AddView);
      }

      private void OnRestoreTilesCommand()
      {
         DashboardHelper.Tracker.TrackFeatureEvent("dashboard:Settings:restoreToDefault");
         // Opens the restore dialog without calling the app manager.
         UtilityClass.ShowDialog(new RestoreTilesSettings());
      }

      private void OnCustomizeShowOrHideCommand()
      {
         DashboardHelper.Tracker.TrackFeatureEvent("dashboard:settings:customize");
         UtilityClass.ShowDialog(new CustomizeTiles());
      }
   }
}
