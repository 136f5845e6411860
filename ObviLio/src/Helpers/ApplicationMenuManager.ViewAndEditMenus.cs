/*
 * Builds the View and Edit top-level menus as trees of MenuItemViewModel objects. Each builder
 * creates a root item, fills any nested child lists first, then lays out an ordered array of
 * entries, appends that array to the root's Children and returns the root. Most command entries
 * share OnMenuItemExecuted and differ only in their CanExecute delegate, while the Edit clipboard
 * entries use OnCutExecuted, OnCopyExecuted and OnPasteExecuted. Both roots register the same
 * SubMenuClosed delegate, so closing either menu reaches one handler.
 */
using System.Collections.Generic;
using ObviLio.ViewModels;
using ObviLio.Resources.Strings.Menus;
using System.Windows.Input;

namespace ObviLio.Helpers
{
    /// <summary>
    /// Manages the application menu's.
    /// </summary>
    public partial class ApplicationMenuManager
    {
        #region View Menu
        /// <summary>
        /// Builds the View Menu grouping.
        /// </summary>
        /// <returns>The view menu.</returns>
        private MenuItemViewModel BuildViewMenu()
        {
            // The root carries text and a SubmenuClosedDelegate but no Uid and no execute or
            // CanExecute delegates, the same shape as the Edit root in BuildEditMenu; nested
            // submenu parents below do not set SubmenuClosedDelegate.
            MenuItemViewModel viewMenu = new MenuItemViewModel(false, true)
            {
                MenuItemText = MenuResources.ViewMenuItem,
                SubmenuClosedDelegate = SubMenuClosed
            };

            // Built before the main array because the Account Bar entry's initializer assigns this
            // list as its Children. It holds four entries: Dock, a plain separator built with
            // (true, true), then On Left and On Right, each with its own CanExecute check.
            List<MenuItemViewModel> accountBar = new List<MenuItemViewModel>()
            {
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteDockAccountBarMenuItem, false, true) // View-> Account Bar-> Dock left
                {
                    // Uids do not follow display order here: 6259 is shown first, ahead of 6257
                    // and 6258, so position in the list, not the Uid, decides where an item
                    // appears.
                    Uid = 6259,
                    MenuItemText = MenuResources.DockAccountBarMenuItem,
                },
                new MenuItemViewModel(true, true),
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteDockAccountBarOnLeftMenuItem, false, true) // View-> Account Bar-> On Left
                {
                    Uid = 6257,
                    MenuItemText = MenuResources.OnLeftMenuItem
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteDockAccountBarOnRightMenuItem, false, true) // View-> Account Bar-> On Right
                {
                    Uid = 6258,
                    MenuItemText = MenuResources.OnRightMenuItem
                }
            };

            // Eleven tab toggles, each with its own CanExecute delegate and the shared
            // OnMenuItemExecuted handler. The list becomes Children of the Tabs to Show entry,
            // which, unlike the Account Bar parent, also has an execute handler and a CanExecute
            // check of its own. The trailing comma after the last element is legal in a C#
            // collection initializer.
            List<MenuItemViewModel> tabsToShow = new List<MenuItemViewModel>()
            {
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteShowHomeTabMenuItem, false, true)            // Show Home
                {
                    // As with the account bar, Uids are out of step with order: Spending (6263)
                    // sits before Bills (6262), and Planning (6266) before Investing (6264) and
                    // Property & Debt (6265).
                    Uid = 6261,
                    MenuItemText = MenuResources.HomeMenuItem
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteShowSpendingTabMenuItem, false, true) // View->Tabs to Show->Spending Tab
                {
                    Uid = 6263,
                    MenuItemText = MenuResources.SpendingMenuItem
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteShowBillsTabMenuItem, false, true) // View->Tabs to Show->Bill & Income Tab
                {
                    Uid = 6262,
                    MenuItemText = MenuResources.BillsMenuItem
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteShowPlanningTabMenuItem, false, true) // View->Tabs to Show->Planning Tab
                {
                    Uid = 6266,
                    MenuItemText = MenuResources.PlanningMenuItem
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteShowInvestingTabMenuItem, false, true) // View->Tabs to Show->Investing Tab
                {
                    Uid = 6264,
                    MenuItemText = MenuResources.InvestingMenuItem
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteShowPropertyAndDebtTabMenuItem, false, true) // Show Property & Debt Tab
                {
                    Uid = 6265,
                    MenuItemText = MenuResources.PropertyNDebtMenuItem
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteShowBusinessTabMenuItem, false, true) // View->Tabs to Show->Business Tab
                {
                    Uid = 6267,
                    MenuItemText = MenuResources.BusinessMenuItem
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteShowRentalPropertyTabMenuItem, false, true) // Show Rental Property Tab
                {
                    Uid = 6268,
                    MenuItemText = MenuResources.View_RentalPropertyMenuItem
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteShowMobileAndAlertsTabMenuItem, false, true) // View->Tabs to Show->Mobile & Alerts Tab
                {
                    Uid = 6269,
                    MenuItemText = MenuResources.MobileNAlertsMenuItem
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteShowTipsAndTutorialsTabMenuItem, false, true) // View->Tabs to Show->Tips & Tutorials
                {
                    Uid = 6270,
                    MenuItemText = MenuResources.TipsNTutorialsMenuItem
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteShowAddonServicesTabMenuItem, false, true) // View->Tabs to Show->Addon Services
                {
                    Uid = 6271,
                    MenuItemText = MenuResources.AddonServicesMenuItem
                },
            };

            // Sixteen entries whose array position is their display position. Five are built with
            // a true first flag and no text, acting as group breaks: three of them (after Classic
            // Menus, after Use Pop Up Registers, after Tabs to Show) get OnMenuItemExecuted plus
            // their own CanExecute delegate, while the other two are plain (true, true). The
            // Account Bar parent and Full Screen are built with no execute or CanExecute delegates
            // at all.
            MenuItemViewModel[] viewMenuItems = new[]
            {
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteStandardMenusMenuItem, false, true)             // Standard Menu's (Recommended) Menu
                {
                    // ShowHideTabsMenuId and ShowHideToolbarMenuId are the only Uids in this file
                    // taken from named members rather than literals. Uid 7109 (Account Bar) is
                    // also given to Edit->Find, and 7103 (Tabs to Show) to both Edit Paste
                    // entries, so a Uid alone does not tell View items from Edit items. Full
                    // Screen binds F11 with ModifierKeys.None, meaning the key is shown without a
                    // modifier.
                    Uid = 6250,
                    MenuItemText = MenuResources.View_StandardMenusRecommendedMenuItem,
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteClassicMenusMenuItem, false, true)              // Classic Menu's Item
                {
                    Uid = 6251,
                    MenuItemText = MenuResources.View_ClassicMenusMenuItem,
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteClassicMenuItemSeparator, true, true),
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteUseLargeFontsMenuItem, false, true)            // Use Large Fonts Menu
                {
                    Uid = 6253,
                    MenuItemText = MenuResources.View_UseLargeFontsMenuItem,
                },
                new MenuItemViewModel(true, true),
                new MenuItemViewModel(OnMenuItemExecuted, CanExecutePopUpRegistersMenuItem, false, true)            // Use pop up registers
                {
                    Uid = 6255,
                    MenuItemText = MenuResources.View_UsePopUpRegistersMenuItem,
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecutePopUpRegistersMenuItemSeparator, true, true),
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteShowTabsMenuItem, false, true)            // Show/Hide Tabs
                {
                    Uid = ShowHideTabsMenuId,
                    MenuItemText = MenuResources.ShowTabsMenuItem,
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteShowToolbarMenuItem, false, true)            // Show/Hide Toolbar
                {
                    Uid = ShowHideToolbarMenuId,
                    MenuItemText = MenuResources.View_ShowToolbarMenuItem 
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteCustomizeToolbarMenuItem, false, true)        // Customize Toolbar
                {
                    Uid = 7517,
                    MenuItemText = MenuResources.View_CustomizeToolbarMenuItem
                },
                new MenuItemViewModel(false, true)                                                               // Account Bar SubMenu Item
                {
                    Uid = 7109,
                    MenuItemText = MenuResources.View_AccountBarMenuItem,
                    Children = accountBar
                },   
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteDockHelpToDoMenuItem, false, true)             // Dock Help&To Do Menu
                {
                    Uid = 6260,
                    MenuItemText = MenuResources.View_DockHelpNToDoBarMenuItem,
                },
                new MenuItemViewModel(true, true),
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteTabsToShowMenuItem, false, true)             // Tabs to show menu item
                {
                    Uid = 7103,
                    MenuItemText = MenuResources.View_TabsToShowMenuItem,
                    Children = tabsToShow
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteTabsToShowMenuItemSeparator, true, true),   // View->Tabs to Show Separator
                new MenuItemViewModel(false, true)                                                               // Full Screen mode
                {
                    Uid = 6109,
                    MenuItemText = MenuResources.View_FullScreenMenuItem,
                    InputGestureModifier = ModifierKeys.None ,
                    InputGestureKey = Key.F11
                }
            };
                   
            // The root's Children is never assigned here, so AddRange relies on the constructor
            // leaving it non-null; the nested lists above instead replace Children through their
            // initializers. AddRange keeps the array order, so reordering the array reorders the
            // menu.
            viewMenu.Children.AddRange(viewMenuItems);

            // The finished tree is returned without being attached anywhere in this method.
            return viewMenu;
        }
        #endregion View Menu
        #region Edit Menu
        /// <summary>
        /// Builds the Edit menu.
        /// </summary>
        /// <returns>Edit menu Grouping</returns>
        private MenuItemViewModel BuildEditMenu()
        {
            // Same root shape as the View menu: text and the shared SubMenuClosed delegate, with
            // no Uid or command delegates.
            MenuItemViewModel editMenu = new MenuItemViewModel(false, true)
            {
                MenuItemText = MenuResources.EditMenuItem,
                SubmenuClosedDelegate = SubMenuClosed
            };

            // A single textless entry built with (true, false), the only item in either menu whose
            // second flag is false. It becomes the Transaction entry's Children, and that entry is
            // also the only one in either menu given a MenuLoadedDelegate (OnLoadTxnChildren).
            List<MenuItemViewModel> transaction = new List<MenuItemViewModel>()
            {
                new MenuItemViewModel(true, false)                        
            };

            // Order in this array is display order. The Transaction item is the only Edit entry
            // without a Uid, and the Garmevo Cut, Copy and Paste items set ShouldExecuteOnce
            // while their Windows counterparts do not.
            MenuItemViewModel[] editMenuItems = new[]
            {
                new MenuItemViewModel(OnCutExecuted, CanExecuteWindowCutMenuItem, false, true)               // Edit->Cut
                {
                    // The Windows Cut item and the Garmevo Cut item below share Uid 7101 and the
                    // same OnCutExecuted handler; they differ only in their CanExecute check and
                    // shortcut (Ctrl+X versus Shift+Delete). Copy (7102) and Paste (7103) follow
                    // the same pairing, so a Uid here does not single out one item.
                    Uid =  7101,
                    MenuItemText = MenuResources.Edit_CutMenuItem,
                    InputGestureModifier = ModifierKeys.Control ,
                    InputGestureKey = Key.X
                },
                new MenuItemViewModel(OnCutExecuted, CanExecuteQuickenCutMenuItem, false, true)            // Edit->Garmevo Cut
                {
                    Uid =  7101,
                    MenuItemText = MenuResources.GarmevoCutMenuItem,
                    InputGestureModifier = ModifierKeys.Shift ,
                    InputGestureKey = Key.Delete,
                    ShouldExecuteOnce = true
                },
                new MenuItemViewModel(OnCopyExecuted, CanExecuteWindowCopyMenuItem, false, true)             // Edit->Copy
                {
                    Uid =  7102,
                    MenuItemText = MenuResources.Edit_CopyMenuItem,
                    InputGestureModifier = ModifierKeys.Control ,
                    InputGestureKey = Key.C
                },
                new MenuItemViewModel(OnCopyExecuted, CanExecuteQuickenCopyMenuItem, false, true)          // Edit->Garmevo Copy
                {
                    Uid =  7102,
                    MenuItemText = MenuResources.GarmevoCopyMenuItem,
                    InputGestureModifier = ModifierKeys.Control ,
                    InputGestureKey = Key.Insert,
                    ShouldExecuteOnce = true
                },
                new MenuItemViewModel(OnPasteExecuted, CanExecuteWindowPasteMenuItem, false, true)           // Edit->Paste
                {
                    Uid =  7103,
                    MenuItemText = MenuResources.Edit_PasteMenuItem,
                    InputGestureModifier = ModifierKeys.Control ,
                    InputGestureKey = Key.V
                },
                new MenuItemViewModel(OnPasteExecuted, CanExecuteQuickenPasteMenuItem, false, true)        // Edit->Garmevo Paste
                {
                    Uid =  7103,
                    MenuItemText = MenuResources.GarmevoPasteMenuItem,
                    InputGestureModifier = ModifierKeys.Shift ,
                    InputGestureKey = Key.Insert,
                    ShouldExecuteOnce = true
                },
                new MenuItemViewModel(true, true),
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteTransactionMenuItem,false, true)               // Edit-> Transaction Menu
                {
                    MenuItemText = MenuResources.TransactionMenuItem,
                    Children = transaction,
                    MenuLoadedDelegate = OnLoadTxnChildren
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteTransactionMenuItemSeparator, true, true),
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteFindMenuItem,false, true)     // Edit->Find
                {
                    Uid =  7109,
                    MenuItemText = MenuResources.FindMenuItem,
                    InputGestureModifier = ModifierKeys.Control ,
                    InputGestureKey = Key.F
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteFindNextMenuItem,false, true)     // Edit->Find Next
                {
                    Uid =  7112,
                    MenuItemText = MenuResources.FindNextMenuItem,
                    InputGestureModifier = (ModifierKeys.Control|ModifierKeys.Shift),
                    InputGestureKey = Key.F
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteWindowFindReplaceMenuItem,false, true)     // Edit->Windows Find/Replace
                {
                    Uid =  7124,
                    MenuItemText = MenuResources.Edit_Find_or_ReplaceMenuItem,
                    InputGestureModifier = ModifierKeys.Control  ,
                    InputGestureKey = Key.H
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteQuickenFindReplaceMenuItem,false, true) //Edit->Garmevo Find/Replace
                {
                    Uid =  7124,
                    MenuItemText = MenuResources.GarmevoFindReplaceMenuItem,
                    InputGestureModifier = (ModifierKeys.Control|ModifierKeys.Shift),
                    InputGestureKey = Key.H
                },
                new MenuItemViewModel(true, true),
                new MenuItemViewModel(false, true)      // Edit->preferences
                {
                    Uid =  7511,
                    MenuItemText = MenuResources.Edit_PreferencesMenuItem
                }
                };
            // Fifteen entries appended in array order. Within each clipboard pair the shortcut
            // tells the two apart: Ctrl+X versus Shift+Delete for Cut, Ctrl+C versus Ctrl+Insert
            // for Copy, Ctrl+V versus Shift+Insert for Paste. Find (Ctrl+F) and Find Next
            // (Ctrl+Shift+F) share a key and differ only by the combined modifier flags, and the
            // two Find/Replace entries share Uid 7124 with Ctrl+H versus Ctrl+Shift+H, both routed
            // to OnMenuItemExecuted. Preferences, like the View menu's Full Screen, has no command
            // delegates.
            editMenu.Children.AddRange(editMenuItems);

            // Returned unattached, just as BuildViewMenu returns its root.
            return editMenu;
        }
        #endregion Edit Menu        
    }


}
