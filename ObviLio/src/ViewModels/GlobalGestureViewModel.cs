using System;

namespace ObviLio.ViewModels
{
    /// <summary>
    /// A keyboard gesture of the main window: without delegates it hands its Uid to the host.
    /// </summary>
    public class GlobalGestureViewModel : InputGestureViewModel<GlobalGestureViewModel>
    {
        public GlobalGestureViewModel()
        {
            InitializeViewModel();
        }

        public GlobalGestureViewModel(Action<GlobalGestureViewModel> executeCommandDelegate,
                                      Func<GlobalGestureViewModel, bool> canExecuteCommandDelegate)
            : this()
        {
            ExecuteCommandDelegate = executeCommandDelegate;
            CanExecuteCommandDelegate = canExecuteCommandDelegate;
            CommandParameter = this;
        }
    }
}
