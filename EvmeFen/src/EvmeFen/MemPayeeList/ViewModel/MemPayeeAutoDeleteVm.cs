/*
 * View model for the auto-delete settings dialog. Each property setter that sees a new value
 * forwards it to the app manager through PerformMemPayeeAction and logs a tracking event. The
 * RunAutoDelete command closes the parent window first, then asks the app manager to perform the
 * auto-delete using the current frequency.
 */
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.MemPayeeList.Views;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.MemPayeeList.ViewModel
{
    public class MemPayeeAutoDeleteVm : ViewModelBase
    {
        private int autoDeleteFrequency;
        private bool autoDelete;
        private readonly IBehaviorTracker tracking;

        public MemPayeeAutoDeleteVm(MemPayeeAutoDelete parentWindow, bool autoDelete, int autoDeleteFrequency, int fontSize, int fontSizeMedium)
        {
            // The tracker must be resolved before AutoDelete and AutoDeleteFrequency are assigned,
            // because both setters call it.
            tracking = IoC.Resolve<IBehaviorTracker>("Quicken.Interface.App.IBehaviorTracker");
            ParentWindow = parentWindow;
            // The backing fields start at false and 0. Passing true or a nonzero frequency
            // therefore runs the setters' side effects during construction: an app manager call
            // and a tracking event for each.
            AutoDelete = autoDelete;
            AutoDeleteFrequency = autoDeleteFrequency;
            FontSize = fontSize;
            FontSizeMedium = fontSizeMedium;
            RunAutoDelete = new DelegateCommand(OnRunAutoDelete);
        }

        public int FontSize { get; set; }

        public int FontSizeMedium { get; set; }

        public int AutoDeleteFrequency
        {
            get
            {
                return autoDeleteFrequency;
            }

            set
            {
                if (autoDeleteFrequency == value)
                {
                    return;
                }

                autoDeleteFrequency = value;
                // The frequency is passed as the action's uint argument. This setter raises no
                // property change, unlike AutoDelete.
                IoC.Resolve<IQWAppManager>("Quicken.Interface.App.ICQWAppManager").PerformMemPayeeAction(MemPayeeAction.MEM_PAYEE_SET_UNUSED_FREQUENCY, (uint)autoDeleteFrequency);
                tracking.TrackFeatureEvent($"memPayeeDelete;action:SetUnusedFrequency;value:{autoDeleteFrequency}");
            }
        }

        public bool AutoDelete
        {
            get
            {
                return autoDelete;
            }

            set
            {
                if (autoDelete == value)
                {
                    return;
                }

                autoDelete = value;
                // The flag is encoded as 1 or 0 for the action argument.
                IoC.Resolve<IQWAppManager>("Quicken.Interface.App.ICQWAppManager").PerformMemPayeeAction(MemPayeeAction.MEM_PAYEE_SET_AUTO_DELETE, autoDelete ? 1u : 0u);
                RaisePropertyChanged(() => AutoDelete);
                tracking.TrackFeatureEvent($"memPayeeDelete;action:AutoDelete;value:{autoDelete}");
            }
        }

        public MemPayeeAutoDelete ParentWindow { get; set; }

        public DelegateCommand RunAutoDelete { get; set; }

        public void OnRunAutoDelete()
        {
            tracking.TrackFeatureEvent($"memPayeeDelete;action:ReviewUnused;Value:{autoDeleteFrequency}");
            // The dialog is closed before the auto-delete request, so it is gone by the time that
            // action runs.
            ParentWindow.CanClose = false;
            ParentWindow.Close();
            IoC.Resolve<IQWAppManager>("Quicken.Interface.App.ICQWAppManager").PerformMemPayeeAction(MemPayeeAction.MEM_PAYEE_PERFORM_AUTO_DELETE, (uint)autoDeleteFrequency);
        }
    }
}
