/*
 * Acts as the WPF view model behind a main window that hosts a native application. It supplies
 * title-bar icons, brushes and layout values for binding, and builds the managed menu and keyboard
 * gestures once the window has loaded. It also answers many requests the native side raises
 * through the CQWAppManager singleton. InitializeViewModel wires those events at construction.
 * Most handlers either fill in the event-args object passed to them, or open a modal managed
 * window while its handle is registered with the native side and the host is dimmed. Shared state
 * includes the menu and gesture managers, the alerts window and its view model, window handles
 * pushed into static fields of other classes, and UserControlContent, whose presence turns the
 * full-screen overlay on and the standard menus off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using InsideQuicken;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Garmevo.Interface.IniReader;
using Garmevo.Service.Authentication;
using Intuit.Dalvevik.Services.Authentication;
using CyroLix.Authentication;
using ObviLio.Extensions;
using ObviLio.Helpers;
using ObviLio.Views;
using QuickenInteropNS;
using UseCases.Registration.Events;

namespace ObviLio.ViewModels
{
    using System.Windows.Controls;

    using EvmeFen.Feedback;
    using EvmeFen.RestHelper;

    using QWClientUploader;

    using UseCases.AutoPatchFileDownloader;
    using UseCases.FISService;
    using UseCases.QuickenAccounts;
    using UseCases.Registration.Events;
    using UseCases.Registration.Helper;
    using UseCases.Registration.ViewModels;
    using UseCases.SignIn.SingInCommon;
    using Intuit.Dalvevik.Services.SubscriptionAlert;
    using CyroLix.SubscriptionInfo;
    using UseCases.SymbolLookup;

    using UserProfileManager.RestClient;
    using UserProfileManager.RestClient.RequestObjects;

    using TT_InitializeEventArgs = Garmevo.Interface.App.TT_InitializeEventArgs;

    /// <summary>
    /// Many getters here compute their value from Active or from the main window's current state
    /// and raise nothing on their own. UpdateTitleBarBrush and RaiseStateChangeEvents re-raise them
    /// so bindings read them again.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        #region Data members

        private string applicationTitle;

        /// <summary>
        /// Holds the last height computed or set for SubStatusHeight. The getter writes "auto" or
        /// "0" here, and the native status handler writes whatever status string it receives.
        /// </summary>
        private string subStatusHeight;

        private bool debugMode;

        private GlobalGestureManager gestureManager;

        private ApplicationMenuManager menuManager;

        /// <summary>
        /// Created in OnWindowLoadedCommandExecuted and null until then, so members that call it
        /// directly (the toggle button, the registration entry points) depend on the window having
        /// loaded.
        /// </summary>
        private QMenu qMenu;

        private bool showUserControl;

        /// <summary>
        /// Raw bell flag; ShowBellControl combines it with ShowUserControl, so the bell stays
        /// hidden while the overlay is up.
        /// </summary>
        private bool showBellControl;

        private object userControlContent;

        private Visibility isMenuVisible;

        private int quickenHostGridRow;

        private int quickenHostGridRowSpan;

        private int fontSize;

        private readonly IAuthenticationServices authenticationService;

        /// <summary>
        /// Assigned by the initialize request and used by the later name and import requests, which
        /// therefore rely on the initialize request having arrived first.
        /// </summary>
        private TurboTaxImport.TurboTaxImportManager turboTaxImportManager = null;

        private string searchText;

        private AlertsWindow m_alertsWindow;

        /// <summary>
        /// Built by OnInitAlertsViewModel; ShowAlertsWindow and UpdateBellCounter read it without a
        /// null check, so one of the init paths must have run before them.
        /// </summary>
        private AlertWindowVm m_alertsViewModel;

        private bool isMenuEnabled;

        private string pendingUpdatesBellCounter;

        /// <summary>
        /// This command and the cleanup command below are supplied from outside through their
        /// public setters; this class only executes them.
        /// </summary>
        private ICommand closeManagedWindowsCommand;

        private ICommand cleanupPreventClosureBehaviorCommand;

        #endregion Data members

        #region Constructor

        /// <summary>
        /// The service has to be stored before InitializeViewModel runs, because that method
        /// subscribes AuthorizationStateCheck to the service's GetAuthStateDone event.
        /// </summary>
        public MainViewModel(IAuthenticationServices authenticationService)
        {
            this.authenticationService = authenticationService;
            // Going through the property also resets the static gesture flag on
            // InputGestureViewModelBase, while the bell flag is written straight to its field.
            ShowUserControl = false;
            this.showBellControl = false;
            this.InitializeViewModel();
            RenewNow = new DelegateCommand<Window>(OnRenewNow);
            Dismiss = new DelegateCommand<Window>(OnDismiss);
        }

        #endregion Constructor

        #region Public Properties

        public bool AlertWindowShown { get; set; }

        public string SearchText
        {
            get
            {
                return this.searchText;
            }

            set
            {
                searchText = value;
                RaisePropertyChanged(() => this.SearchText);
                // The search icon depends on whether the text is empty, so it is re-raised with
                // every edit.
                RaisePropertyChanged(() => this.SearchIcon);
            }
        }

        /// <summary>
        /// Picks one of four icons from two inputs: Active selects the normal set or the "_ia" set,
        /// and non-empty text selects the clear icon over the search icon. For example, an active
        /// window with text "abc" gets Clear.png, and an inactive window with null text gets
        /// Search_ia.png.
        /// </summary>
        public string SearchIcon
        {
            get
            {
                if (Active == false)
                {
                    if ((this.SearchText != null) && (this.SearchText != @""))
                    {
                        return @"../Resources/Icons/Clear_ia.png";
                    }

                    return @"../Resources/Icons/Search_ia.png";
                }
                else
                {
                    if ((this.SearchText != null) && (this.SearchText != @""))
                    {
                        return @"../Resources/Icons/Clear.png";
                    }

                    return @"../Resources/Icons/Search.png";
                }
            }
        }

        /// <summary>
        /// True when either the toolbar or the full tab strip is showing. Before the window has
        /// loaded qMenu is null and this is false.
        /// </summary>
        public bool ShowToolBarAndTabs
        {
            get
            {
                return qMenu != null && (qMenu.IsToolbarShow() || qMenu.IsTabsShowAll());
            }
        }

        public string SubscrMessage { get; set; }

        /// <summary>
        /// The expand image appears when neither the toolbar nor the tabs are visible and the
        /// collapse image otherwise, each with an inactive variant when Active is false.
        /// </summary>
        public string ToggleButtonImage
        {
            get
            {
                if (Active == false)
                {
                    return !ShowToolBarAndTabs ?
                               @"../Resources/Icons/Expand_Header_ia.png" : @"../Resources/Icons/Collapse_Header_ia.png";
                }

                return !ShowToolBarAndTabs
                           ? @"../Resources/Icons/Expand_Header.png"
                           : @"../Resources/Icons/Collapse_Header.png";
            }
        }

        /// <summary>
        /// Reads the main window's WindowState on every get. A state change raises nothing here, so
        /// RaiseStateChangeEvents must be called to refresh this icon, its text and
        /// MainWindowMaximized.
        /// </summary>
        public string MaximizeRestoreIcon
        {
            get
            {
                if (Active == false)
                {
                    return Application.Current.MainWindow.WindowState != WindowState.Maximized
                               ? @"../Resources/Icons/Maximize_ia.png"
                               : @"../Resources/Icons/Restore_ia.png";
                }

                return Application.Current.MainWindow.WindowState != WindowState.Maximized
                           ? @"../Resources/Icons/Maximize.png"
                           : @"../Resources/Icons/Restore.png";
            }
        }

        public string MainWindowCloseIcon
        {
            get
            {
                return !Active ? @"../Resources/Icons/Close_ia.png" : @"../Resources/Icons/Close.png";
            }
        }

        public string MainWindowMinimizeIcon
        {
            get
            {
                return !Active ? @"../Resources/Icons/Minimize_ia.png" : @"../Resources/Icons/Minimize.png";
            }
        }

        public string QuickenHelpIcon
        {
            get
            {
                return !Active ? @"../Resources/Icons/Help_ia.png" : @"../Resources/Icons/Help.png";
            }
        }

        /// <summary>
        /// A new brush is built on every read. The colour depends only on Active, which
        /// UpdateTitleBarBrush re-raises when it changes.
        /// </summary>
        public SolidColorBrush MainWindowTitleBarColor
        {
            get
            {
                return
                    !Active ? new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E6E7E9")) :
                        new SolidColorBrush((Color)ColorConverter.ConvertFromString("#CCD6E0"));
            }
        }

        public SolidColorBrush MainWindowTitleTextColor
        {
            get
            {
                return
                    !Active ? new SolidColorBrush((Color)ColorConverter.ConvertFromString("#868686")) :
                        new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
            }
        }

        public bool MainWindowMaximized
        {
            get
            {
                return Application.Current.MainWindow.WindowState == WindowState.Maximized;
            }
        }

        public string MaximizeRestoreIconText
        {
            get
            {
                return Application.Current.MainWindow.WindowState != WindowState.Maximized ? @"Maximize" : @"Restore";
            }
        }

        /// <summary>
        /// Normally driven by UserControlContent, which sets it from whether overlay content
        /// exists.
        /// </summary>
        public bool ShowUserControl
        {
            get
            {
                return showUserControl;
            }

            set
            {
                showUserControl = value;
                
                // This global static property is used by the gesture manager to ignore the gestures if the
                // user control is shown. Since the gesture manager doesn't know anything about the user controls
                // we'll let it use this static property to know when to ignore the gestures, since gestures are
                // a command pattern of sorts and need to be able to ignore their execute logic when the IAM is in front
                InputGestureViewModelBase.FullScreenIAMInDisplay = showUserControl;

                RaisePropertyChanged(() => this.ShowUserControl);
            }
        }

        /// <summary>
        /// The bell shows only when the alerts view model asked for it and no overlay covers the
        /// window. For example, showBellControl true with the overlay shown gives false.
        /// </summary>
        public bool ShowBellControl
        {
            get
            {
                return !ShowUserControl && showBellControl;
            }
        }

        /// <summary>
        /// Grid placement of the hosted native area; OnWindowLoadedCommandExecuted sets row 1 with
        /// a span of 3.
        /// </summary>
        public int QuickenHostGridRow
        {
            get
            {
                return quickenHostGridRow;
            }

            set
            {
                quickenHostGridRow = value;
                RaisePropertyChanged(() => this.QuickenHostGridRow);
            }
        }

        public int QuickenHostGridRowSpan
        {
            get
            {
                return quickenHostGridRowSpan;
            }

            set
            {
                quickenHostGridRowSpan = value;
                RaisePropertyChanged(() => this.QuickenHostGridRowSpan);
            }
        }

        public object UserControlContent
        {
            get
            {
                return userControlContent;
            }

            set
            {
                userControlContent = value;
                // Any non-null object turns the overlay on. Setting null turns it off again and,
                // through the next lines, re-enables the standard and classic menus.
                ShowUserControl = (userControlContent != null);

                // Disable menus when IAM is in front
                menuManager.CanShowStandardAndClassicMenu = (userControlContent == null);
                // Requires menuManager, which exists only after OnWindowLoadedCommandExecuted, so
                // content cannot be assigned before the window has loaded.
                menuManager.GenerateMenu();

                // Setup accessibility here so that the required elements are available for accessibility.
                DoAccessibilityStuffForIAM();

                RaisePropertyChanged(() => this.UserControlContent);
            }
        }

        public string ApplicationTitle
        {
            get
            {
                return applicationTitle;
            }

            set
            {
                applicationTitle = value;
                RaisePropertyChanged(() => this.ApplicationTitle);
            }
        }

        /// <summary>
        /// Recomputes the height on every read instead of returning the stored value. It is "auto"
        /// if the subscription has expired or an alert is present, and "0" otherwise. A value
        /// assigned through the setter is therefore replaced on the next read.
        /// </summary>
        public string SubStatusHeight
        {
            get
            {
                IAuth vault = IoC.Resolve<IAuth>(@"Intuit.Dalvevik.Quicken.Interface.Auth.IAuth");
                if (vault.IsSubscrStateExpired() == true)
                {
                    subStatusHeight = @"auto";
                }
                else if (SubscriptionAlertClientService.IsSubscriptionAlertPresent() == true)
                {
                    subStatusHeight = @"auto";
                }
                else
                {
                    subStatusHeight = @"0";
                }

                // Each read of this property also asks the main window to show the subscription
                // alert, so every binding refresh can trigger it.
                MainWindow window = Application.Current.MainWindow as MainWindow;

                // If the main window is present, trigger the subscription alert
                if (window != null)
                {
                    window.TriggerSubscrAlert();
                }

                return subStatusHeight;
            }

            set
            {
                subStatusHeight = value;
                RaisePropertyChanged(() => this.SubStatusHeight);
            }
        }

        /// <summary>
        /// Until the window has loaded there is no menu manager, and a fresh empty collection is
        /// returned on each read. After that the manager's own live collection is returned.
        /// </summary>
        public ObservableCollectionExt<MenuItemViewModel> MenuItems
        {
            get
            {
                if (menuManager == null)
                {
                    return new ObservableCollectionExt<MenuItemViewModel>();
                }

                return menuManager.MenuItems;
            }
        }

        public bool IsMenuEnabled
        {
            get
            {
                return isMenuEnabled;
            }

            set
            {
                this.isMenuEnabled = value;
                RaisePropertyChanged(() => this.IsMenuEnabled);
            }
        }

        public bool DebugMode
        {
            get
            {
                return debugMode;
            }

            set
            {
                debugMode = value;
                RaisePropertyChanged(() => this.DebugMode);
            }
        }

        /// <summary>
        /// Same pattern as MenuItems: an empty throwaway collection before the gesture manager
        /// exists, and its shared list afterwards.
        /// </summary>
        public ObservableCollectionExt<IInputGestureViewModel> GlobalGestures
        {
            get
            {
                if (gestureManager == null)
                {
                    return new ObservableCollectionExt<IInputGestureViewModel>();
                }

                return gestureManager.Gestures;
            }
        }

        /// <summary>
        /// Besides notifying, the setter runs the menu accessibility hook. AccessibilityEnabled
        /// collapses the menu through this setter.
        /// </summary>
        public Visibility IsMenuVisible
        {
            get
            {
                return isMenuVisible;
            }

            set
            {
                isMenuVisible = value;
                DoAccessibilityStuffForMenu();
                RaisePropertyChanged(() => this.IsMenuVisible);
            }
        }

        public int FontSize
        {
            get
            {
                return this.fontSize;
            }

            set
            {
                this.fontSize = value;
                RaisePropertyChanged(() => this.FontSize);
            }
        }

        /// <summary>
        /// The setter raises no notification; OnInitAlertsViewModel and UpdateBellCounter raise
        /// PendingUpdatesBellCounter themselves after assigning it.
        /// </summary>
        public string PendingUpdatesBellCounter
        {
            get
            {
                return this.pendingUpdatesBellCounter;
            }

            set
            {
                this.pendingUpdatesBellCounter = value;
            }
        }

        #region Commands

        /// <summary>
        /// Each command property is created once in InitializeViewModel and bound from the view;
        /// the private setters keep them fixed afterwards.
        /// </summary>
        public DelegateCommand WindowLoadedCommand { get; private set; }

        public DelegateCommand WindowMinimizeCommand { get; private set; }

        public DelegateCommand WindowMaximizeCommand { get; private set; }

        public DelegateCommand WindowCloseCommand { get; private set; }

        public DelegateCommand TittleBarHelpCommand { get; private set; }

        public DelegateCommand<Button> AlertsCommand { get; private set; }

        public DelegateCommand ToggleToolbarTabsCommand { get; private set; }

        public DelegateCommand ToolBarSearchCommand { get; private set; }

        public DelegateCommand DeleteSearchText { get; private set; }

        #endregion Commands

        #endregion Public Properties

        #region Private methods

        /// <summary>
        /// Creates the commands and subscribes to the native-side events. Active starts true, so
        /// the first reads of icons and brushes return the active variants.
        /// </summary>
        private void InitializeViewModel()
        {
            #region Delegate Commands

            Active = true;

            this.WindowLoadedCommand = new DelegateCommand(this.OnWindowLoadedCommandExecuted, CanExecuteWindowLoadedCommand);
            this.WindowMinimizeCommand = new DelegateCommand(this.OnWindowMinimize);
            this.WindowMaximizeCommand = new DelegateCommand(this.OnWindowMaximize);
            this.WindowCloseCommand = new DelegateCommand(this.OnWindowClose);
            this.ToggleToolbarTabsCommand = new DelegateCommand(this.OnToggleToolbarTabsClick);
            this.TittleBarHelpCommand = new DelegateCommand(this.OnTitleBarHelpClicked);
            this.AlertsCommand = new DelegateCommand<Button>(this.OnAlertsCommand);
            this.ToolBarSearchCommand = new DelegateCommand(this.OnToolbarSearchButtonClick);
            DeleteSearchText = new DelegateCommand(this.OnDeleteSearchTextCommand);

            #endregion

            #region CAC API Subscription

            // Each subscription maps one request from the native side to a handler in this class.
            // Most handlers answer by writing results into the event-args object they are given.
            CQWAppManager.Instance().InstrumentationChange += this.MainViewModel_InstrumentationChange;
            CQWAppManager.Instance().InstrumentationUpload += MainViewModel_InstrumentationUpload;

            CQWAppManager.Instance().FileUpdate += this.OnFileUpdate;
            CQWAppManager.Instance().ApplicationTitleChange += this.OnUnmanagedApplicationTitleChanged;
            CQWAppManager.Instance().ApplicationSubscrStatusChange += this.OnUnmanagedApplicationSubscrStatusChanged;
            CQWAppManager.Instance().ClearSubscriptionAlert += this.OnClearSubscriptionAlert;
            CQWAppManager.Instance().SymbolLookUpRequest += this.OnSymbolLookupRequest;
            CQWAppManager.Instance().SymbolLookUpSelection += this.OnSymbolLookupSelection;
            CQWAppManager.Instance().SubscriptionInfo += this.OnSubscriptionInfoRequest;
            CQWAppManager.Instance().SubscriptionOfflineInfo += this.OnSubscriptionOfflineInfoRequest;
            CQWAppManager.Instance().SubscrAlerts += this.OnSubscrAlertRequest;
            CQWAppManager.Instance().RfmPlus += this.OnRfmPlusRequest;
            CQWAppManager.Instance().UserRegistrationEvent += this.OnUserRegistrationRequest;
            CQWAppManager.Instance().RequestAuthHeadersEvent += this.OnUnmanagedRequestAuthHeaders;
            CQWAppManager.Instance().GetUserInfoEvent += this.OnUnmanagedGetUserInfo;
            CQWAppManager.Instance().FISRequest += this.OnFISServiceRequest;
            CQWAppManager.Instance().ResetUserAuthToken += this.OnUnmanagedResetUserAuthToken;
            CQWAppManager.Instance().RegIntroEvent += this.OnUserRegistrationIntroRequest;
            CQWAppManager.Instance().CloseManagedWindowsEvent += this.OnCloseManagedWindowsRequest;
            CQWAppManager.Instance().ShowAlertUpdate += this.OnShowAlertUpdate;
            CQWAppManager.Instance().InitAlertsViewModel += this.OnInitAlertsViewModel;
            CQWAppManager.Instance().CloseAlertsWindow += this.OnCloseAlertsWindow;
            CQWAppManager.Instance().EndUpdateSessionEvent += this.OnUnmanagedEndUpdateSessionRequest;
            CQWAppManager.Instance().ValidateFieldEvent += this.OnUnmanagedValidateField;
            CQWAppManager.Instance().SignOutEvent += this.OnUnmanagedSignOut;
            CQWAppManager.Instance().UpdateUserAttributeEvent += this.OnUpdateUserAttribute;
            CQWAppManager.Instance().GetUserAttributeEvent += this.OnGetUserAttribute;
            CQWAppManager.Instance().SignInEvent += this.OnSignInEvent;
            CQWAppManager.Instance().SignInCommonEvent += this.MainViewModel_SignInCommonEvent;
            CQWAppManager.Instance().AutoPatchFileDownloaderRequest += OnAutoPatchFileDownloaderRequest;
            CQWAppManager.Instance().ContactMessageRequest += OnContactMessageRequest;

            //TurboTax request subscriptions
            CQWAppManager.Instance().TurboTaxImportInitializeRequest += this.OnTurboTaxImportInitializeRequest;
            CQWAppManager.Instance().TurboTaxGetTaxPayerNamesRequest += this.OnTurboTaxGetTaxPayerNamesRequest;
            CQWAppManager.Instance().TurboTaxImportDataRequest += this.OnTurboTaxImportDataRequest;
            CQWAppManager.Instance().SingleSignOnForTaxOptimizerRequest += this.OnSingleSignOnForTaxOptimizerRequest;
            CQWAppManager.Instance().SignOnForIQCRequest += OnSignOnForIQCRequest;
            CQWAppManager.Instance().QuickenAccounts += this.MainViewModel_QuickenAccounts;

            // The authentication service calls back through this event when it needs sign-up or
            // sign-in UI, and AuthorizationStateCheck dispatches on the requested state.
            authenticationService.GetAuthStateDone += new AuthenticationServices.AuthStateHandler(this.AuthorizationStateCheck);

            #endregion CAC API Subscription

            IsMenuEnabled = true;
        }

        /// <summary>
        /// Passes the current text unchanged, which may be null or empty, to the app manager
        /// resolved from the container by its interface name.
        /// </summary>
        private void OnToolbarSearchButtonClick()
        {
            IQWAppManager quickenApp = IoC.Resolve<IQWAppManager>(@"Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");

            quickenApp.ToolbarSearchCommand(this.SearchText);
        }

        /// <summary>
        /// Assigning through the property rather than the field also switches the icon back to the
        /// search variant.
        /// </summary>
        private void OnDeleteSearchTextCommand()
        {
            this.SearchText = "";
        }

        /// <summary>
        /// Looks for the button named "PendingUpdates" anywhere under the main window and opens the
        /// alerts window below it, shifted a further 265 pixels to the left. If the button is not
        /// found nothing happens, and any exception thrown while searching or opening is caught and
        /// dropped.
        /// </summary>
        public void clickOnAlertUpdateButton()
        {
            Button control = null;

            try
            {
                control = FindChild<Button>(Application.Current.MainWindow, "PendingUpdates");
                if (control != null)
                {
                    this.ShowAlertsWindow(control, false, 265);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree. It returns the first element of type T whose Name
        /// equals childName, or the first T at all when childName is null or empty. Only children
        /// that are not T are descended into, so a T with a different name is skipped along with
        /// its subtree. Returns null when parent is null or nothing matches.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string childName)
   where T : DependencyObject
        {
            // Confirm parent and childName are valid.
            if (parent == null)
            {
                return null;
            }

            T foundChild = null;

            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                // If the child is not of the request child type child
                T childType = child as T;
                if (childType == null)
                {
                    // recursively drill down the tree
                    foundChild = FindChild<T>(child, childName);

                    // If the child is found, break so we do not overwrite the found child.
                    if (foundChild != null)
                    {
                        break;
                    }
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    var frameworkElement = child as FrameworkElement;

                    // If the child's name is set for search
                    if (frameworkElement != null && frameworkElement.Name == childName)
                    {
                        // if the child's name is of the request name
                        foundChild = (T)child;
                        break;
                    }
                }
                else
                {
                    // child element found.
                    foundChild = (T)child;
                    break;
                }
            }

            return foundChild;
        }

        /// <summary>
        /// The button passed as the command parameter is the anchor for the window's position.
        /// </summary>
        private void OnAlertsCommand(Button control)
        {
            this.ShowAlertsWindow(control, true);
        }

        /// <summary>
        /// Keeps at most one alerts window open, tracked by AlertWindowShown. Whether it opens is
        /// decided by m_alertsViewModel.ShouldShow(), which replaces the showAlways argument, so
        /// the alerts view model must already exist.
        /// </summary>
        private void ShowAlertsWindow(Button control, bool showAlways, int horizontalPadding = 0)
        {
            if (!AlertWindowShown)
            {
                showAlways = m_alertsViewModel.ShouldShow();
                if (showAlways)
                {
                    AlertWindowShown = true;

                    m_alertsWindow
                        = new AlertsWindow(m_alertsViewModel) { Owner = Application.Current.MainWindow };
                    // Placement is relative to the button's top-left corner in screen coordinates:
                    // 23 pixels below it and 160 plus the padding to the left. A button at screen
                    // (900, 40) with padding 265 gives Left 475 and Top 63.
                    var locn = control.PointToScreen(new Point(0, 0));
                    m_alertsWindow.Top = locn.Y + 23;
                    m_alertsWindow.Left = locn.X - 160 - horizontalPadding;

                    m_alertsWindow.Show();
                }
            }
        }

        /// <summary>
        /// Runs help through a throwaway menu item, so it takes the same path as a menu click.
        /// FireAlways is set before the item's command executes.
        /// </summary>
        private void OnTitleBarHelpClicked()
        {
            MenuItemViewModel item = new MenuItemViewModel(false);
            item.Uid = 7706;
            item.FireAlways = true;
            item.RunItemCommand.Execute(item);
        }

        /// <summary>
        /// Drives the toolbar and the tab strip to one common target: hidden if either is showing,
        /// shown if both are hidden. Each part is toggled only when it differs from the target.
        /// With the toolbar shown and tabs hidden, the target is hidden and only the toolbar item
        /// runs.
        /// </summary>
        private void OnToggleToolbarTabsClick()
        {
            bool toggleToNewState = !ShowToolBarAndTabs;

            // Toggle if it doesn't match our desired state
            if (toggleToNewState != qMenu.IsToolbarShow())
            {
                // Setup as a menu item so we mimic the behavior of the classic menu system.
                // Otherwise we can just use qMenu.ToolbarToggle();
                MenuItemViewModel item = new MenuItemViewModel(false) { Uid = ApplicationMenuManager.ShowHideToolbarMenuId };
                item.HandleMenuUid();
            }

            if (toggleToNewState != qMenu.IsTabsShowAll())
            {
                MenuItemViewModel item = new MenuItemViewModel(false) { Uid = ApplicationMenuManager.ShowHideTabsMenuId };
                item.HandleMenuUid();
            }

            // The image depends on qMenu state that has no notification of its own, so it is
            // raised by hand after toggling.
            RaisePropertyChanged(() => ToggleButtonImage);
        }

        #region Managed API event handling

        #region CAC event handling

        /// <summary>
        /// Shows the accounts dialog modally over the main window; the handler returns only after
        /// the dialog closes.
        /// </summary>
        private void MainViewModel_QuickenAccounts(object sender, EventArgs eventArgs)
        {
            QuickenAccounts window = new QuickenAccounts { Owner = Application.Current.MainWindow };

            window.ShowDialog();
        }

        /// <summary>
        /// This function will display SignIn common window. And post Signin process
        /// will refresh subscription with latest entitlement information.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainViewModel_SignInCommonEvent(object sender, UpdateUserInfoEventArgs e)
        {
            // The dialog is modal, so everything after ShowDialog runs once the user has closed
            // it.
            var signInWindow = new SignInCommonWindow(e.CurrentUsername) { WindowTitle = e.WindowTitle, Owner = Application.Current.MainWindow };

            signInWindow.InitWebView();
            signInWindow.ShowDialog();

            bool bIsOnlineOnlyUser = false;
            if (signInWindow.IsSignInSuccess)
            {
                // After a successful sign-in the subscription is fetched. With an entitlement, the
                // install licence is set from the SKU and expiry, the user profile is fetched, and
                // the password and status are written back into the event args. Without an
                // entitlement the licence is cleared. If the fetch itself fails, nothing further
                // happens and bStatus is not set here.
                var subscrClientService = new SubscriptionClientService();
                if (subscrClientService.ExportProductInformationSubscrRequest(out _) == true)
                {
                    if (subscrClientService.IsEntitlementPresent)
                    {
                        bIsOnlineOnlyUser = CSyncInterface.Instance().SetInstallLicense_AfterSignIn(
                            subscrClientService.SkuName,
                            subscrClientService.SubscriptionExpiresOn);

                        //Get user information, email address, phone and address.
                        const string lastHadlerFunction = "";
                        const string strQWDOperationTireNamTypePlatForm = "";
                        UPSRestClientService upsClientService = new UPSRestClientService();
                        upsClientService.ExportProductInformationRequest(lastHadlerFunction, strQWDOperationTireNamTypePlatForm);

                        e.UserInfoData.Password = SignInCommonWindow.Password;
                        e.bStatus = signInWindow.IsSignInSuccess;
                        // The result of SetInstallLicense_AfterSignIn decides whether the licence
                        // is refreshed straight away.
                        if (bIsOnlineOnlyUser)
                        {
                            CSyncInterface.Instance().RefreshInstallLicense();
                        }
                    }
                    else
                    {
                        CSyncInterface.Instance().ClearInstallLicense_AfterSignIn();
                    }
                }
            }
        }

        /// <summary>
        /// Forwards the native upload request to the behaviour tracker.
        /// </summary>
        private void MainViewModel_InstrumentationUpload(object sender, EventArgs e)
        {
            BehaviorTracker.UploadEvents();
        }

        /// <summary>
        /// Forwards each native instrumentation event to the behaviour tracker with the sender,
        /// data and group unchanged.
        /// </summary>
        private void MainViewModel_InstrumentationChange(
            object sender,
            InstrumentationEventArgs e)
        {
            BehaviorTracker.TrackBehavior(sender, e.EventData, e.EventGroup);
        }

        /// <summary>
        /// Hands the file path sent from the native side to the parser's UpdateCCErrorFile.
        /// </summary>
        private void OnFileUpdate(object sender, FileEventArgs e)
        {
            var feedbackObj = new FIInfoXMLParser();

            feedbackObj.UpdateCCErrorFile(e.Filepath);
        }

        /// <summary>
        /// Only the sign-up and sign-in states are acted on; any other target state falls through
        /// and is ignored.
        /// </summary>
        private void AuthorizationStateCheck(object sender, AuthEventArgs e)
        {
            switch (e.TargetAuthState)
            {
                case AuthEventArgs.AuthState.GetSignUp:
                    {
                        this.SignUpExecution(e);
                        break;
                    }

                case AuthEventArgs.AuthState.GetSignIn:
                    {
                        this.SignInExecution(e);
                        break;
                    }
            }
        }

        /// <summary>
        /// Debug menu action that opens the REST helper window without blocking.
        /// </summary>
        private void OnShowRestHelperCommandExecuted(MenuItemViewModel menuItem)
        {
            RestHelperWindow window = new RestHelperWindow { Owner = Application.Current.MainWindow };
            window.Show();
        }

        /// <summary>
        /// Debug menu action. Assigning UserControlContent shows the registration overlay, and
        /// OnRegistrationDialogInteractionComplete is the callback that later removes it.
        /// </summary>
        private void OnShowRegistrationDialogCommandExecuted(MenuItemViewModel menuItem)
        {
            UserControlContent = new RegistrationViewModel(qMenu.IsMobileEnabled(), OnRegistrationDialogInteractionComplete);
        }

        /// <summary>
        /// Same overlay as the debug action, but the event args are passed along so the completion
        /// callback can answer the original sign-up request.
        /// </summary>
        private void SignUpExecution(EventArgs e)
        {
            UserControlContent = new RegistrationViewModel(qMenu.IsMobileEnabled(), e, OnRegistrationDialogInteractionComplete);
        }

        /// <summary>
        /// Shows the sign-in dialog modally while the native window is dimmed and the dialog's
        /// handle is registered with the native side. Once it closes, both steps are undone in
        /// reverse order.
        /// </summary>
        private void SignInExecution(EventArgs e)
        {
            SignInCommonWindow signInWindow = new SignInCommonWindow("") { ShowUserName = true, Owner = Application.Current.MainWindow };

            // EnsureHandle creates the native handle before the dialog is shown, so it can be
            // registered as the managed child window in advance.
            CQWAppManager.Instance().SetManagedChildWindow(new WindowInteropHelper(signInWindow).EnsureHandle());

            // False is the dimming call here, matched by the true call once the dialog closes;
            // OnUserRegistrationRequest uses the same pairing.
            CQWAppManager.Instance().DimWindow(ManagedHandle, false);

            signInWindow.InitWebView();
            signInWindow.ShowDialog();

            CQWAppManager.Instance().DimWindow(ManagedHandle, true);

            CQWAppManager.Instance().SetManagedChildWindow(IntPtr.Zero);

            // Track when a user has successfully logged in
            BehaviorTracker.TrackBehavior(this, "signIn", enumEventGroup.authentication, true);

            // Subscription handling follows MainViewModel_SignInCommonEvent, with two differences.
            // AfterSignIn is called on the container's authentication service. The licence is
            // cleared when the subscription fetch fails, and nothing is done when no entitlement
            // is present.
            bool bIsOnlineOnlyUser = false;
            if (signInWindow.IsSignInSuccess)
            {
                var subscrClientService = new SubscriptionClientService();
                if (subscrClientService.ExportProductInformationSubscrRequest(out _) == true)
                {
                    if (subscrClientService.IsEntitlementPresent)
                    {
                        bIsOnlineOnlyUser = CSyncInterface.Instance().SetInstallLicense_AfterSignIn(
                            subscrClientService.SkuName,
                            subscrClientService.SubscriptionExpiresOn);
                        //Get user information, email address, phone and address.
                        const string strLastHandlerFunction = "";
                        const string strQWDOperationTireNamTypePlatForm = "";
                        UPSRestClientService upsClientService = new UPSRestClientService();
                        upsClientService.ExportProductInformationRequest(strLastHandlerFunction, strQWDOperationTireNamTypePlatForm);

                        //Give the signout menu a chance to rerender. This is needed due to 48276, where we create menu before we know our authentication state.
                        IAuthenticationServices authService = IoC.Resolve<IAuthenticationServices>(@"Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");
                        authService.AfterSignIn(e);
                        if (bIsOnlineOnlyUser)
                        {
                            CSyncInterface.Instance().RefreshInstallLicense();
                        }
                    }
                }
                else
                {
                    CSyncInterface.Instance().ClearInstallLicense_AfterSignIn();
                }
            }
        }

        /// <summary>
        /// Callback the registration overlay invokes when the user finishes. For a sign-up request,
        /// the dialog result becomes a cancel flag: OK gives false, Cancel or Ignore give true, and
        /// any other result leaves the default. The signed-up state comes from the vault and the
        /// caller's object is sent back. The overlay is removed in every case.
        /// </summary>
        private void OnRegistrationDialogInteractionComplete(RegistrationViewModel regDialogViewModel)
        {
            SignupEventArgs args = regDialogViewModel.ClientArgs as SignupEventArgs;

            if (args != null)
            {
                // For asynchronous requests, the posted action in OnUserRegistrationRequest left
                // the window dimmed, so it is restored here.
                if (args.Async)
                {
                    CQWAppManager.Instance().DimWindow(ManagedHandle, true);
                }

                // Get the result status based on the User input. Send both negative and positive responses to QWC. QWC should interpret the response to go ahead and ignore the event or not.
                CSignupResponseObj signupResponseObj = new CSignupResponseObj();

                if (regDialogViewModel.DialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    signupResponseObj._bCancelled = false;
                }
                else if (regDialogViewModel.DialogResult == System.Windows.Forms.DialogResult.Cancel
                    || regDialogViewModel.DialogResult == System.Windows.Forms.DialogResult.Ignore) // DialogResult.Ignore happens when the registration dialog is cancelled via clicking the "X" button.
                {
                    signupResponseObj._bCancelled = true;
                }

                IAuth vault = IoC.Resolve<IAuth>(@"Intuit.Dalvevik.Quicken.Interface.Auth.IAuth");
                // set the status of the resgistration. 
                signupResponseObj._bStatus = vault.IsUserSignedup();

                signupResponseObj._userObject = args.CallerStruct;
                vault.SendSignUpResponse(signupResponseObj);
            }

            // Clearing the content hides the overlay and, through the setter, re-enables the
            // standard menus.
            UserControlContent = null;
        }

        /// <summary>
        /// Debug action that selects OAuth V3 before signing the user out.
        /// </summary>
        private void OnSignOutCommandExecuted(MenuItemViewModel menuItem)
        {
            authenticationService.OAuthVersion = AuthenticationServices.OAuthAPIVersion.OAuthV3;
            authenticationService.SignOutUser();
        }

        /// <summary>
        /// Debug action that selects OAuth V3 before calling the service's DeactivateGarmevo.
        /// </summary>
        private void OnDeactivateCommandExecuted(MenuItemViewModel menuItem)
        {
            authenticationService.OAuthVersion = AuthenticationServices.OAuthAPIVersion.OAuthV3;
            authenticationService.DeactivateGarmevo();
        }

        /// <summary>
        /// Debug action that re-enables input to the managed window handle.
        /// </summary>
        private void OnEnableMainWindowCommandExecuted(MenuItemViewModel menuItem)
        {
            NativeMethodsHelper.EnableWindow(managedHandle, true);
        }

        /// <summary>
        /// Debug action that runs the externally supplied close command, which must have been
        /// assigned by then.
        /// </summary>
        private void OnCloseWindowCommandExecuted(MenuItemViewModel menuItem)
        {
            CloseManagedWindowsCommand.Execute(null);
        }

        private void OnRunTestsCommandExecuted(MenuItemViewModel menuItem)
        {
            menuItem.HandleMenuUid();
        }

        /// <summary>
        /// Signs in with credentials kept in the vault. It returns false when the vault holds no
        /// auth password, or when the vault is closed and openVault is false. It also returns false
        /// when opening the vault with its stored password fails, or when the auth password cannot
        /// be read. responseCode stays null unless a sign-in call was made. Success returns true
        /// and, with bMaintainSession, keeps the password on the service as CurrentPassword.
        /// </summary>
        private bool AttemptLogin(IAuth vault, bool openVault, out SignUpReturnCode? responseCode, bool bMaintainSession = false)
        {
            responseCode = null;

            if (vault.IsVaultContainsAuthPassword() == true)
            {
                if (vault.IsPasswordVaultOpen() == false)
                {
                    if (openVault == true)
                    {
                        bool bPasswordVaultIsOpen = false;
                        string password;
                        if (vault.GetVaultPassword(out password) == true)
                        {
                            if (vault.OpenPasswordVault(password) == true)
                            {
                                bPasswordVaultIsOpen = true;
                            }
                        }

                        if (!bPasswordVaultIsOpen)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }

                IAuthenticationServices authService = IoC.Resolve<IAuthenticationServices>(@"Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");
                authService.OAuthVersion = AuthenticationServices.OAuthAPIVersion.OAuthV3;
                string AuthPasssword = String.Empty;
                bool bStatus = vault.GetAuthPassword(out AuthPasssword);
                if (!bStatus)
                {
                    return false;
                }

                SignUpResponse response
                    = authService.SignInUser(
                        vault.GetAuthUserName(),
                        authService.ConvertStringToSecureString(AuthPasssword));

                responseCode = response.ResponseCodeEnum;

                if (response.ResponseCodeEnum == SignUpReturnCode.eLogin_Success)
                {
                    if (bMaintainSession)
                    {
                        authService.CurrentPassword = authService.ConvertStringToSecureString(AuthPasssword);
                    }

                    return true;
                }
            }

            return false;
        }

        private bool CanExecuteShowRestHelperDialogCommand(MenuItemViewModel menuItem)
        {
            return true;
        }

        private bool CanExecuteShowRegistrationDialogCommand(MenuItemViewModel menuItem)
        {
            return true;
        }

        /// <summary>
        /// Copies the title sent by the native side into the bound property.
        /// </summary>
        private void OnUnmanagedApplicationTitleChanged(object sender, TitleEventArgs e)
        {
            ApplicationTitle = e.Title;
        }

        private void OnUnmanagedApplicationSubscrStatusChanged(object sender, SubscrStatusEventArgs e)
        {
            // A status of "0" is overridden to "auto" while a subscription alert is present, so
            // the alert strip stays open. Any other value, including "0" with no alert, is used as
            // the height as it stands.
            if ((e.SubscrStatus == "0")
                && (SubscriptionAlertClientService.IsSubscriptionAlertPresent() == true))
            {
                SubStatusHeight = "auto";
            }
            else
            {
                SubStatusHeight = e.SubscrStatus;
            }
        }

        /// <summary>
        /// Clears the alert state held in the alert service's static members.
        /// </summary>
        private void OnClearSubscriptionAlert(object sender, EventArgs e)
        {
            SubscriptionAlertClientService.Clean();
        }

        /// <summary>
        /// Result starts false, so a failed request reports false and leaves IsAlertPresent
        /// untouched. On success it reports whether an alert is now present.
        /// </summary>
        private void OnSubscrAlertRequest(object sender, SubscriptionAlertInfoArgs subscrRequestArgs)
        {
            SubscriptionAlertClientService client = new SubscriptionAlertClientService();
            subscrRequestArgs.Result = false;
            if (client.ExportProductInformationAlertServiceRequest() == true)
            {
                subscrRequestArgs.IsAlertPresent = SubscriptionAlertClientService.IsSubscriptionAlertPresent();
                subscrRequestArgs.Result = true;
            }
        }

        /// <summary>
        /// Starts the Rfm HTML download on a service built with false. Result is set to false and
        /// not changed afterwards.
        /// </summary>
        private void OnRfmPlusRequest(object sender, RfmPlusInfoArgs rfmplusRequestArgs)
        {
            SubscriptionAlertClientService client = new SubscriptionAlertClientService(false);
            rfmplusRequestArgs.Result = false;
            client.DownloadRfmHtmlFile();
        }

        /// <summary>
        /// Passes the args object straight to the static downloader.
        /// </summary>
        private void OnAutoPatchFileDownloaderRequest(object sender, AutoPatchFileDownloaderArgs eventArgs)
        {
            AutoPatchFileDownloader.DownloadFile(eventArgs);
        }

        /// <summary>
        /// Answers with the support message from the runtime configuration.
        /// </summary>
        private void OnContactMessageRequest(object sender, ContactsMessageArgs eventArgs)
        {
            eventArgs.ContactMessage = RuntimeConfigHelper.GetRuntimeConfigData().SupportMessage;
        }

        /// <summary>
        /// Builds a new import manager on each initialize request, replacing any earlier one, and
        /// returns Initialize's result cast to uint.
        /// </summary>
        private void OnTurboTaxImportInitializeRequest(object sender, TT_InitializeEventArgs turboTaxArgs)
        {
            turboTaxImportManager = new TurboTaxImport.TurboTaxImportManager(turboTaxArgs.FileName, turboTaxArgs.FileTTaxExpDat);
            if (turboTaxImportManager != null)
            {
                turboTaxArgs.Result = (uint)turboTaxImportManager.Initialize();
            }
        }

        /// <summary>
        /// Relies on the manager created by the initialize request. Result becomes 0 only when at
        /// least one entry came back. Each buffer size is the name length plus one, so a
        /// 7-character name gives 8. TaxYear comes from whichever matching entry is processed last,
        /// and Convert.ToUInt16 throws OverflowException for values above 65535.
        /// </summary>
        private void OnTurboTaxGetTaxPayerNamesRequest(object sender, TT_GetTaxPayerNamesEventArgs turboTaxArgs)
        {
            // Get the Tax Payer name (taxpayer name is hard coded as fieldID 151)
            var taxPayerManaged = turboTaxImportManager.GetTaxPayersName();
            if (taxPayerManaged.Count > 0)
            {
                turboTaxArgs.Result = 0;
                foreach (var pair in taxPayerManaged)
                {
                    if (pair.FieldID == "151" && pair.Owner == TurboTaxImport.Owner.Primary)
                    {
                        turboTaxArgs.TaxPayerName = pair.Value;
                        turboTaxArgs.TaxYear = Convert.ToUInt16(pair.Year);
                        turboTaxArgs.TaxPayerBufferSize = Convert.ToUInt16(pair.Value.Length + 1);
                    }
                    else if (pair.FieldID == "151" && pair.Owner == TurboTaxImport.Owner.Spouse)
                    {
                        turboTaxArgs.SpouseName = pair.Value;
                        turboTaxArgs.TaxYear = Convert.ToUInt16(pair.Year);
                        turboTaxArgs.SpouseBufferSize = Convert.ToUInt16(pair.Value.Length + 1);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the imported list into the args and lets the native app manager convert and write
        /// it. With an empty list Result keeps whatever value the caller set.
        /// </summary>
        private void OnTurboTaxImportDataRequest(object sender, TT_DoImportEventArgs turboTaxArgs)
        {
            var turboTaxImportList = turboTaxImportManager.ImportData();
            if (turboTaxImportList.Count > 0)
            {
                turboTaxArgs.DataList = turboTaxImportList;
                turboTaxArgs.Result = (uint)CQWAppManager.Instance().TT_ConvertAndWriteValueToDB(turboTaxArgs);
            }
        }

        /// <summary>
        /// Answers with the endpoint produced by the authentication service's single sign-on call.
        /// </summary>
        private void OnSingleSignOnForTaxOptimizerRequest(object sender, TaxOptimizerSSOEventArgs eventArgs)
        {
            eventArgs.TaxOptimizerEndPoint = authenticationService.SingleSignOnForTaxOptimizer();
        }

        /// <summary>
        /// Answers with the parameters returned by the service's single sign-on call.
        /// </summary>
        private void OnSignOnForIQCRequest(object sender, IQCSingleSignOnEventArgs eventArgs)
        {
            eventArgs.IQCSingleSignOnParameters = authenticationService.SingleSignOnForIQC();
        }

        /// <summary>
        /// Runs the symbol lookup dialog modally. The native modal-loop flag and the child window
        /// registration are set before ShowDialog and cleared after it in reverse order. The user's
        /// selection is read only after the dialog has closed.
        /// </summary>
        private void OnSymbolLookupRequest(object sender, SymbolLookupResultArgs symbolRequestArgs)
        {
            CQWAppManager.Instance().SetModalLoop(true);

            SymbolLookup window = new SymbolLookup(symbolRequestArgs.SecurityName) { Owner = Application.Current.MainWindow };

            CQWAppManager.Instance().SetManagedChildWindow(new WindowInteropHelper(window).EnsureHandle());
            window.ShowDialog();
            CQWAppManager.Instance().SetManagedChildWindow(IntPtr.Zero);
            CQWAppManager.Instance().SetModalLoop(false);

            symbolRequestArgs.Result = window.GetUserSelection();
        }

        /// <summary>
        /// Result starts false, and only a successful fetch copies the identity, SKU, expiry and
        /// entitlement fields into the args, so a failure leaves them as they were.
        /// </summary>
        private void OnSubscriptionInfoRequest(
            object sender,
            SubscriptionInfoArgs subscrRequestArgs)
        {
            SubscriptionClientService client = new SubscriptionClientService();
            subscrRequestArgs.Result = false;
            if (client.ExportProductInformationSubscrRequest(out _) == true)
            {
                subscrRequestArgs.userId = client.UserId;
                subscrRequestArgs.username = client.UserName;
                subscrRequestArgs.deviceId = client.DeviceId;
                subscrRequestArgs.applicationIdPlatform = client.ApplicationPlatform;
                subscrRequestArgs.applicationIdVersion = client.ApplicationVersion;
                subscrRequestArgs.SkuName = client.SkuName;
                subscrRequestArgs.SubscrExpiryDate = client.SubscriptionExpiresOn;
                subscrRequestArgs.RefreshRequestedByDate = client.RefreshRequestedBy;
                subscrRequestArgs.GeneratedAtDate = client.GeneratedAt;
                subscrRequestArgs.IsEntitlementPresent = client.IsEntitlementPresent;
                subscrRequestArgs.Result = true;
            }
        }

        /// <summary>
        /// Works like OnSubscriptionInfoRequest, but uses the offline fetch on a service built with
        /// true and also returns the internal SKU name and entitlement country.
        /// </summary>
        private void OnSubscriptionOfflineInfoRequest(
            object sender,
            SubscriptionInfoArgs subscrRequestArgs)
        {
            SubscriptionClientService client = new SubscriptionClientService(true);
            subscrRequestArgs.Result = false;
            if (client.ExportProductInformationSubscrRequestOffline() == true)
            {
                subscrRequestArgs.userId = client.UserId;
                subscrRequestArgs.username = client.UserName;
                subscrRequestArgs.deviceId = client.DeviceId;
                subscrRequestArgs.applicationIdPlatform = client.ApplicationPlatform;
                subscrRequestArgs.applicationIdVersion = client.ApplicationVersion;
                subscrRequestArgs.SkuName = client.SkuName;
                subscrRequestArgs.SubscrExpiryDate = client.SubscriptionExpiresOn;
                subscrRequestArgs.RefreshRequestedByDate = client.RefreshRequestedBy;
                subscrRequestArgs.GeneratedAtDate = client.GeneratedAt;
                subscrRequestArgs.IsEntitlementPresent = client.IsEntitlementPresent;
                subscrRequestArgs.InternalSkuName = client.InternalSkuName;
                subscrRequestArgs.EntitlementCountry = client.EntitlementCountry;
                subscrRequestArgs.Result = true;
            }
        }

        /// <summary>
        /// Same modal sequence as OnSymbolLookupRequest; the only difference is the extra true
        /// argument passed to the dialog.
        /// </summary>
        private void OnSymbolLookupSelection(object sender, SymbolLookupResultArgs symbolSelectionArgs)
        {
            CQWAppManager.Instance().SetModalLoop(true);

            SymbolLookup window = new SymbolLookup(symbolSelectionArgs.SecurityName, true) { Owner = Application.Current.MainWindow };

            CQWAppManager.Instance().SetManagedChildWindow(new WindowInteropHelper(window).EnsureHandle());
            window.ShowDialog();
            CQWAppManager.Instance().SetManagedChildWindow(IntPtr.Zero);

            CQWAppManager.Instance().SetModalLoop(false);

            symbolSelectionArgs.Result = window.GetUserSelection();
        }

        private void OnUnmanagedRequestAuthHeaders(
            object sender,
            RequestAuthHeadersEventArgs e)
        {
            // show UI would be true if we received an access token. Typically that happens in SyncService.
            if (e.ShowUIAlways)
            {
                // Copies the session, vault, managed-request and store-password flags into an
                // AuthEventArgs, so the interactive sign-in receives the same options.
                AuthEventArgs authEventArgs = new AuthEventArgs { bMaintainSession = e.bMaintainSession, OpenVault = e.OpenVault, IsRequestForManaged = e.IsRequestForManaged, StorePasswordInVault = e.StorePasswordInVault };
                SignInExecution(authEventArgs);
            }
            else
            {
                // Without UI, the original args are handed to the service with OAuth V3 selected
                // first.
                IAuthenticationServices authService = IoC.Resolve<IAuthenticationServices>(@"Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");
                authService.OAuthVersion = AuthenticationServices.OAuthAPIVersion.OAuthV3;
                authService.RequestAuthHeaders(e);
            }
        }

        /// <summary>
        /// Signs out with OAuth V3 selected first; the reset-token request below does the same.
        /// </summary>
        private void OnUnmanagedSignOut(object sender, EventArgs e)
        {
            authenticationService.OAuthVersion = AuthenticationServices.OAuthAPIVersion.OAuthV3;
            authenticationService.SignOutUser();
        }

        /// <summary>
        /// bStatus is always set true, and validity is reported separately in bValid. Each case
        /// runs one ValidationHelper check, where a null or empty message means the value passed.
        /// Most cases echo the input into ValidatedString. The phone case returns the normalized
        /// number only when it is valid, and the user-name case sets no ValidatedString.
        /// </summary>
        private void OnUnmanagedValidateField(object sender, ValidateFieldEventArgs e)
        {
            string ErrorMsg = null;

            e.bStatus = true;

            switch (e.FieldToCheck)
            {
                case eValidateField.eAddress:
                    ErrorMsg
                        = ValidationHelper.AddressValidator(e.StrToCheck);
                    e.ValidatedString = e.StrToCheck;
                    break;
                case eValidateField.eCity:
                    ErrorMsg
                        = ValidationHelper.CityValidator(e.StrToCheck);
                    e.ValidatedString = e.StrToCheck;
                    break;
                case eValidateField.eEmail:
                    ErrorMsg
                        = ValidationHelper.EmailAddressValidator(e.StrToCheck);
                    e.ValidatedString = e.StrToCheck;
                    break;
                case eValidateField.eFName:
                    ErrorMsg
                        = ValidationHelper.FNameValidator(e.StrToCheck);
                    e.ValidatedString = e.StrToCheck;
                    break;
                case eValidateField.eLName:
                    ErrorMsg
                        = ValidationHelper.LNameValidator(e.StrToCheck);
                    e.ValidatedString = e.StrToCheck;
                    break;
                case eValidateField.ePassword:
                    // An empty or null password gets a fixed message without calling the
                    // validator; any other value is converted to a SecureString first.
                    ErrorMsg = !String.IsNullOrEmpty(e.StrToCheck)
                                   ? ValidationHelper.PasswordValidator(authenticationService.ConvertStringToSecureString(e.StrToCheck))
                                   : "Password cannot be empty.";
                    e.ValidatedString = e.StrToCheck;
                    break;
                case eValidateField.eSecurityAnswer:
                    ErrorMsg
                        = ValidationHelper.SecurityAnswerValidator(e.StrToCheck);
                    e.ValidatedString = e.StrToCheck;
                    break;
                case eValidateField.eState:
                    ErrorMsg
                        = ValidationHelper.StateValidator(e.StrToCheck);
                    e.ValidatedString = e.StrToCheck;
                    break;
                case eValidateField.eZip:
                    ErrorMsg
                        = ValidationHelper.ZipValidator(e.StrToCheck);
                    e.ValidatedString = e.StrToCheck;
                    break;
                case eValidateField.ePhone:
                    string newPhone = e.StrToCheck;
                    ErrorMsg = ValidationHelper.PhoneNumberValidator(ref newPhone);

                    // Pass back the normalized phone number if it passed validation
                    if (String.IsNullOrEmpty(ErrorMsg))
                    {
                        e.ValidatedString = newPhone;
                    }

                    break;
                case eValidateField.eUserName:
                    ErrorMsg
                        = ValidationHelper.UserNameValidator(e.StrToCheck);
                    break;
            }

            // A field not listed in the switch leaves ErrorMsg null and is therefore reported
            // valid.
            if (String.IsNullOrEmpty(ErrorMsg))
            {
                e.bValid = true;
            }
            else
            {
                e.bValid = false;
                e.ErrorMsg = ErrorMsg;
            }
        }

        /// <summary>
        /// Ends the update session on the service resolved from the container.
        /// </summary>
        private void OnUnmanagedEndUpdateSessionRequest(object sender, EventArgs eventArgs)
        {
            IAuthenticationServices authService = IoC.Resolve<IAuthenticationServices>(@"Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");
            authService.EndUpdateSession();
        }

        private void OnUnmanagedResetUserAuthToken(object sender, EventArgs eventArgs)
        {
            authenticationService.OAuthVersion = AuthenticationServices.OAuthAPIVersion.OAuthV3;
            authenticationService.SignOutUser();
        }

        /// <summary>
        /// Status is true only for eLogin_Success, and the full response is passed back either way.
        /// </summary>
        private void OnUpdateUserAttribute(object sender, UserAttributeEventArgs eventArgs)
        {
            UserAttribute userAttrObject = eventArgs.UserAttributeData;
            var authService = IoC.Resolve<IAuthenticationServices>(@"Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");
            authService.OAuthVersion = AuthenticationServices.OAuthAPIVersion.OAuthV3;

            SignUpResponse response = authService.UpdateAttribute(userAttrObject, eventArgs.EncryptData);

            eventArgs.response = response;
            eventArgs.Status = response.ResponseCodeEnum == SignUpReturnCode.eLogin_Success;
        }

        /// <summary>
        /// An empty attribute name is sent as null. On success the fetched attribute object is
        /// returned; on failure only Status and the response are set.
        /// </summary>
        private void OnGetUserAttribute(object sender, UserAttributeEventArgs eventArgs)
        {
            UserAttribute userAttrObject;
            string sAttributeName = null;

            if (!String.IsNullOrEmpty(eventArgs.AttributeName))
            {
                sAttributeName = eventArgs.AttributeName;
            }

            var authService = IoC.Resolve<IAuthenticationServices>(@"Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");
            authService.OAuthVersion = AuthenticationServices.OAuthAPIVersion.OAuthV3;
            SignUpResponse response = authService.GetAttribute(out userAttrObject, eventArgs.EncryptData, sAttributeName, eventArgs.QDBNotOpen, eventArgs.UserId);

            eventArgs.response = response;
            if (response.ResponseCodeEnum == SignUpReturnCode.eLogin_Success)
            {
                eventArgs.Status = true;
                eventArgs.UserAttributeData = userAttrObject;
            }
            else
            {
                eventArgs.Status = false;
            }
        }

        /// <summary>
        /// Treats eLogin_Success, or a response code whose integer value is 200, as success.
        /// </summary>
        private void OnSignInEvent(object sender, UpdateUserInfoEventArgs eventArgs)
        {
            var authService = IoC.Resolve<IAuthenticationServices>(@"Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");
            authService.OAuthVersion = AuthenticationServices.OAuthAPIVersion.OAuthV3;
            SignUpResponse response
                    = authService.SignInUser(
                    eventArgs.CurrentUsername,
                    authService.ConvertStringToSecureString(eventArgs.CurrentPassword));

            eventArgs.response = response;
            if (response.ResponseCodeEnum == SignUpReturnCode.eLogin_Success || (int)response.ResponseCodeEnum == 200)
            {
                eventArgs.bStatus = true;
            }
            else
            {
                eventArgs.bStatus = false;
            }
        }

        /// <summary>
        /// Builds a SignUpRequest from the fetched user profile. If the fetch fails, bStatus is
        /// false. If it succeeds but yields no profile, the handler returns without touching
        /// bStatus or the user data.
        /// </summary>
        private void OnUnmanagedGetUserInfo(object sender, GetUserInfoEventArgs eventArgs)
        {
            UserProfileInformation userProfileInformation = new UserProfileInformation();
            UPSRestClientService upsClientService = new UPSRestClientService();
            var getProfileStatus = upsClientService.GetUserProfileInformationRequest(out userProfileInformation);
            if (getProfileStatus)
            {
                if (userProfileInformation == null)
                {
                    return;
                }

                eventArgs.bStatus = true;
                SignUpRequest userInfo = new SignUpRequest();

                //Get user name
                if (!string.IsNullOrEmpty(userProfileInformation.Username))
                {
                    userInfo.Username = userProfileInformation.Username;
                }

                // Get user email address
                if (userProfileInformation.EmailInfo != null)
                {
                    // Uses the profile's email when present; otherwise the user name is sent as
                    // the primary email.
                    userInfo.EmailDetails.EmailID = userProfileInformation.EmailInfo.Address;
                    userInfo.EmailDetails.IsPrimary = userProfileInformation.EmailInfo.Primary;
                }
                else
                {
                    userInfo.EmailDetails.EmailID = userProfileInformation.Username;
                    userInfo.EmailDetails.IsPrimary = true;
                }

                //Get user phone number
                if (userProfileInformation.PhoneInfo != null)
                {
                    // A one-element phone array is created only if none exists. With no phone in
                    // the profile the array is set to null.
                    if (userInfo.PhoneDetails == null)
                    {
                        userInfo.PhoneDetails = new SignUpRequest.PhoneStruct[1];
                    }

                    userInfo.PhoneDetails[0].IsPrimary = userProfileInformation.PhoneInfo.Primary;
                    userInfo.PhoneDetails[0].PhoneNumber = userProfileInformation.PhoneInfo.Number;
                    userInfo.PhoneDetails[0].ID = userProfileInformation.PhoneInfo.ID;
                    userInfo.PhoneDetails[0].Type = userProfileInformation.PhoneInfo.Type;
                }
                else
                {
                    userInfo.PhoneDetails = null;
                }

                // Get user full name
                if (userInfo.FullNameDetails == null)
                {
                    userInfo.FullNameDetails = new SignUpRequest.FullNameStruct[1];
                }

                userInfo.FullNameDetails[0].GivenName = userProfileInformation.FirstName;
                userInfo.FullNameDetails[0].SurName = userProfileInformation.LastName;

                // Get user address
                if (userInfo.AddressDetails == null && userProfileInformation.AddressInfo != null)
                {
                    userInfo.AddressDetails = new SignUpRequest.AddressStruct[1];
                    userInfo.AddressDetails[0].ID = userProfileInformation.AddressInfo.ID;
                    userInfo.AddressDetails[0].Type = "MAIN";
                    userInfo.AddressDetails[0].Address1 = userProfileInformation.AddressInfo.Line1;
                    userInfo.AddressDetails[0].CityOrLocality = userProfileInformation.AddressInfo.City;
                    userInfo.AddressDetails[0].StateOrProvince = userProfileInformation.AddressInfo.State;
                    userInfo.AddressDetails[0].PostalCode = userProfileInformation.AddressInfo.ZipCode;
                    userInfo.AddressDetails[0].Country = userProfileInformation.AddressInfo.Country;
                    userInfo.AddressDetails[0].IsPrimary = userProfileInformation.AddressInfo.Primary;
                    userInfo.AddressDetails[0].DefaultBilling = userProfileInformation.AddressInfo.DefaultForBilling ? "yes" : "No";
                    userInfo.AddressDetails[0].DefaultShipping = userProfileInformation.AddressInfo.DefaultForShipping ? "yes" : "No";
                    // When the profile has neither a first nor a last name, the address's full
                    // name becomes the given name.
                    if (string.IsNullOrEmpty(userProfileInformation.FirstName) && string.IsNullOrEmpty(userProfileInformation.LastName))
                    {
                        userInfo.FullNameDetails[0].GivenName = userProfileInformation.AddressInfo.FullName;
                    }
                }

                eventArgs.UserInfoData = userInfo;
            }
            else
            {
                eventArgs.bStatus = false;
            }
        }

        /// <summary>
        /// Reports true only when the request for the given bill-pay user name succeeds.
        /// </summary>
        private void OnFISServiceRequest(object sender, FISInfoArgs e)
        {
            FISClientService client = new FISClientService();
            e.Result = false;
            if (client.ExportProductInformationFISRequest(e.billPayUserName) == true)
            {
                e.Result = true;
            }
        }

        /// <summary>
        /// Wraps the requested flow in SignupEventArgs so the overlay and its completion callback
        /// know the flow type.
        /// </summary>
        private void OnUserRegistrationIntroRequest(object sender, RegistrationIntroEventArgs e)
        {
            SignupEventArgs eventArgs = new SignupEventArgs { RegType = e.RegFlowEnum };
            UserControlContent = new RegistrationViewModel(qMenu.IsMobileEnabled(), eventArgs, OnRegistrationDialogInteractionComplete);
        }

        /// <summary>
        /// Runs the externally supplied close command, which must be set by then, removes any
        /// overlay, and hides the bell.
        /// </summary>
        private void OnCloseManagedWindowsRequest(object sender, EventArgs e)
        {
            CloseManagedWindowsCommand.Execute(null);
            if (UserControlContent != null)
            {
                UserControlContent = null;
            }

            this.showBellControl = false;
            RaisePropertyChanged(() => this.ShowBellControl);
        }

        private void OnShowAlertUpdate(object sender, EventArgs e)
        {
            // Clears the backing field without going through the property, then rebuilds the
            // alerts view model and opens the alerts window under its button.
            this.showUserControl = false;
            this.OnInitAlertsViewModel(sender, e);
            this.clickOnAlertUpdateButton();
        }

        /// <summary>
        /// Builds a new alerts view model each time, then copies its pending count and show
        /// decision into the bell properties and raises both.
        /// </summary>
        private void OnInitAlertsViewModel(object sender, EventArgs e)
        {
            this.m_alertsViewModel = new AlertWindowVm  (this);
            this.PendingUpdatesBellCounter = this.m_alertsViewModel.PendingUpdatesCount;
            RaisePropertyChanged(() => this.PendingUpdatesBellCounter);

            this.showBellControl = m_alertsViewModel.ShouldShow();
            RaisePropertyChanged(() => this.ShowBellControl);
        }

        /// <summary>
        /// Closes the window only if one is open, and clears the flag so ShowAlertsWindow can open
        /// another.
        /// </summary>
        private void OnCloseAlertsWindow(object sender, EventArgs e)
        {
            if (AlertWindowShown)
            {
                this.m_alertsWindow.Close();
                AlertWindowShown = false;
            }
        }

        /// <summary>
        /// Refreshes the bell from the existing alerts view model. Unlike OnInitAlertsViewModel it
        /// does not rebuild it, so the view model must already exist.
        /// </summary>
        public void UpdateBellCounter()
        {
            this.PendingUpdatesBellCounter = m_alertsViewModel.PendingUpdatesCount;
            this.showBellControl = m_alertsViewModel.ShouldShow();
            RaisePropertyChanged(() => this.ShowBellControl);
            RaisePropertyChanged(() => this.PendingUpdatesBellCounter);
        }

        private void OnUserRegistrationRequest(object sender, EventArgs eventArgs)
        {
            // Dim the window so that user can't make changes when the Registration/Sign In dialog is open.
            CQWAppManager.Instance().DimWindow(ManagedHandle, false);

            // First, we need to know, where was this event raised from, be it sync or whatever. We load the registration dialog in all these cases, but have some
            // specific processing based on where we are loading. So we need to distinguish the call first.
            SignupEventArgs args = eventArgs as SignupEventArgs;

            // Sync request for signup.
            if (args != null && args.Async)
            {
                // The asynchronous path posts the overlay creation to the current dispatcher, so
                // it runs after this method has already restored the window at its end. The posted
                // action therefore dims again, and OnRegistrationDialogInteractionComplete
                // restores the window for async requests.
                var action = new Action(delegate
                    {
                        // Dim the window so that user can't make changes when the Registration/Sign In dialog is open.
                        CQWAppManager.Instance().DimWindow(ManagedHandle, false);
                        UserControlContent = new RegistrationViewModel(qMenu.IsMobileEnabled(), eventArgs, OnRegistrationDialogInteractionComplete);
                    });

                Dispatcher.CurrentDispatcher.BeginInvoke(action);
            }
            else
            {
                // The synchronous path shows the overlay at once, and the restore call below runs
                // right after it.
                UserControlContent = new RegistrationViewModel(qMenu.IsMobileEnabled(), eventArgs, OnRegistrationDialogInteractionComplete);
            }

            CQWAppManager.Instance().DimWindow(ManagedHandle, true);
        }

        private void AccessibilityEnabled()
        {
            // Hides default Quicken UI, otherwise both UIs will show with the ctls duplicated.
            // Ideally CL at the C++ QW level should do the hiding of default UI, since if we get accessibility turned on after startup...
            // then we can't have a clean transition from default Quicken UI to the accessible UI.
            // for now keeping it like this
            IsMenuVisible = Visibility.Collapsed;
        }

        #endregion CAC event handling

        #region Buttons

        /// <summary>
        /// Closes the main window through the standard system command.
        /// </summary>
        private void OnWindowClose()
        {
            SystemCommands.CloseWindow(Application.Current.MainWindow);
        }

        private void OnWindowMinimize()
        {
            SystemCommands.MinimizeWindow(Application.Current.MainWindow);
        }

        /// <summary>
        /// Restoring first applies the stored width and height so the window returns to that size.
        /// Maximizing sets WindowState and then sends the system maximize command.
        /// </summary>
        private void OnWindowMaximize()
        {
            // If the window is maximized in the application, make the state normal
            if (Application.Current.MainWindow.WindowState == WindowState.Maximized)
            {
                Application.Current.MainWindow.Height = AppSettingsHelper.App_Size_Height;
                Application.Current.MainWindow.Width = AppSettingsHelper.App_Size_Width;
                Application.Current.MainWindow.WindowState = WindowState.Normal;
                SystemCommands.RestoreWindow(Application.Current.MainWindow);
            }
            else
            {
                // Maximize the window, WindowState property is used to maximize the window.
                Application.Current.MainWindow.WindowState = WindowState.Maximized;
                SystemCommands.MaximizeWindow(Application.Current.MainWindow);
            }
        }

        /// <summary>
        /// Closing and reopening through clickOnAlertUpdateButton places an open alerts window
        /// again, using the button's current screen location.
        /// </summary>
        public void ReAlignAlertsWindowIfNeeded()
        {
            if (AlertWindowShown)
            {
                this.m_alertsWindow.Close();
                AlertWindowShown = false;
                this.clickOnAlertUpdateButton();
            }
        }
        #endregion Buttons

        #region Windows Events

        /// <summary>
        /// Must run before anything that uses qMenu, menuManager or gestureManager. It creates them
        /// in that order, because both managers are built on qMenu.
        /// </summary>
        private void OnWindowLoadedCommandExecuted()
        {
            // Create the qmenu object, retrieve the menu and setup the menu items for the sliding menu
            qMenu = new QMenu();
            qMenu.MenuChange += this.OnMenuChanged;
            menuManager = new ApplicationMenuManager(qMenu);

            // Need to hide the Sliding menu if UIA is in front
            this.menuManager.AccessibilityEnabledHandler += this.AccessibilityEnabled;
            menuManager.CanShowStandardAndClassicMenu = true;
            menuManager.AddAdditionalMenuGenerationCallback(GenerateDebugMenus);
            menuManager.MenuChanged += this.OnMenuChangedEvent;

            // Create Gesture Object and setup from the menu structure
            gestureManager = new GlobalGestureManager(qMenu);
            gestureManager.GesturesChanged += OnGesturesChangedEvent;

            // Gestures are first collected from every menu item and its submenus. The lightbox and
            // debug gesture callbacks are then registered before BuildGestures.
            var allMenuItems = menuManager.MenuItems.SelectMany(x => menuManager.GetAllSubMenuItemsWithGestures(x));

            this.gestureManager.Gestures.AddRange(allMenuItems);

            gestureManager.AddAdditionalGestureGenerationCallback(AddClearLightboxGesture);
            gestureManager.AddAdditionalGestureGenerationCallback(AddDebugGestures);
            gestureManager.BuildGestures();

            // Registration wizards switch the menu on or off through this static event.
            RegistrationWizardBase.EnableDisableMenuEvent += this.OnEnableDisableMenuEvent;

            #region Set up the UCC Hosting area on MainWindow

            // Add 1 to our index for the rows so that the UCC is inserted below our embedded window.
            QuickenHostGridRow = 1;
            QuickenHostGridRowSpan = 3;

            #endregion

            // Go to initial state
            RaisePropertyChanged(() => this.ToggleButtonImage);
        }

        /// <summary>
        /// The toggle image depends on menu state, so it is refreshed whenever qMenu reports a
        /// change.
        /// </summary>
        private void OnMenuChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => this.ToggleButtonImage);
        }

        /// <summary>
        /// Adds a top-level Debug menu only when the debug-menu setting is on or a debugger is
        /// attached; it runs as an extra menu generation callback.
        /// </summary>
        private void GenerateDebugMenus()
        {
            if (AppSettingsHelper.ShowDebugMenu || System.Diagnostics.Debugger.IsAttached)
            {
                MenuItemViewModel debugMenu = new MenuItemViewModel(false) { MenuItemText = "Debug" };
                debugMenu.Children.AddRange(
                    new List<MenuItemViewModel>
                        {
                            new MenuItemViewModel(OnRemoveHostOffsetMenuItemExecuted, CanExecuteRemoveHostOffsetMenuItem) { MenuItemText = "Show Native Menus & Toolbar" },
                            new MenuItemViewModel(OnShowRestHelperCommandExecuted, CanExecuteShowRestHelperDialogCommand) { MenuItemText = "Show Rest Helper" },
                            new MenuItemViewModel(OnShowRegistrationDialogCommandExecuted, CanExecuteShowRegistrationDialogCommand) { MenuItemText = "Registration Test" },
                            new MenuItemViewModel(OnDimWindowCommandExecuted, CanExcecuteDimWindowCommand) { MenuItemText = "Dim Window Test" },
                            new MenuItemViewModel(OnSignOutCommandExecuted, CanExcecuteSignOutCommand) { MenuItemText = "SignOut - Invalidate Refresh and Access Tokens" },
                            new MenuItemViewModel(OnDeactivateCommandExecuted, CanExcecuteDeactivateCommand) { MenuItemText = "Deactivate Quicken - Delete All IAM tokens & data" },
                            new MenuItemViewModel(OnEnableMainWindowCommandExecuted, x => true) { MenuItemText = "Enable Main Window" },
                            new MenuItemViewModel(OnCloseWindowCommandExecuted, x => true) { MenuItemText = "Close Managed Windows" },
                            new MenuItemViewModel(OnRunTestsCommandExecuted, x => true) { Uid = 15600, MenuItemText = "Run Unit Tests" }
                        });

                this.menuManager.MenuItems.Add(debugMenu);
            }
        }

        /// <summary>
        /// Toggles DebugMode and mirrors the new value in the item's check mark.
        /// </summary>
        private void OnRemoveHostOffsetMenuItemExecuted(MenuItemViewModel menuItemViewModel)
        {
            this.DebugMode = !this.DebugMode;
            menuItemViewModel.IsChecked = this.DebugMode;
        }

        private bool CanExecuteRemoveHostOffsetMenuItem(MenuItemViewModel menuItemViewModel)
        {
            return true;
        }

        /// <summary>
        /// After the menu manager regenerates its items, gestures are added only for items not
        /// already in the list, so repeated regenerations do not duplicate them. The font size is
        /// also read again each time.
        /// </summary>
        private void OnMenuChangedEvent(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => this.MenuItems);
            var allMenuItems = menuManager.MenuItems.SelectMany(x => menuManager.GetAllSubMenuItemsWithGestures(x)).Where(x => !gestureManager.Gestures.Contains(x));

            this.gestureManager.Gestures.AddRange(allMenuItems);

            SetMenuFontSize();

            RaisePropertyChanged(() => this.GlobalGestures);
        }

        /// <summary>
        /// A null args object is ignored; otherwise the menu is enabled or disabled as the args
        /// request.
        /// </summary>
        private void OnEnableDisableMenuEvent(object sender, MenuEventArgs menuEventArgs)
        {
            if (menuEventArgs == null)
            {
                return;
            }

            this.IsMenuEnabled = menuEventArgs.EnableMenuItems;
        }

        private void OnGesturesChangedEvent(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => this.GlobalGestures);
        }

        private static bool CanExecuteWindowLoadedCommand()
        {
            return true;
        }

        /// <summary>
        /// Debug action; unlike the other dim calls in this class, it targets the unmanaged host
        /// handle.
        /// </summary>
        private void OnDimWindowCommandExecuted(MenuItemViewModel item)
        {
            // Dim the window.
            CQWAppManager.Instance().DimWindow(unmanagedHostHandle, false);
        }

        private bool CanExcecuteDimWindowCommand(MenuItemViewModel item)
        {
            return true;
        }

        private bool CanExcecuteSignOutCommand(MenuItemViewModel item)
        {
            return true;
        }

        private bool CanExcecuteDeactivateCommand(MenuItemViewModel item)
        {
            return true;
        }

        #endregion Windows Events

        #endregion Managed API event handling

        /// <summary>
        /// Does the accessibility stuff so that we can tab to the controls on the Managed side.
        /// </summary>
        private void DoAccessibilityStuffForIAM()
        {
        }

        private void DoAccessibilityStuffForMenu()
        {
        }

        #endregion Private Methods

        #region ICommand
        public DelegateCommand<Window> RenewNow { get; set; }

        public DelegateCommand<Window> Dismiss { get; set; }
        #endregion ICommand

        #region Internal methods

        /// <summary>
        /// Turns each header into one "key:value1,value2" string at the same index; for example,
        /// key "A" with values "x" and "y" becomes "A:x,y". A header with no values leaves its slot
        /// null, so the array length always equals the header count.
        /// </summary>
        private string[] ConvertAuthHeadersToStringArray(
            System.Net.WebHeaderCollection authHeaderCollection)
        {
            int nHeaders = authHeaderCollection.Count;
            string[] strHeadersArray = new string[nHeaders];

            for (int iHeader = 0; iHeader < nHeaders; iHeader++)
            {
                // Get key and value for a single header in the collection
                string HeaderKey = authHeaderCollection.GetKey(iHeader);
                string[] HeaderValues = authHeaderCollection.GetValues(HeaderKey);

                // Concatenate the values for a header into a comma separated string.
                string strHeaderValues = @"";
                if (HeaderValues != null && HeaderValues.Length > 0)
                {
                    for (int iHeaderValue = 0; iHeaderValue < HeaderValues.Length; iHeaderValue++)
                    {
                        strHeaderValues += HeaderValues[iHeaderValue];
                        if (iHeaderValue != HeaderValues.Length - 1)
                        {
                            strHeaderValues += @",";
                        }
                    }

                    // Set the header and its values into our string array.
                    string strHeader = HeaderKey + @":" + strHeaderValues;
                    strHeadersArray[iHeader] = strHeader;
                }
            }

            return strHeadersArray;
        }

        /// <summary>
        /// Requests auth headers from the service with false, converts them, and expects the first
        /// entry to be "Authorization:Bearer &lt;token&gt;". The Replace turns that entry into a
        /// query string, so "Authorization:Bearer abc" becomes "?bearer=abc". The string is
        /// appended to the renewal address and passed to Process.Start.
        /// </summary>
        private void OnRenewNow(Window parentWindow)
        {
            IAuthenticationServices authService = IoC.Resolve<IAuthenticationServices>(@"Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");

            System.Net.WebHeaderCollection authHeaders;

            // If we are renewing, then we need to render the IAM anyways as the user has not been signed in initially.
            authService.RequestAuthHeadersManaged(out authHeaders, false);
            string[] headers = ConvertAuthHeadersToStringArray(authHeaders);

            // An odd name, but we get the access token.
            string authToken = headers[0];
            authToken = authToken.Replace("Authorization:Bearer ", "?bearer=");

            // Figure out our endpoint
            IOAuthServices oauthservice = IoC.Resolve<IOAuthServices>(@"Intuit.Dalvevik.Services.Authentication.IOAuthServices");

            string endPoint = @"https://www.renewal.example" + authToken;

            // Launch the endpoint
            System.Diagnostics.Process.Start(endPoint);
        }

        /// <summary>
        /// Sets the height field to "0", posts to the alert service, clears its static state and
        /// raises the property. The getter then recomputes the height from the current subscription
        /// and alert state.
        /// </summary>
        private void OnDismiss(Window parentWindow)
        {
            subStatusHeight = "0";

            SubscriptionAlertClientService alertClient = new SubscriptionAlertClientService();
            alertClient.ExportProductInformationAlertServiceRequest(SubscriptionAlertClientConstants.HttpsMethod.Post);
            SubscriptionAlertClientService.Clean();
            RaisePropertyChanged(() => this.SubStatusHeight);
        }

        #endregion

        #region Private Members

        private IntPtr unmanagedHostHandle;

        /// <summary>
        /// Gets or sets the unmanaged window handle (hwnd). 
        /// </summary>
        /// <value>The native host handle.</value>
        public IntPtr UnmanagedHostHandle
        {
            get
            {
                return this.unmanagedHostHandle;
            }

            set
            {
                // The value also lands in a static field, so every gesture command sees whichever
                // handle was set last.
                this.unmanagedHostHandle = value;
                this.RaisePropertyChanged(() => this.UnmanagedHostHandle);

                // Share it with the commands that need it
                InputGestureViewModelBase.UnmanagedFrameHandle = value;
            }
        }

        private IntPtr managedHandle;

        /// <summary>
        /// Gets or sets the managed window handle (hwnd).
        /// </summary>
        /// <value>The managed window handle.</value>
        public IntPtr ManagedHandle
        {
            get
            {
                return this.managedHandle;
            }

            set
            {
                // Target of every DimWindow call in this class except the debug one, so it must be
                // set before any dialog or overlay flow runs. It is also copied into static fields
                // of the gesture base class and the registration wizard base.
                this.managedHandle = value;
                this.RaisePropertyChanged(() => this.ManagedHandle);

                // Share it with the commands that need it
                InputGestureViewModelBase.ManagedWindowHandle = value;
                RegistrationWizardBase.ManagedWindowHandle = value;
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Adds the clear lightbox gesture.
        /// </summary>
        private void AddClearLightboxGesture()
        {
            // Ctrl+Alt+F5 is always registered and runs OnClearLightboxCommandExecuted.
            List<GlobalGestureViewModel> clearLightboxList = new List<GlobalGestureViewModel>
                                                         {
                                                             new GlobalGestureViewModel(
                                                             OnClearLightboxCommandExecuted,
                                                             x => true)
                                                             {
                                                                 InputGestureKey =
                                                                     Key.F5,
                                                                 InputGestureModifier =
                                                                     ModifierKeys.Alt | ModifierKeys.Control
                                                             }
                                                         };

            gestureManager.Gestures.AddRange(clearLightboxList);
        }

        private void AddDebugGestures()
        {
            // Ctrl+Alt+C, which closes managed windows, is added only under the same debug
            // condition as the Debug menu.
            if (AppSettingsHelper.ShowDebugMenu || System.Diagnostics.Debugger.IsAttached)
            {
                List<GlobalGestureViewModel> debugList = new List<GlobalGestureViewModel>
                                                         {
                                                             new GlobalGestureViewModel(CloseManagedChildren, x => true)
                                                             {
                                                                 InputGestureKey =
                                                                     Key.C,
                                                                 InputGestureModifier =
                                                                     ModifierKeys.Alt | ModifierKeys.Control
                                                             }
                                                         };

                gestureManager.Gestures.AddRange(debugList);
            }
        }

        /// <summary>
        /// Does nothing unless the managed window is currently lightboxed; otherwise it lifts the
        /// dim and re-enables the window's input.
        /// </summary>
        private void OnClearLightboxCommandExecuted(GlobalGestureViewModel model)
        {
            bool bIsLightboxOn = NativeMethodsHelper.IsLightboxOn(this.ManagedHandle);
            if (!bIsLightboxOn)
            {
                return;
            }

            CQWAppManager.Instance().DimWindow(this.ManagedHandle, true);
            NativeMethodsHelper.EnableWindow(this.managedHandle, true);
        }

        private void CloseManagedChildren(GlobalGestureViewModel vm)
        {
            // The close command is assigned from outside and may not exist yet, so a missing
            // command is skipped.
            if (this.CloseManagedWindowsCommand != null)
            {
                this.CloseManagedWindowsCommand.Execute(null);
            }
        }

        #region Menu Item Helpers

        /// <summary>
        /// Reads UseLargeFonts from the ini file under the common application data folder. Only a
        /// value that parses to 1 gives 18. A value of 0, any other number, a missing key (read as
        /// "") or non-numeric text gives 12.
        /// </summary>
        private void SetMenuFontSize()
        {
            // Read and set the font size here
            string quickenIni = @"\Quicken\Config\Quicken.ini";
            string pathToConfigIni = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + quickenIni;
            IniParser iniReader = new IniParser(pathToConfigIni);
            string useLargeFonts = iniReader.Read("UseLargeFonts", "Quicken", "");
            int useLargeFontsInt;
            bool parsed = int.TryParse(useLargeFonts, out useLargeFontsInt);

            // 12 is default size, 18 for large font
            FontSize = (parsed && useLargeFontsInt == 1) ? 18 : 12;
        }

        #endregion

        /// <summary>
        /// These window-state properties read the main window on every get and raise nothing
        /// themselves, so this is called when the state changes to refresh their bindings.
        /// </summary>
        public void RaiseStateChangeEvents()
        {
            RaisePropertyChanged(() => this.MaximizeRestoreIcon);
            RaisePropertyChanged(() => this.MaximizeRestoreIconText);
            RaisePropertyChanged(() => this.MainWindowMaximized);
        }

        /// <summary>
        /// Raises no change notification itself; UpdateTitleBarBrush sets it and re-raises every
        /// property that depends on it.
        /// </summary>
        public bool Active { get; set; }

        /// <summary>
        /// Re-raises each brush and icon that has active and inactive variants.
        /// MaximizeRestoreIconText is left out because its text does not depend on Active.
        /// </summary>
        public void UpdateTitleBarBrush(bool active)
        {
            Active = active;

            RaisePropertyChanged(() => this.MainWindowTitleBarColor);
            RaisePropertyChanged(() => this.MainWindowTitleTextColor);
            RaisePropertyChanged(() => this.MaximizeRestoreIcon);
            RaisePropertyChanged(() => this.MainWindowMinimizeIcon);
            RaisePropertyChanged(() => this.MainWindowCloseIcon);
            RaisePropertyChanged(() => this.ToggleButtonImage);
            RaisePropertyChanged(() => this.SearchIcon);
            RaisePropertyChanged(() => this.QuickenHelpIcon);
        }
        public ICommand CloseManagedWindowsCommand
        {
            get
            {
                return this.closeManagedWindowsCommand;
            }

            set
            {
                this.closeManagedWindowsCommand = value;
                this.RaisePropertyChanged(() => this.CloseManagedWindowsCommand);
            }
        }

        public ICommand CleanupPreventClosureBehaviorCommand
        {
            get { return this.cleanupPreventClosureBehaviorCommand; }

            set
            {
                this.cleanupPreventClosureBehaviorCommand = value;
                this.RaisePropertyChanged(() => this.CleanupPreventClosureBehaviorCommand);
            }
        }

        /// <summary>
        /// Executes the externally supplied command, so that command must have been assigned before
        /// this is called.
        /// </summary>
        public void CleanupPreventClosureBehavior()
        {
            CleanupPreventClosureBehaviorCommand.Execute(null);
        }

        #endregion Helpers
    }
}
