/*
 * Builds the view models for four top-level menus (Help, Tips and Tutorials, Add-on Services and
 * Spending) as trees of MenuItemViewModel. Each parent holds its entries in Children, in display
 * order. Most entries pair OnMenuItemExecuted with their own CanExecute predicate; some are built
 * with text and flags only and no handlers. Each builder creates a new root on every call and
 * hands it the shared SubMenuClosed callback. The two accessibility predicates read the _qMenu
 * field and write back the visibility of the item they are checking.
 */
using InsideQuicken;
using CyroLix;
using ObviLio.Extensions;
using ObviLio.Resources.Strings;
using ObviLio.Resources.Strings.Menus;
using ObviLio.ViewModels;
using ObviLio.Views;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace ObviLio.Helpers
{
    public partial class ApplicationMenuManager
    {
        #region Help Menu build
        /// <summary>
        /// Builds the Help root and its whole flat child list, separators included, in one pass.
        /// Nothing in this method reads application state, so whether an entry is usable later
        /// comes only from the predicate passed to its constructor, or from the defaults when none
        /// is given.
        /// </summary>
        MenuItemViewModel BuildHelpMenu()
        {
            // Unlike the Tips, Add-on and Spending roots, this root gets no execute handler or
            // predicate. It carries only its text, the SubMenuClosed callback and FireAlways =
            // true. Child entries without a handler pair, such as the F1 help, support and About
            // entries, are built the same way.
            MenuItemViewModel vm = new MenuItemViewModel(isSeparator: false, isVisible: true)
            {
                MenuItemText = MenuResources.HelpMenuItem,
                SubmenuClosedDelegate = SubMenuClosed,
                FireAlways = true
            };

            // AddRange keeps the array order, so entries appear top to bottom exactly as listed.
            // Entries built with isSeparator: true and no text sit between groups and carry
            // their own predicates, named as separators. Each one is placed directly above the
            // group it divides. Moving an item without its separator leaves a divider in the wrong
            // place.
            vm.Children.AddRange(new[] {
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteHelpGettingStartedGuideMenuItem, isSeparator: false, isVisible: true)
                {
                    // The Uids in this file are all distinct across the four menus. Entries with
                    // no Uid, such as the Spending submenu parents, are set up only with text and
                    // children. Separators take no Uid or text, only the handler pair.
                    Uid = 7749,
                    MenuItemText = MenuResources.Help_GettingStartedGuideMenuItem,

                },
                new MenuItemViewModel(isSeparator:false, isVisible: true)
                {
                    Uid = 7706,
                    MenuItemText = MenuResources.Help_GarmevoHelpMenuItem,
                    InputGestureModifier = ModifierKeys.None,
                    InputGestureKey = Key.F1,
                    FireAlways = true
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteHelpResetGuidanceMenuItem, isSeparator: false, isVisible: true)
                {
                    Uid = 7740,
                    MenuItemText = MenuResources.Help_ResetGuidanceMenuItem,
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteGarmevoLiveCommunityMenuItemSeparator, isSeparator: true, isVisible: true),
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteQuickenLiveCommunityMenuItem, isSeparator: false, isVisible: true)
                {
                    Uid = 7745,
                    MenuItemText = MenuResources.Help_GarmevoLiveCommunityMenuItem
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteCanadaMenuItemSeparator, isSeparator : true, isVisible: true),
                new MenuItemViewModel(isSeparator: false, isVisible: true)
                {
                    Uid = 7772,
                    MenuItemText = MenuResources.Help_GarmevoSupportMenuItem,
                    FireAlways = true
                },
                new MenuItemViewModel(OnEnableAccessibilityItemExecuted, CanExecuteEnableAccessibilityItemSeparator, isSeparator : true, isVisible: true),
                new MenuItemViewModel(OnEnableAccessibilityItemExecuted, CanExecuteEnableAccessibilityItem, isSeparator: false, isVisible: true)
                {
                    Uid = 117789,
                    MenuItemText = MenuResources.Help_EnableAccessibilityMenuItem
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteSanitizeDataFileMenuItemSeparator, isSeparator : true, isVisible: true),
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteSanitizeDataFileMenuItem, isSeparator: false, isVisible: true)
                {
                    Uid = 7055,
                    MenuItemText = MenuResources.Help_SanitizeDataFileMenuItem
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteScreenShareMenuItemSeperator, isSeparator : true, isVisible: true),
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteScreenShareMenuItem, isSeparator: false, isVisible: true)
                {
                    Uid = 7056,
                    MenuItemText = MenuResources.Help_ScreenShareMenuItem
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteCheckForUpdatesMenuItemSeparator, isSeparator : true, isVisible: true),
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteCheckForUpdatesMenuItem, isSeparator: false, isVisible: true)
                {
                    Uid = 7057,
                    MenuItemText = MenuResources.Help_CheckForUpdatesMenuItem,
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteCheckSubscriptionStatusMenuItemSeparator, isSeparator : true, isVisible: true),
                new MenuItemViewModel(OnMenuItemExecuted,CanExecuteCheckSubscriptionStatusMenuItem, isSeparator : false, isVisible: true)
                {
                    Uid = 7058,
                    MenuItemText = MenuResources.Help_CheckSubscriptionStatusMenuItem,

                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteActivateNewProductKeyMenuItemSeparator, isSeparator : true, isVisible: true),
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteActivateNewProductKeyMenuItem, isSeparator : false, isVisible: true)
                {
                    Uid = 7059,
                    MenuItemText = MenuResources.Help_ActivateNewProductKeyMenuItem,

                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteHelpPrivacyPreferencesMenuItemSeparator, isSeparator : true, isVisible: true),
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteHelpLogFilesMenuItem, isSeparator : false, isVisible: true)
                {
                    Uid = 7721,
                    MenuItemText = MenuResources.Help_LogFilesMenuItem,
                    FireAlways = true
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteHelpLogFilesMenuItem, isSeparator: true, isVisible : true),
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteHelpLogFilesMenuItem, isSeparator : false, isVisible: true)
                {
                    Uid = 7727,
                    MenuItemText = MenuResources.Help_ReportAProblemMenuItem,
                    FireAlways = true
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteHelpPrivacyPreferencesMenuItemSeparator, isSeparator : true, isVisible: true),
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteHelpPrivacyPreferencesMenuItem, isSeparator : false, isVisible: true)
                {
                    Uid = 7748,
                    MenuItemText = MenuResources.Help_PrivacyPreferencesMenuItem
                },
                new MenuItemViewModel(isSeparator :false, isVisible: true)
                {
                    Uid = 7704,
                    MenuItemText = MenuResources.Help_AboutGarmevoMenuItem,
                    FireAlways = true
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteMoreBusinessProductsMenuItem, isSeparator : true, isVisible: true),
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteMoreBusinessProductsMenuItem, isSeparator : false, isVisible: true)
                {
                    Uid = 7719,
                    MenuItemText = MenuResources.MoreBusinessProductsMenuItem,
                    FireAlways = true
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteDownloadLatestVersionMenuItem, isSeparator : false, isVisible: true)
                {
                    Uid = 7717,
                    MenuItemText = "_Download Latest Version"
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteRegisterGarmevoMenuItem, isSeparator : false, isVisible: true)
                {
                    Uid = 7806,
                    MenuItemText = "_Register Garmevo"
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteRegisterGarmevoMenuItemSeparator, isSeparator : true, isVisible: true),
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteUnlockOnlineServicesMenuItem, isSeparator : false, isVisible: true)
                {
                    Uid = 7720,
                    MenuItemText = MenuResources.UnlockOnlineServicesMenuItem
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteWhichGarmevoIsBestForYouMenuItem, isSeparator : false, isVisible: true)
                {
                    Uid = 7709,
                    MenuItemText = MenuResources.Help_WhichGarmevoIsBestForYouMenuItem
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteAddRetirementAndOtherPlanningToolsMenuItem, isSeparator : false, isVisible: true)
                {
                    Uid = 7754,
                    MenuItemText = MenuResources.Help_AddRetirementAndOtherPlanningToolsMenuItem
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteAddInvestingAndTaxToolsMenuItem, isSeparator : false, isVisible: true)
                {
                    Uid = 7755,
                    MenuItemText = MenuResources.Help_AddMoreInvestingAndTaxToolsMenuItem
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteAddRentalPropertyMenuItem, isSeparator : false, isVisible: true)
                {
                    Uid = 7753,
                    MenuItemText = MenuResources.Help_AddRentalPropertyToolsMenuItem
                },
                new MenuItemViewModel(OnMenuItemExecuted,CanExecuteUpgradeToGarmevoHomeNBusinessMenuItemSeparator,isSeparator: true,isVisible: true),
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteUpgradeToGarmevoHomeNBusinessMenuItem,  isSeparator: false, isVisible: true)
                {
                    Uid=7735,
                    MenuItemText = MenuResources.UpgradeToGarmevoHomeNBusinessMenuItem,
                    FireAlways=true

                },

                new MenuItemViewModel(OnMenuItemExecuted,CanExecuteEnvironmentMenu,isSeparator: true,isVisible: true),
                new MenuItemViewModel(OnMenuItemExecuted,CanExecuteProdEnvironmentMenu,isSeparator: false,isVisible: true)
                {
                    Uid=6713,
                    MenuItemText = "Production",
                     FireAlways=true
                },
                new MenuItemViewModel(OnMenuItemExecuted,CanExecuteQAEnvironmentMenu,isSeparator: false,isVisible: true)
                {
                    Uid=6714,
                    MenuItemText = "QA",
                    FireAlways=true
                },
                new MenuItemViewModel(OnMenuItemExecuted,CanExecuteStgEnvironmentMenu,isSeparator: false,isVisible: true)
                {
                    Uid=6715,
                    MenuItemText = "Stage",
                    FireAlways=true
                }
            });

            // The children are created and added in a single AddRange before this return, so
            // callers receive the tree complete and in its final order.
            return vm;
        }

        /// <summary>
        /// Predicate for the accessibility item. It writes IsVisible before returning it, so the
        /// same check that enables the item also hides it whenever _qMenu is null. Any value passed
        /// as isVisible to the constructor is replaced on the first evaluation.
        /// </summary>
        bool CanExecuteEnableAccessibilityItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null;
            // Returning the flag it has just stored keeps enabled and visible in step. Under this
            // predicate the item can never be shown but disabled.
            return obj.IsVisible;
        }

        /// <summary>
        /// The divider above the accessibility item needs CanShowStandardAndClassicMenu as well as
        /// a non-null _qMenu. For example, with _qMenu set and CanShowStandardAndClassicMenu false,
        /// the item predicate shows the item but this one hides its divider. The item then follows
        /// the entry above it with no line between them.
        /// </summary>
        bool CanExecuteEnableAccessibilityItemSeparator(MenuItemViewModel obj)
        {
            // The && short-circuits, so CanShowStandardAndClassicMenu is read first and the null
            // check on _qMenu runs only when it is true. Both must hold for the divider to appear.
            obj.IsVisible = CanShowStandardAndClassicMenu && (_qMenu != null);
            // As with the item predicate, visibility and the returned result are the same value.
            // This keeps the divider from staying on screen in a disabled state.
            return obj.IsVisible;
        }
        #endregion Help Menu build

        #region Tips and Tutorials Menu build
        /// <summary>
        /// Builds the Tips and Tutorials root with a single child. Unlike Help, the root carries
        /// OnMenuItemExecuted with CanExecuteTipsNTutorialsMenuItem, plus
        /// OnLoadTipsAndTutorialViews as its MenuLoadedDelegate.
        /// </summary>
        MenuItemViewModel BuildTipsAndTutorialsMenu()
        {
            // SubMenuClosed is shared with the other roots in this file, so any change to it
            // affects all four menus.
            MenuItemViewModel vm = new MenuItemViewModel(OnMenuItemExecuted, CanExecuteTipsNTutorialsMenuItem, isSeparator : false, isVisible: true)
            {
                MenuItemText = MenuResources.TipsNTutorialsMenuItem,
                MenuLoadedDelegate = OnLoadTipsAndTutorialViews,
                SubmenuClosedDelegate = SubMenuClosed
            };

            // 1. Go to Tips and Tutorials
            vm.Children.AddRange(new[] {
                new MenuItemViewModel(isSeparator: false, isVisible: true)
                {
                    // The only child has no handler or predicate of its own and is identified only
                    // by its Uid and text.
                    Uid = 6441,
                    MenuItemText = MenuResources.TipsNTutorials_GoToTipsNTutorialsMenuItem,
                },
            });
            // A new root is created on each call, so building this menu twice yields two separate
            // trees rather than one shared instance.
            return vm;
        }
        #endregion Tips and Tutorials Menu build

        #region AddonServices Menu build
        /// <summary>
        /// Builds the Add-on Services root the same way as Tips and Tutorials: a root with its own
        /// execute pair and load callback, and one child.
        /// </summary>
        MenuItemViewModel BuildAddonServicesMenu()
        {
            // OnLoadAddonServicesViews is attached as MenuLoadedDelegate, and
            // CanExecuteAddonServicesMenuItem guards the root itself rather than its child.
            MenuItemViewModel vm = new MenuItemViewModel(OnMenuItemExecuted, CanExecuteAddonServicesMenuItem, isSeparator : false, isVisible: true)
            {
                MenuItemText = MenuResources.AddonServicesMenuItem,
                MenuLoadedDelegate = OnLoadAddonServicesViews,
                SubmenuClosedDelegate = SubMenuClosed
            };

            // 1. Go to Add-on Services
            vm.Children.AddRange(new[] {
                new MenuItemViewModel(isSeparator: false, isVisible: true)
                {
                    // Like the Tips child, this entry gets no handler pair of its own. Its Uid is
                    // the only field besides its text.
                    Uid = 6476,
                    MenuItemText = MenuResources.AddonServices_GoToAddonServicesMenuItem,
                },
            });

            // The root is returned with its one child already in place.
            return vm;
        }
        #endregion AddonServices Menu build

        #region Spending Menu build
        /// <summary>
        /// Builds the Spending root with five children in this order: Go to Spending, a separator,
        /// and three submenus. The first submenu's entries come from a local list; the other two
        /// come from report builders.
        /// </summary>
        MenuItemViewModel BuildSpendingMenu()
        {
            // The root carries OnLoadSpendingViews and SubMenuClosed. The trailing comma after
            // SubmenuClosedDelegate is allowed in a C# object initializer.
            MenuItemViewModel vm = new MenuItemViewModel(OnMenuItemExecuted, CanExecuteSpendingMenuItem, isSeparator : false, isVisible: true)
            {
                MenuItemText = MenuResources.SpendingMenuItem,
                MenuLoadedDelegate = OnLoadSpendingViews,
                SubmenuClosedDelegate = SubMenuClosed,
            };

            // The accounts submenu's three entries are collected into a List first and then
            // assigned to the Children of the Spending & Savings Accounts parent below. Its last
            // entry is a separator whose visibility rules live in
            // CanExecuteAccountMenuChilderSeparator.
            var childeren = new List<MenuItemViewModel>(new[] {

                new MenuItemViewModel(isSeparator: false, isVisible: true)
                {
                    // InputGestureModifier and InputGestureKey together give Account List the
                    // Ctrl+A gesture. Help uses the same pair with ModifierKeys.None to get a bare
                    // F1.
                    Uid = 7301,
                    MenuItemText = MenuResources.AccountListMenuItem,
                    InputGestureModifier = ModifierKeys.Control,
                    InputGestureKey = Key.A
                },
                new MenuItemViewModel(isSeparator: false, isVisible: true)
                {
                    Uid = 7275,
                    MenuItemText = MenuResources.AddAccountMenuItem
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteAccountMenuChilderSeparator, isSeparator : true, isVisible: true),
            });

            // BuildSpendingReportsMenu and BuildBankingReportsMenu are called here, while the
            // Spending tree is being built, so each BuildSpendingMenu call runs both builders
            // once. Their results must be assignable to Children. The separator after Go to
            // Spending has no predicate of its own, unlike the separators in the Help menu.
            vm.Children.AddRange(new[] {

                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteSpending_GoToSpendingMenuItem, isSeparator : false, isVisible: true)
                {
                    // Go to Spending is the only direct child here with its own execute pair. The
                    // three submenu parents have no Uid and act as containers; the accounts parent
                    // also adds OnLoadSpendingAccts as its MenuLoadedDelegate.
                    Uid = 7262,
                    MenuItemText = MenuResources.Spending_GoToSpendingMenuItem,
                },
                new MenuItemViewModel(isSeparator : true, isVisible: true),
                new MenuItemViewModel(isSeparator: false, isVisible: true)
                {
                    MenuItemText = MenuResources.Spending_SpendingNSavingsAccountsMenuItem,
                    Children = childeren,
                    MenuLoadedDelegate = OnLoadSpendingAccts

                },
                new MenuItemViewModel(isSeparator: false, isVisible: true)
                {

                    MenuItemText = MenuResources.Spending_SpendingReportsMenuItem,
                    Children = BuildSpendingReportsMenu()
                } ,
                new MenuItemViewModel(isSeparator: false, isVisible: true)
                {
                    MenuItemText = MenuResources.Spending_BankingReportsMenuItem,
                    Children = BuildBankingReportsMenu()
                }
            });
            // Returns the Spending root with all five direct children and their nested submenus
            // attached.
            return vm;
        }
        #endregion Spending Menu build
    }
}
