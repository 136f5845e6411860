using System;
using System.Windows.Input;

namespace Garmevo.nUnit
{
    /// <summary>
    /// Command that runs the given action; the runner window's buttons are always enabled.
    /// </summary>
    internal class RelayCommand : ICommand
    {
        private readonly Action _execute;

        public RelayCommand(Action execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute();
        }
    }
}
