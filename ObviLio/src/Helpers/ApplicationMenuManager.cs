/*
 * Builds the application's top-level menu as a tree of MenuItemViewModel objects and rebuilds it
 * whenever the QMenu raises MenuChange. GenerateMenu picks one of three layouts: a mini menu, a
 * standard menu or a full classic menu. It replaces MenuItems with a new collection, runs each
 * registered extra callback and then raises MenuChanged, so listeners must read MenuItems again
 * rather than keep an old reference. GetAllSubMenuItemsWithGestures walks any menu subtree to
 * collect the items whose keyboard shortcuts are active.
 */
using InsideQuicken;
using ObviLio.Extensions;
using ObviLio.Properties;
using ObviLio.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows;

namespace ObviLio.Helpers
{
    public partial class ApplicationMenuManager
    {
        public event EventHandler MenuChanged;
        public event EnableAccessibility AccessibilityEnabledHandler;
        /// <summary>
        /// Source of the menu mode and country checks; GenerateMenu re-reads it on every rebuild,
        /// and the constructor subscribes to its MenuChange event.
        /// </summary>
        private readonly QMenu _qMenu;
        /// <summary>
        /// Run in list order after each rebuild, once MenuItems holds the new collection and before
        /// MenuChanged is raised, so every callback sees the fresh menu.
        /// </summary>
        private readonly IList<Action> _additionalMenuCallbacks;
        private List<MenuItemViewModel> _printItemsChildren = new List<MenuItemViewModel>();
        private List<MenuItemViewModel> _recentlyOpenedFiles = new List<MenuItemViewModel>();

        //Home
        private List<MenuItemViewModel> _homeViewChildren = new List<MenuItemViewModel>();
        private List<MenuItemViewModel> _memorizedReportsandGraphsChildren = new List<MenuItemViewModel>();
        //Bill & Invoices
        private List<MenuItemViewModel> _billsViewChildren = new List<MenuItemViewModel>();
        private List<MenuItemViewModel> _billsTransferReminderChildren = new List<MenuItemViewModel>();
        private List<MenuItemViewModel> _billsInvoiceReminderChildren = new List<MenuItemViewModel>();
        //Spending
        private List<MenuItemViewModel> _spendingViewChildren = new List<MenuItemViewModel>();
        private List<MenuItemViewModel> _spendingAccounts = new List<MenuItemViewModel>();
        //Investing
        private List<MenuItemViewModel> _investingViewChildren = new List<MenuItemViewModel>();
        private List<MenuItemViewModel> _investingAccounts = new List<MenuItemViewModel>();
        //Planning
        private List<MenuItemViewModel> _planningViewChildren = new List<MenuItemViewModel>();
        //Property & Debt
        private List<MenuItemViewModel> _PropertyNDebtChildren = new List<MenuItemViewModel>();
        private List<MenuItemViewModel> _PropertyNDebtAccts = new List<MenuItemViewModel>();
        //Business
        private List<MenuItemViewModel> _businessViewsChildren = new List<MenuItemViewModel>();
        private List<MenuItemViewModel> _businessAccounts = new List<MenuItemViewModel>();
        //RPM
        private List<MenuItemViewModel> _RPMViewsChildren = new List<MenuItemViewModel>();
        private List<MenuItemViewModel> _RPMAccounts = new List<MenuItemViewModel>();
        //Mobile Account and Alerts
        private List<MenuItemViewModel> _mobileandAlertsViewsChildren = new List<MenuItemViewModel>();
        //Tip and tutorial
        private List<MenuItemViewModel> _tipsAndTutorialViewsChildren = new List<MenuItemViewModel>();
        //Addon
        private List<MenuItemViewModel> _addonServicesViewsChildren = new List<MenuItemViewModel>();


        //View->Investing
        private List<MenuItemViewModel> _investingAssetAllocationGuide = new List<MenuItemViewModel>();
        private List<MenuItemViewModel> _investingRRSPSummary = new List<MenuItemViewModel>();

        //View->Planning
        private List<MenuItemViewModel> _planningItemizedDeductionEstimator = new List<MenuItemViewModel>();
        private List<MenuItemViewModel> _planningTaxWithHoldingEstimator = new List<MenuItemViewModel>();
        private List<MenuItemViewModel> _planningWebTurboTax = new List<MenuItemViewModel>();
        //Transaction for Classic Menu
        private List<MenuItemViewModel> _transactionChildren = new List<MenuItemViewModel>();

        //Business for ENV files
        private List<MenuItemViewModel> _businessENVChildren = new List<MenuItemViewModel>();
        //Reports for ENV Files
        private List<MenuItemViewModel> _reportsENVChildren = new List<MenuItemViewModel>();

        /// <summary>
        /// InitializeManager subscribes to qMenu.MenuChange without a null check, so a null qMenu
        /// throws here. CanShowStandardAndClassicMenu is still false during this first GenerateMenu
        /// call, so the first menu built is always the mini menu.
        /// </summary>
        public ApplicationMenuManager(QMenu qMenu)
        {
            _qMenu = qMenu;
            _additionalMenuCallbacks = new List<Action>();
            InitializeManager();
        }

        /// <summary>
        /// A new collection is assigned on every rebuild instead of changing the old one in place,
        /// so a binding to the old instance does not see the change.
        /// </summary>
        public ObservableCollectionExt<MenuItemViewModel> MenuItems { get; private set; }

        /// <summary>
        /// Only read by GenerateMenu; changing it has no effect until the next rebuild.
        /// </summary>
        public bool CanShowStandardAndClassicMenu { get; set; }

        public static int ShowHideToolbarMenuId
        {
            get { return 6256; }
        }

        public static int ShowHideTabsMenuId
        {
            get { return 6252; }
        }

        /// <summary>
        /// Pre-order depth-first walk: a parent comes before its descendants. Children are searched
        /// even when the parent itself is left out, so a shortcut under a plain submenu is still
        /// found.
        /// </summary>
        public IList<MenuItemViewModel> GetAllSubMenuItemsWithGestures(MenuItemViewModel menuItem)
        {
            var allSubMenus = new List<MenuItemViewModel>();

            // All three conditions must hold: a modifier value, non-null gesture text and
            // UseGestureKeys set. An item with text but no modifier is skipped.
            if (menuItem.InputGestureModifier.HasValue && menuItem.InputGestureText != null && menuItem.UseGestureKeys)
            {
                allSubMenus.Add(menuItem);
            }

            foreach (var item in menuItem.Children)
            {
                allSubMenus.AddRange(GetAllSubMenuItemsWithGestures(item));
            }

            return allSubMenus;
        }

        protected virtual void RaiseMenuChanged()
        {
            // Copying the delegate to a local first means that a subscriber leaving between the
            // null check and the call cannot cause a null invocation.
            EventHandler handler = MenuChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void InitializeManager()
        {
            _qMenu.MenuChange += OnMenuInterfaceMenuChanged;
            GenerateMenu();
        }

        private void OnMenuInterfaceMenuChanged(object sender, EventArgs e)
        {
            GenerateMenu();
        }

        internal void GenerateMenu()
        {
            // Mini mode wins whenever the flag is false, whatever QMenu reports. For example, flag
            // false gives mini. Flag true with MiniMode true gives mini. Flag true with a null
            // _qMenu skips both QMenu checks and falls through to classic.
            if (!CanShowStandardAndClassicMenu || (_qMenu != null && _qMenu.MiniMode()))
            {
                MenuItems =
                    new ObservableCollectionExt<MenuItemViewModel>(GenerateMiniMenuItems());
            }
            else if (_qMenu != null && _qMenu.IsStandardMenu())
            {
                MenuItems =
                    new ObservableCollectionExt<MenuItemViewModel>(GenerateStandardMenuItems());
            }
            else
            {
                MenuItems =
                    new ObservableCollectionExt<MenuItemViewModel>(GenerateClassicMenuItems());
            }

            foreach (var action in _additionalMenuCallbacks)
            {
                action();
            }

            RaiseMenuChanged();
        }

        /// <summary>
        /// Only File and Help, in that order.
        /// </summary>
        private IEnumerable<MenuItemViewModel> GenerateMiniMenuItems()
        {
            var items = new List<MenuItemViewModel>
            {
                BuildFileMenu(),
                BuildHelpMenu()
            };
            return items;
        }

        /// <summary>
        /// Six top-level menus; the list order is the order they appear in the menu bar.
        /// </summary>
        private IEnumerable<MenuItemViewModel> GenerateStandardMenuItems()
        {
            var items = new List<MenuItemViewModel>()
            {
                BuildFileMenu(),
                BuildEditMenu(),
                BuildViewMenu(),
                BuildToolsMenu(),
                BuildReportsMenu(),
                BuildHelpMenu()
            };

            return items;
        }
        /// <summary>
        /// The full layout, with seventeen top-level menus shown in list order. It adds the section
        /// menus between Tools and Reports.
        /// </summary>
        private IEnumerable<MenuItemViewModel> GenerateClassicMenuItems()
        {
            var items = new List<MenuItemViewModel>()
            {
                BuildFileMenu(),
                BuildEditMenu(),
                BuildViewMenu(),
                BuildToolsMenu(),
                BuildHomeMenu(),
                BuildBillsMenu(),
                BuildSpendingMenu(),
                BuildInvestingMenu(),
                BuildPropertyAndDebtMenu(),
                _qMenu != null && _qMenu.Country_CA() ? BuildPlanningMenu_CA() : BuildPlanningMenu(),
                BuildBusinessMenu(),
                BuildRentalPropertyMenu(),
                BuildMobileAndAlertsMenu(),
                BuildTipsAndTutorialsMenu(),
                BuildAddonServicesMenu(),
                BuildReportsMenu(),
                BuildHelpMenu(),
            };

            return items;
        }
    }
}
