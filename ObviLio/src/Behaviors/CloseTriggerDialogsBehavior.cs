/*
 * Gives a window a command that closes the dialogs opened by its interaction triggers. On attach,
 * the behavior captures the window's trigger collection and sets CloseDialogsCommand to a
 * DelegateCommand that runs CloseDialogs, so the command can be bound. CloseDialogs walks each
 * trigger, optionally only those whose exact type is TriggerType. For every DialogTrigger action,
 * it asks the action's view model to close its dialog unless a feature is still in progress.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using TriggerCollection = System.Windows.Interactivity.TriggerCollection;
using Intuit.Dalvevik.Map.Triggers;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace ObviLio.Behaviors
{
    public class CloseTriggerDialogsBehavior : Behavior<Window>
    {
        public static readonly DependencyProperty CloseDialogsCommandProperty = DependencyProperty.Register(
            "CloseDialogsCommand",
            typeof(ICommand),
            typeof(CloseTriggerDialogsBehavior),
            new UIPropertyMetadata());

        public static readonly DependencyProperty TriggerTypeProperty = DependencyProperty.Register(
            "TriggerType",
            typeof(Type),
            typeof(CloseTriggerDialogsBehavior),
            new UIPropertyMetadata());

        public ICommand CloseDialogsCommand
        {
            get { return (ICommand)GetValue(CloseDialogsCommandProperty); }
            set { SetValue(CloseDialogsCommandProperty, value); }
        }

        public Type TriggerType
        {
            get { return (Type)GetValue(TriggerTypeProperty); }
            set { SetValue(TriggerTypeProperty, value); }
        }

        /// <summary>
        /// Set in OnAttached and null before that, so CloseDialogs cannot run until the behavior is
        /// attached.
        /// </summary>
        public TriggerCollection Triggers { get; private set; }

        protected override void OnAttached()
        {
            base.OnAttached();
            Triggers = Interaction.GetTriggers(this.AssociatedObject);
            // Overwrites any value set in markup, so the command exists only once the behavior is
            // attached.
            CloseDialogsCommand = new DelegateCommand(this.OnCloseDialogsCommandExecuted);
        }

        private void OnCloseDialogsCommandExecuted()
        {
            CloseDialogs();
        }

        public void CloseDialogs()
        {
            // Dialog triggers - close existing dialogs first
            foreach (var trigger in this.Triggers)
            {if (TriggerType != null && trigger.GetType() != TriggerType)
                {
                    continue;
                }
                var triggerActions = trigger.Actions.Where(x => x is DialogTrigger);
                foreach (var action in triggerActions)
                {
                    var dialogTrigger = action as DialogTrigger;

                    // A dialog is left open when its view model has FeatureInProgress set, and
                    // actions with no view model are skipped.
                    if (dialogTrigger != null && dialogTrigger.ViewModel != null && !dialogTrigger.ViewModel.FeatureInProgress)
                    {
                        dialogTrigger.ViewModel.CloseDialog(); 
                    }
                    
                }
            }
        }
    }
}
