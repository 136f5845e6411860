using System;
using System.Windows.Input;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using QuickenInteropNS;

namespace ObviLio.ViewModels
{
    /// <summary>
    /// State every menu item and keyboard gesture shares: the handles of the main window and of
    /// the hosted frame, and whether the full-screen IAM content is in front (which silences every
    /// item that does not fire always).
    /// </summary>
    public abstract class InputGestureViewModelBase : ViewModelBase
    {
        public static bool FullScreenIAMInDisplay { get; set; }

        public static IntPtr UnmanagedFrameHandle { get; set; }

        public static IntPtr ManagedWindowHandle { get; set; }
    }

    /// <summary>
    /// A menu item or gesture that runs one host command (Uid) or, when given, its own execute
    /// delegate. Derived classes call InitializeViewModel from their constructors once their own
    /// state is set.
    /// </summary>
    public abstract class InputGestureViewModel<T> : InputGestureViewModelBase, IInputGestureViewModel
        where T : InputGestureViewModel<T>
    {
        private bool isExecuting;

        public ModifierKeys? InputGestureModifier { get; set; }

        public Key? InputGestureKey { get; set; }

        /// <summary>
        /// The host's command id; 0 when the item has none.
        /// </summary>
        public int Uid { get; set; }

        /// <summary>
        /// Marks a gesture that is bound for the whole main window.
        /// </summary>
        public bool FireGlobal { get; set; }

        /// <summary>
        /// The item runs even while the full-screen IAM content is in front.
        /// </summary>
        public bool FireAlways { get; set; }

        /// <summary>
        /// A command that opens host UI: while one run of it is still going (the host's modal loop
        /// can deliver the same key or click again), a second run is ignored.
        /// </summary>
        public bool ShouldExecuteOnce { get; set; }

        public Action<T> ExecuteCommandDelegate { get; set; }

        public Func<T, bool> CanExecuteCommandDelegate { get; set; }

        /// <summary>
        /// What the delegates receive; the item itself unless set otherwise.
        /// </summary>
        public object CommandParameter { get; set; }

        public DelegateUICommand RunItemCommand { get; private set; }

        protected virtual void InitializeViewModel()
        {
            RunItemCommand = new DelegateUICommand(OnRunItemCommandExecuted, CanExecuteRunItemCommand);
        }

        protected virtual bool CanExecuteRunItemCommand()
        {
            if (FullScreenIAMInDisplay && !FireAlways)
            {
                return false;
            }

            return CanExecuteCommandDelegate == null || CanExecuteCommandDelegate(Parameter);
        }

        /// <summary>
        /// Hands the item's command id to the host, which runs it in its frame.
        /// </summary>
        public void HandleMenuUid()
        {
            if (ShouldExecuteOnce && isExecuting)
            {
                return;
            }

            isExecuting = true;
            try
            {
                CQWAppManager.Instance().HandleMenuEvent(Uid);
            }
            finally
            {
                isExecuting = false;
            }
        }

        private T Parameter
        {
            get { return CommandParameter as T ?? (T)this; }
        }

        private void OnRunItemCommandExecuted()
        {
            if (ExecuteCommandDelegate != null)
            {
                ExecuteCommandDelegate(Parameter);
            }
            else
            {
                HandleMenuUid();
            }
        }
    }
}
