/*
 * Both handlers take the Popup as the command parameter and close it by setting IsOpen, so the
 * view has to pass the popup itself; a null parameter would throw.
 */
using System.Windows.Controls.Primitives;
using EvmeFen.Dashboard.Helper;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.Dashboard.ViewModel.Popups
{
   /// <summary>
   /// View model for the dashboard intro popup; both buttons record their own event and then close
   /// the popup.
   /// </summary>
   public class DashboardIntroVm : ViewModelBase
   {
      public DashboardIntroVm()
      {
         CancelCommand = new DelegateCommand<Popup>(OnCancelCommand);
         LearnMoreCommand = new DelegateCommand<Popup>(OnLearnMoreCommand);
      }

      private void OnLearnMoreCommand(Popup popupWindow)
      {
         // Learn more only records its event and closes the popup; nothing else is opened from
         // this method.
         DashboardHelper.Tracker.TrackFeatureEvent("dashboard:IntroLearnMore");
         popupWindow.IsOpen = false;
      }

      private void OnCancelCommand(Popup popupWindow)
      {
         DashboardHelper.Tracker.TrackFeatureEvent("dashboard:IntroClosed");
         popupWindow.IsOpen = false;
      }

      public DelegateCommand<Popup> CancelCommand { get; set; }
      public DelegateCommand<Popup> LearnMoreCommand { get; set; }
   }
}
