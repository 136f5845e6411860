/*
 * Shows a modal reminder window whose code-behind only closes itself. The static helper records a
 * behavior-tracking event first and then opens the window through the shared dialog utility.
 */
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.Common.Utility;
using Garmevo.Interface;
using System.Windows;
using System.Windows.Controls;

namespace EvmeFen.RemindMemorizeNewPayee
{
    public partial class RemindMemorizeNewPayeeMsg : Window
    {
        public RemindMemorizeNewPayeeMsg()
        {
            InitializeComponent();
        }

        private void OnClose(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }

    public class RemindMemorizeNewPayeeMsgHelper
    {
        public static void ShowRemindMemorizeNewPayeeMsg()
        {
            IBehaviorTracker behaviors = IoC.Resolve<IBehaviorTracker>(IBehaviorTracker_Field.name);
            // The event is recorded before the dialog opens, so it counts even if the user
            // dismisses the window at once.
            behaviors.TrackUserEvent("categorizationPrefMessage");
            
            var dialog = new RemindMemorizeNewPayeeMsg();
            UtilityClass.ShowDialog(dialog);
        }
    }
}
