using System;
using System.Windows.Input;

namespace Intuit.Dalvevik.Quicken.Interface.Commanding
{
    /// <summary>
    /// A DelegateCommand for UI elements (menu items, gestures): besides RaiseCanExecuteChanged it
    /// raises CanExecuteChanged whenever WPF asks commands to be queried again.
    /// </summary>
    public class DelegateUICommand : DelegateCommand
    {
        // CommandManager holds its handlers weakly, so the command keeps its own.
        private readonly EventHandler requerySuggested;

        public DelegateUICommand(Action executeMethod)
            : this(executeMethod, null)
        {
        }

        public DelegateUICommand(Action executeMethod, Func<bool> canExecuteMethod)
            : base(executeMethod, canExecuteMethod)
        {
            requerySuggested = (sender, e) => RaiseCanExecuteChanged();
            CommandManager.RequerySuggested += requerySuggested;
        }
    }
}
