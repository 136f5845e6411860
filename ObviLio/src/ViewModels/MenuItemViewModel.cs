using Intuit.Dalvevik.Quicken.Interface.Commanding;
using ObviLio.Extensions;
using System;
using System.Windows.Input;

namespace ObviLio.ViewModels
{
    /// <summary>
    /// An MVVM aware version of MenuItem, used for populating main menu
    /// </summary>
    public class MenuItemViewModel : InputGestureViewModel<MenuItemViewModel>
    {
        /// <summary>
        /// One converter is shared by all items because it keeps no per-item state.
        /// </summary>
        static private readonly KeyGestureConverter KeyGestureConverter = new KeyGestureConverter();
        private ObservableCollectionExt<MenuItemViewModel> _children;
        private bool _isChecked;
        private bool _isVisible;
        private bool _useGestureKeys;


        /// <summary>
        /// Initializes a new instance of the <see cref="MenuItemViewModel"/> class.
        /// </summary>
        public MenuItemViewModel(bool isSeparator = false, bool isVisible = true)
        {       
            // These are set before InitializeViewModel runs, so the base setup already sees the
            // final separator and visibility values.
            IsSeparator = isSeparator;
            IsVisible = isVisible;
            InitializeViewModel();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MenuItemViewModel"/> class.
        /// </summary>
        /// <param name="executeCommandDelegate">The execute command action.</param>
        /// <param name="canExecuteCommandDelegate">The can execute command action.</param>
        /// <param name="isSeparator">if set to <c>true</c> [is separator].</param>
        public MenuItemViewModel(Action<MenuItemViewModel> executeCommandDelegate,
                                 Func<MenuItemViewModel, bool> canExecuteCommandDelegate,
                                 bool isSeparator = false,
                                 bool isVisible = true)
            : this(isSeparator, isVisible)
        {
            ExecuteCommandDelegate = executeCommandDelegate;
            CanExecuteCommandDelegate = canExecuteCommandDelegate;
            // The item passes itself as the command parameter, so the execute and can-execute
            // delegates receive this same instance.
            CommandParameter = this;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is separator.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is separator; otherwise, <c>false</c>.
        /// </value>
        public bool IsSeparator { get; private set; }

        public Action<MenuItemViewModel> MenuLoadedDelegate { get; set; }

        public Action<MenuItemViewModel> SubmenuClosedDelegate { get; set; }

        /// <summary>
        /// Gets or sets the text of the menu item.
        /// </summary>
        public string MenuItemText { get; set; }

        public string AutomationId
        {
            get
            {
                string automationIdText = MenuItemText;

                // A Uid of zero is treated as unset; otherwise it is appended so items with the
                // same text get distinct ids, e.g. "Open" with Uid 12 gives "Open12".
                if (0 != Uid)
                {
                    automationIdText += Uid.ToString();
                }
                return automationIdText;
            }
        }
        /// <summary>
        /// Gets or sets key gesture text.</summary>
        public string InputGestureText
        {
            get
            {
                // Both the modifier and the key must be set before any text is produced; if either
                // is null the item shows no shortcut.
                if ((null != InputGestureModifier)
                    && (null != InputGestureKey))
                {
                    // Use KeyGestureConverter for display
                    // By giving it the modifier before the key, 
                    // we get it as Ctrl+R
                    if (InputGestureModifier != ModifierKeys.None)
                    {
                        // With a modifier present, the converter formats the gesture with the
                        // modifier first, so Ctrl plus R shows as "Ctrl+R".
                        return KeyGestureConverter.ConvertToString(new KeyGesture((Key)InputGestureKey, (ModifierKeys)InputGestureModifier));
                    }
                    // Give the key is none, this will cause a crash, we'll just show the
                    // text as none.
                    else if (Key.None == ((Key)InputGestureKey))
                    {
                        return string.Empty;
                    }                    
                    // With no modifier the bare key name is shown, which also covers keys that
                    // KeyGesture would refuse without a modifier.
                    return InputGestureKey.ToString(); // Since modifier is None, just use the key here.
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the menu delegate command.
        /// </summary>
        public DelegateCommand MenuDelegateCommand { get; private set; }

        /// <summary>
        /// Gets the submenu delegate command.
        /// </summary>
        public DelegateCommand SubmenuDelegateCommand { get; private set; }

        /// <summary>
        /// Gets or sets the children.
        /// </summary>
        /// <value>
        /// The children.
        /// </value>
        public ObservableCollectionExt<MenuItemViewModel> Children
        {
            get
            {
                return _children;
            }
            set
            {
                _children = value;
                RaisePropertyChanged(() => Children);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                RaisePropertyChanged(() => IsVisible);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show gesture text].
        /// </summary>
        /// <value>
        /// <c>true</c> if [show gesture text]; otherwise, <c>false</c>.
        /// </value>
        public bool UseGestureKeys
        {
            get { return _useGestureKeys; }
            set
            {
                _useGestureKeys = value;
                RaisePropertyChanged(() => UseGestureKeys);
            }
        }

        /// <summary>
        /// Gets or sets the is checked.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is checked; otherwise, <c>false</c>.
        /// </value>
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                _isChecked = value;
                RaisePropertyChanged(() => IsChecked);
            }
        }

        /// <summary>
        /// Initializes the view model properties.
        /// </summary>
        sealed protected override void InitializeViewModel()
        {
            // The base setup runs first, then the children list and both commands are created, so
            // every constructor leaves them non-null.
            base.InitializeViewModel();
            UseGestureKeys = false;
            Children = new ObservableCollectionExt<MenuItemViewModel>();
            MenuDelegateCommand = new DelegateCommand(OnMenuDelegateCommandExecuted);
            SubmenuDelegateCommand = new DelegateCommand(OnSubmenuClosedCommandExecuted);
        }

        protected override bool CanExecuteRunItemCommand()
        {
            bool result = base.CanExecuteRunItemCommand();
            // In the full screen display, a visible, non-separator item is hidden whenever its
            // command cannot run. Once hidden, this check never shows it again, because it only
            // runs while IsVisible is true.
            if (InputGestureViewModelBase.FullScreenIAMInDisplay &&
                !IsSeparator &&
                IsVisible)
                IsVisible = result;
            return result;
        }

        /// <summary>
        /// Called when [menu opened delegate command executed].
        /// </summary>
        private void OnMenuDelegateCommandExecuted()
        {
            // Nothing happens when no handler is attached.
            if (MenuLoadedDelegate != null)
                MenuLoadedDelegate(this);
        }

        /// <summary>
        /// Called when [submenu close delegate command executed].
        /// </summary>
        private void OnSubmenuClosedCommandExecuted()
        {
            // Nothing happens when no handler is attached.
            if (SubmenuClosedDelegate != null)
                SubmenuClosedDelegate(this);
        }
    }
}
