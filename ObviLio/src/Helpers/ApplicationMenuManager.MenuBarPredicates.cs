/*
 * Menu-item predicates for the application menu manager. Each one takes the MenuItemViewModel
 * being evaluated and may set its IsVisible and/or IsChecked from queries on the shared _qMenu
 * field. It then returns the bool that decides whether the item can run. Almost every _qMenu query
 * sits behind a leading _qMenu != null test in an && chain, so short-circuiting keeps a missing
 * _qMenu from being dereferenced and makes hidden, unchecked and disabled the default. Most
 * predicates return true unconditionally and express their rule only through visibility; those
 * that gate execution mainly test IsInCriticalCode, AnyAccountExist, edit-field and clipboard
 * state, or a per-tab enabled flag. Because the item's properties are written only while a
 * predicate runs, visibility and check marks follow _qMenu state only as often as the predicates
 * are re-evaluated.
 */
using System.Windows;
using InsideQuicken;
using Intuit.Dalvevik.Map.Helpers;
using QuickenInteropNS;
using ObviLio.ViewModels;

namespace ObviLio.Helpers
{
    public partial class ApplicationMenuManager
    {
        #region - File Menu
        #region - File Menu / File Taxes Online With TurboTax
        /// <summary>
        /// Shown only when all three hold: non-null _qMenu, Country_CA and BasicVersion. The return
        /// is always true, so this item is never disabled and visibility alone decides whether it
        /// can be used.
        /// </summary>
        private bool CanExecuteFileTaxesOnlineWithTurboTaxMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.Country_CA() && _qMenu.BasicVersion();
            return true;
        }
        #endregion.

        /// <summary>
        /// Visibility follows IsTrackingUsageEnabled; the item is never disabled, so whenever it is
        /// visible it can run.
        /// </summary>
        private bool CanExecuteUsageTrackingMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.IsTrackingUsageEnabled();
            return true;
        }
        #endregion

        #region - Edit Menu
        #region - Edit Menu / Find & Replace
        /// <summary>
        /// Find &amp; Replace comes as a pair split on IsKeyMapState1: this variant shows when it
        /// is true and the sibling below when it is false. With a non-null _qMenu exactly one of
        /// the two is visible; with a null _qMenu both are hidden.
        /// </summary>
        private bool CanExecuteWindowFindReplaceMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.IsKeyMapState1();
            return true;
        }

        /// <summary>
        /// Mirror of the variant above with the key-map test negated; it is never disabled.
        /// </summary>
        private bool CanExecuteQuickenFindReplaceMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && !_qMenu.IsKeyMapState1();
            return true;
        }
        #endregion.

        #region - Edit Menu / Cut
        /// <summary>
        /// Visibility follows the key-map split, but enablement is shared by both Cut variants. The
        /// focus must be on an edit field and registers must not be in pop-up mode. IsOnEditField
        /// is read before the null test, so it is evaluated even when _qMenu is null, but the
        /// result is still false in that case.
        /// </summary>
        private bool CanExecuteWindowCutMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.IsKeyMapState1();
            return NativeClipboardHelper.IsOnEditField && _qMenu != null && !_qMenu.IsRegisterPopup();
        }

        /// <summary>
        /// Same enablement rule as the Window variant; only the visibility test is negated, so the
        /// pair never shows together.
        /// </summary>
        private bool CanExecuteQuickenCutMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && !_qMenu.IsKeyMapState1();
            return NativeClipboardHelper.IsOnEditField && _qMenu != null && !_qMenu.IsRegisterPopup();
        }
        #endregion.

        #region - Edit Menu / Copy
        /// <summary>
        /// Copy repeats the Cut rules exactly: key-map split for visibility, edit-field focus and
        /// no pop-up register for enablement.
        /// </summary>
        private bool CanExecuteWindowCopyMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.IsKeyMapState1();
            return NativeClipboardHelper.IsOnEditField && _qMenu != null && !_qMenu.IsRegisterPopup();
        }

        /// <summary>
        /// Quicken-side Copy; its enablement matches the Window-side Copy, so switching key maps
        /// never changes whether Copy can run.
        /// </summary>
        private bool CanExecuteQuickenCopyMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && !_qMenu.IsKeyMapState1();
            return NativeClipboardHelper.IsOnEditField && _qMenu != null && !_qMenu.IsRegisterPopup();
        }
        #endregion.

        #region - Edit Menu / Paste
        /// <summary>
        /// Paste adds Clipboard.ContainsText() ahead of the Copy conditions. For example, with the
        /// focus on an edit field but an image on the clipboard, Paste is disabled. Because the
        /// clipboard test comes first, the clipboard is queried on every evaluation, even when
        /// _qMenu is null.
        /// </summary>
        private bool CanExecuteWindowPasteMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.IsKeyMapState1();
            return Clipboard.ContainsText() && NativeClipboardHelper.IsOnEditField && _qMenu != null &&
                   !_qMenu.IsRegisterPopup();
        }

        /// <summary>
        /// Quicken-side Paste with the same clipboard-first enablement as the Window variant; only
        /// visibility differs.
        /// </summary>
        private bool CanExecuteQuickenPasteMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && !_qMenu.IsKeyMapState1();
            return Clipboard.ContainsText() && NativeClipboardHelper.IsOnEditField && _qMenu != null &&
                   !_qMenu.IsRegisterPopup();
        }
        #endregion.

        #endregion

        #region - Tools Menu
        #region - Tools Menu / Reconciliation Report
        /// <summary>
        /// Leaves visibility and check state untouched and only gates execution on AnyAccountExist;
        /// with a null _qMenu it is disabled.
        /// </summary>
        private bool CanExecuteReconciliationReportMenuItem(MenuItemViewModel arg)
        {
            return _qMenu != null && _qMenu.AnyAccountExist();
        }
        #endregion
        #endregion

        #region - View Menu

        #region - View Menu / Sidebar
        /// <summary>
        /// Only the check mark is driven here, from IsSidebarDock. The item stays enabled and its
        /// visibility is not written.
        /// </summary>
        private bool CanExecuteDockHelpToDoMenuItem(MenuItemViewModel obj)
        {
            obj.IsChecked = _qMenu != null && _qMenu.IsSidebarDock();
            return true;
        }
        #endregion

        #region - View Menu / Tabs to Show
        /// <summary>
        /// The Tabs to Show item and its separator below use the same BasicVersion test, so they
        /// appear and disappear together.
        /// </summary>
        private bool CanExecuteTabsToShowMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.BasicVersion();
            return true;
        }

        /// <summary>
        /// Kept in step with the item above; if the two tests diverged, the menu would show a stray
        /// separator or lose one.
        /// </summary>
        private bool CanExecuteTabsToShowMenuItemSeparator(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.BasicVersion();
            return true;
        }
        #endregion

        #region - View Menu / Show Toolbar
        /// <summary>
        /// Check mark mirrors IsToolbarShow. The same query drives the visibility of Customize
        /// Toolbar below, so unchecking this also hides that entry.
        /// </summary>
        private bool CanExecuteShowToolbarMenuItem(MenuItemViewModel obj)
        {
            obj.IsChecked = _qMenu != null && _qMenu.IsToolbarShow();
            return true;
        }
        #endregion

        #region - View Menu / Customize Toolbar
        /// <summary>
        /// Visible only while the toolbar is shown; the item is never disabled.
        /// </summary>
        private bool CanExecuteCustomizeToolbarMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.IsToolbarShow();
            return true;
        }
        #endregion

        #region - View Menu / Show Tabs
        /// <summary>
        /// Visibility needs a non-null _qMenu and either DeluxeVersion, or CashManager_CA without
        /// the standard menu. For example, DeluxeVersion false, CashManager_CA true and
        /// IsStandardMenu false gives visible; flipping IsStandardMenu to true hides it. The check
        /// mark comes separately from IsTabsShowAll.
        /// </summary>
        private bool CanExecuteShowTabsMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && (_qMenu.DeluxeVersion() || (_qMenu.CashManager_CA() && !_qMenu.IsStandardMenu()));
            obj.IsChecked = _qMenu != null && _qMenu.IsTabsShowAll();
            return true;
        }
        #endregion

        #region - View Menu / Dock Account Bar
        /// <summary>
        /// Checked from IsAcctbarShow only; visibility is not written and the item is always
        /// enabled.
        /// </summary>
        private bool CanExecuteDockAccountBarMenuItem(MenuItemViewModel arg)
        {
            arg.IsChecked = _qMenu != null && _qMenu.IsAcctbarShow();
            return true;
        }
        #endregion

        #region - View Menu / Dock Account Bar On Right
        /// <summary>
        /// Right and Left both derive from IsAcctbarLeft with opposite polarity. With a non-null
        /// _qMenu exactly one of them is checked; with a null _qMenu neither is.
        /// </summary>
        private bool CanExecuteDockAccountBarOnRightMenuItem(MenuItemViewModel arg)
        {
            arg.IsChecked = _qMenu != null && !_qMenu.IsAcctbarLeft();
            return true;
        }
        #endregion

        #region - View Menu / Dock Account Bar On Left
        /// <summary>
        /// Checked when IsAcctbarLeft is true, the complement of the Right item above.
        /// </summary>
        private bool CanExecuteDockAccountBarOnLeftMenuItem(MenuItemViewModel arg)
        {
            arg.IsChecked = _qMenu != null && _qMenu.IsAcctbarLeft();
            return true;
        }
        #endregion

        #region - View Menu / Tabs
        #region - View Menu / Tabs / Home
        /// <summary>
        /// Each tab item below splits its state: IsChecked comes from the matching UseTab query and
        /// enablement from the matching tab-enabled query. Home writes no visibility, so it keeps
        /// whatever IsVisible it already had.
        /// </summary>
        private bool CanExecuteShowHomeTabMenuItem(MenuItemViewModel obj)
        {
            obj.IsChecked = _qMenu != null && _qMenu.UseTabHome();
            return _qMenu != null && _qMenu.IsHomeTabEnabled();
        }
        #endregion

        #region - View Menu / Tabs / Spending
        /// <summary>
        /// The Spending item reads the banking queries, UseTabBanking for the check mark and
        /// IsBankingTabEnabled for enablement; visibility is not written.
        /// </summary>
        private bool CanExecuteShowSpendingTabMenuItem(MenuItemViewModel obj)
        {
            obj.IsChecked = _qMenu != null && _qMenu.UseTabBanking();
            return _qMenu != null && _qMenu.IsBankingTabEnabled();
        }
        #endregion

        #region - View Menu / Tabs / Bills
        /// <summary>
        /// Bills follows the Home pattern, with a check mark and enablement only, and never changes
        /// visibility.
        /// </summary>
        private bool CanExecuteShowBillsTabMenuItem(MenuItemViewModel obj)
        {
            obj.IsChecked = _qMenu != null && _qMenu.UseTabBills();
            return _qMenu != null && _qMenu.IsBillsTabEnabled();
        }
        #endregion

        #region - View Menu / Tabs / Planning
        /// <summary>
        /// Planning tab check state and enablement come from two separate queries, so a tab can be
        /// checked yet disabled.
        /// </summary>
        private bool CanExecuteShowPlanningTabMenuItem(MenuItemViewModel obj)
        {
            obj.IsChecked = _qMenu != null && _qMenu.UsePlanningTab();
            return _qMenu != null && _qMenu.IsPlanningTabEnabled();
        }
        #endregion

        #region - View Menu / Tabs / Investing
        /// <summary>
        /// Visible for Country_US, or for either of the two CA editions tested; any one of the
        /// three suffices. Check state and enablement are independent of that visibility test.
        /// </summary>
        private bool CanExecuteShowInvestingTabMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && (_qMenu.Country_US() || _qMenu.HABVersion_CA() || _qMenu.DeluxeVersion_CA());
            obj.IsChecked = _qMenu != null && _qMenu.UseTabInvesting();
            return _qMenu != null && _qMenu.IsInvestingTabEnabled();
        }
        #endregion

        #region - View Menu / Tabs / Property & Debt
        /// <summary>
        /// Property &amp; Debt adds a BasicVersion visibility gate to the usual check and enable
        /// pair.
        /// </summary>
        private bool CanExecuteShowPropertyAndDebtTabMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.BasicVersion();
            obj.IsChecked = _qMenu != null && _qMenu.UseTabPropDebt();
            return _qMenu != null && _qMenu.IsPropertyDebtTabEnabled();
        }
        #endregion

        #region - View Menu / Tabs / Business
        /// <summary>
        /// Shown only when BusinessAvailable; this differs from BusinessEnabled, which the business
        /// report predicates further down use.
        /// </summary>
        private bool CanExecuteShowBusinessTabMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.BusinessAvailable();
            obj.IsChecked = _qMenu != null && _qMenu.UseTabBusiness();
            return _qMenu != null && _qMenu.IsBusinessTabEnabled();
        }
        #endregion

        #region - View Menu / Tabs / Rental Property
        /// <summary>
        /// Rental Property tab visibility uses IsRPMAvailable, while its enablement uses the
        /// separate IsRPMTabEnabled query.
        /// </summary>
        private bool CanExecuteShowRentalPropertyTabMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.IsRPMAvailable();
            obj.IsChecked = _qMenu != null && _qMenu.UseTabRentalProperty();
            return _qMenu != null && _qMenu.IsRPMTabEnabled();
        }
        #endregion

        #region - View Menu / Tabs / Mobile & Alerts
        /// <summary>
        /// Hidden when DeluxeGoldMasterVersion is true; otherwise it follows the usual check and
        /// enable pair.
        /// </summary>
        private bool CanExecuteShowMobileAndAlertsTabMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && !_qMenu.DeluxeGoldMasterVersion();
            obj.IsChecked = _qMenu != null && _qMenu.UseTabMobile();
            return _qMenu != null && _qMenu.IsMobileTabEnabled();
        }
        #endregion

        #region - View Menu / Tabs / Tips & Tutorials
        /// <summary>
        /// Tips &amp; Tutorials is limited to Country_US; its check and enable state come from the
        /// services queries.
        /// </summary>
        private bool CanExecuteShowTipsAndTutorialsTabMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.Country_US();
            obj.IsChecked = _qMenu != null && _qMenu.UseTabServices();
            return _qMenu != null && _qMenu.IsServicesTabEnabled();
        }
        #endregion

        #region - View Menu / Tabs / Add-on Services
        /// <summary>
        /// US-only like the item above, but it reads its own add-on services queries.
        /// </summary>
        private bool CanExecuteShowAddonServicesTabMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.Country_US();
            obj.IsChecked = _qMenu != null && _qMenu.UseTabAddonServices();
            return _qMenu != null && _qMenu.IsAddonServicesTabEnabled();
        }
        #endregion

        #region - View Menu / Tabs / Reports
        /// <summary>
        /// IsVisible is just the null test, so Reports shows whenever _qMenu exists, unlike the
        /// other tabs that also need an edition or country condition.
        /// </summary>
        private bool CanExecuteShowReportsTabMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null;
            obj.IsChecked = _qMenu != null && _qMenu.UseTabReports();
            return _qMenu != null && _qMenu.IsReportsTabEnabled();
        }
        #endregion
        #endregion

        #endregion

        #region - Register Menu
        #region - Register Menu / Cut
        /// <summary>
        /// Unlike the Edit-menu Cut pair, this predicate only asks CutEnabled and writes neither
        /// visibility nor check state.
        /// </summary>
        private bool CanExecuteCutMenuItem(MenuItemViewModel obj)
        {
            return _qMenu != null && _qMenu.CutEnabled();
        }

        #region - Register Menu / Pop up Registers
        /// <summary>
        /// Check state and visibility use two separate queries, IsRegisterPopup and
        /// IsRegisterNonPopup, so they are not forced to be complements; the item stays enabled.
        /// </summary>
        private bool CanExecutePopUpRegistersMenuItem(MenuItemViewModel obj)
        {
            obj.IsChecked = _qMenu != null && _qMenu.IsRegisterPopup();
            obj.IsVisible = _qMenu != null && !_qMenu.IsRegisterNonPopup();
            return true;
        }

        /// <summary>
        /// Shares the visibility test of the Pop up Registers item so the separator appears only
        /// with it.
        /// </summary>
        private bool CanExecutePopUpRegistersMenuItemSeparator(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && !_qMenu.IsRegisterNonPopup();
            return true;
        }
        #endregion
        #endregion

        #region - Register Menu / Font
        #region - Register Menu / Font / Use Large Fonts
        /// <summary>
        /// Each font item sets only its own check mark from its own query. Because four separate
        /// queries are used, nothing here forces exactly one of them to be checked.
        /// </summary>
        private bool CanExecuteUseLargeFontsMenuItem(MenuItemViewModel obj)
        {
            obj.IsChecked = _qMenu != null && _qMenu.IsLargeFonts();
            return true;
        }
        #endregion

        #region - Register Menu / Font / Regular Font
        /// <summary>
        /// Regular font check mark from IsRegularFont; always enabled.
        /// </summary>
        private bool CanExecuteRegularFontMenuItem(MenuItemViewModel obj)
        {
            obj.IsChecked = _qMenu != null && _qMenu.IsRegularFont();
            return true;
        }
        #endregion

        #region - Register Menu / Font / Medium Font
        /// <summary>
        /// Medium font check mark from IsMediumFont; always enabled.
        /// </summary>
        private bool CanExecuteMediumFontMenuItem(MenuItemViewModel obj)
        {
            obj.IsChecked = _qMenu != null && _qMenu.IsMediumFont();
            return true;
        }
        #endregion

        #region - Register Menu / Font / Large Font
        /// <summary>
        /// Reads IsLargeFont, a different query from the IsLargeFonts used by Use Large Fonts
        /// above.
        /// </summary>
        private bool CanExecuteLargeFontMenuItem(MenuItemViewModel obj)
        {
            obj.IsChecked = _qMenu != null && _qMenu.IsLargeFont();
            return true;
        }
        #endregion
        #endregion

        #endregion

        #region - Account Menu
        /// <summary>
        /// Hidden in mini mode, and otherwise enabled only when IsCheckingAcct is true. Both
        /// conditions are independent, so in mini mode the item can be hidden yet still report
        /// enabled.
        /// </summary>
        private bool CanExecutePrintChecksCommand(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && !_qMenu.MiniMode();
            return _qMenu != null && _qMenu.IsCheckingAcct();
        }
        #endregion.

        #region - Menu
        #region - Menu / Standard Menus
        /// <summary>
        /// Visible for US Deluxe or any of the three CA conditions. For example, Country_US true
        /// but DeluxeVersion false, with every CA test false, leaves it hidden. It is checked while
        /// IsStandardMenu is true.
        /// </summary>
        private bool CanExecuteStandardMenusMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && ((_qMenu.Country_US() && _qMenu.DeluxeVersion()) || _qMenu.HABVersion_CA() || _qMenu.CashManager_CA() || _qMenu.DeluxeVersion_CA());
            obj.IsChecked = _qMenu != null && _qMenu.IsStandardMenu();
            return true;
        }
        #endregion

        #region - Menu / Classic Menus
        /// <summary>
        /// Same visibility as Standard Menus, but the check mark is the negation of IsStandardMenu,
        /// so with a non-null _qMenu exactly one of the two is checked.
        /// </summary>
        private bool CanExecuteClassicMenusMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && ((_qMenu.Country_US() && _qMenu.DeluxeVersion()) || _qMenu.HABVersion_CA() || _qMenu.CashManager_CA() || _qMenu.DeluxeVersion_CA());
            obj.IsChecked = _qMenu != null && !_qMenu.IsStandardMenu();
            return true;
        }
        #endregion

        #region - Menu / Classic Menu Item Separator.
        /// <summary>
        /// Unlike the two menu items above, this test omits DeluxeVersion_CA. When that is the only
        /// true condition, the items show but this separator stays hidden.
        /// </summary>
        private bool CanExecuteClassicMenuItemSeparator(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && ((_qMenu.Country_US() && _qMenu.DeluxeVersion()) || _qMenu.HABVersion_CA() || _qMenu.CashManager_CA());
            return true;
        }
        #endregion.
        #endregion

        #region - Quicken Bill Pay
        #region - Quicken Bill Pay / Learn About Quicken Bill Pay

        /// <summary>
        /// Shown only while IsBillPayExists is false, the complement of the two items below.
        /// </summary>
        private bool CanExecuteLearnAboutQuickenBillPayMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && !_qMenu.IsBillPayExists();
            return true;
        }
        #endregion.

        #region - Quicken Bill Pay / Pay Bills in Quicken
        /// <summary>
        /// Visible once IsBillPayExists is true, at which point the Learn About item above is
        /// hidden.
        /// </summary>
        private bool CanExecutePayBillsInQuickenMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.IsBillPayExists();
            return true;
        }
        #endregion.

        #region - Quicken Bill Pay / Getting Started Instructions
        /// <summary>
        /// Shares the Pay Bills visibility test so both appear together.
        /// </summary>
        private bool CanExecuteGettingStartedInstructionsMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.IsBillPayExists();
            return true;
        }
        #endregion.
        #endregion.

        #region - Edit
        #region - Set Up New Password Vault
        /// <summary>
        /// Set Up and Change gate execution on the same IsPasswordVaultExists query with opposite
        /// polarity, so with a non-null _qMenu exactly one is enabled; neither writes visibility.
        /// </summary>
        private bool CanExecuteSetUpNewPasswordVaultMenuItem(MenuItemViewModel obj)
        {
            return _qMenu != null && !_qMenu.IsPasswordVaultExists();
        }
        #endregion

        #region - Change Passwords...
        /// <summary>
        /// Enabled only once a vault exists; with a null _qMenu both vault items are disabled.
        /// </summary>
        private bool CanExecuteChangePasswordsMenuItem(MenuItemViewModel obj)
        {
            return _qMenu != null && _qMenu.IsPasswordVaultExists();
        }
        #endregion
        #endregion.

        #region - File Menu
        #region - File Menu / Alert Center...
        /// <summary>
        /// Alert Center is visible only for BasicVersion; it is never disabled.
        /// </summary>
        private bool CanExecuteAlertCenterMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.BasicVersion();
            return true;
        }
        #endregion

        #region - File Menu / File Operations
        /// <summary>
        /// IsInCriticalCode recurs as the enablement test for file-level commands below, including
        /// New, Open, Save As, Import and Backup &amp; Restore. While it is true they are disabled,
        /// and with a null _qMenu they are disabled as well.
        /// </summary>
        private bool CanExecuteFileOperationsItem(MenuItemViewModel obj)
        {
            return _qMenu != null && !_qMenu.IsInCriticalCode();
        }

        /// <summary>
        /// Hidden in mini mode but never disabled; the year-end copy item below uses the identical
        /// test.
        /// </summary>
        private bool CanExecuteFileOperationsCopyMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && !_qMenu.MiniMode();
            return true;
        }

        /// <summary>
        /// Same mini-mode visibility as the file copy item; always enabled.
        /// </summary>
        private bool CanExecuteYearEndCopyMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && !_qMenu.MiniMode();
            return true;
        }
        #endregion

        #region - File Menu / Restore From Backup...
        /// <summary>
        /// One of the few visibility tests that does not start with the null check, so when
        /// CanShowStandardAndClassicMenu is false the separator shows even with a null _qMenu.
        /// Otherwise it shows only in mini mode; for example, CanShowStandardAndClassicMenu true
        /// and MiniMode false leaves it hidden.
        /// </summary>
        private bool CanExecuteRestoreFromBackupMenuItemSeparator(MenuItemViewModel obj)
        {
            obj.IsVisible = !CanShowStandardAndClassicMenu || (_qMenu != null && _qMenu.MiniMode());
            return true;
        }
        /// <summary>
        /// Counterpart of the separator above: visible only in mini mode and enabled only outside
        /// critical code, so it can be visible yet disabled.
        /// </summary>
        private bool CanExecuteMiniModeRestoreFromBackupMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.MiniMode();
            return _qMenu != null && !_qMenu.IsInCriticalCode();
        }
        #endregion.

        #region - Help
        #region - Help / Quicken Live Community...
        /// <summary>
        /// Requires Country_US and not mini mode; both must hold, and the item is never disabled.
        /// </summary>
        private bool CanExecuteQuickenLiveCommunityMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.Country_US() && !_qMenu.MiniMode();
            return true;
        }
        #endregion

        #region - Help / Getting Started Guide
        /// <summary>
        /// Hidden in mini mode; always enabled.
        /// </summary>
        private bool CanExecuteHelpGettingStartedGuideMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && !_qMenu.MiniMode();
            return true;
        }
        #endregion
        #region - Help / Mobile Intro Tour
        /// <summary>
        /// Visibility comes from CQWAppManager.Instance().CanShowMobileTour() with no _qMenu test,
        /// so the item can show while _qMenu is null. Enablement needs a non-null _qMenu and
        /// Country_US, so a visible item can still be disabled.
        /// </summary>
        private bool CanExecuteHelpQuickenMobileInroTour(MenuItemViewModel obj )
        {
            obj.IsVisible  =   CQWAppManager.Instance( ).CanShowMobileTour();           
            return _qMenu != null && _qMenu.Country_US( );            
        }
        #endregion

        #region - Help / Guidance
        /// <summary>
        /// Visible only while ResetGuidance returns true; the item is never disabled.
        /// </summary>
        private bool CanExecuteHelpResetGuidanceMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.ResetGuidance();
            return true;
        }
        #endregion
        #endregion.
        #endregion

        #region - Main Menu
        #region - Graph Menu

        #region - Graph Menu / Net Worth
        /// <summary>
        /// Net Worth graph visibility follows BasicVersion; always enabled.
        /// </summary>
        private bool CanExecuteGraphReportNetWorthMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.BasicVersion();
            return true;
        }
        #endregion

        #region - Graph Menu / Portfolio Value & Cost Basis
        /// <summary>
        /// Requires both DeluxeVersion and InvestingEnabled, whereas the plain Portfolio Value item
        /// below needs only InvestingEnabled.
        /// </summary>
        private bool CanExecuteGraphReportPortfolioValueNCostBasisMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.DeluxeVersion() && _qMenu.InvestingEnabled();
            return true;
        }
        #endregion

        #region - Graph Menu / Portfolio Value
        /// <summary>
        /// Visible whenever investing is enabled, whatever the edition.
        /// </summary>
        private bool CanExecuteGraphReportPortfolioValueMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.InvestingEnabled();
            return true;
        }
        #endregion

        #region - Graph Menu / Investment
        /// <summary>
        /// The investment separator shares the InvestingEnabled test with the investment graph
        /// items around it, so it never shows without them.
        /// </summary>
        private bool CanExecuteGraphReportInvestmentSeperatorMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.InvestingEnabled();
            return true;
        }
        #endregion

        #region - Graph Menu / Asset Allocation
        /// <summary>
        /// Asset Allocation uses the same InvestingEnabled visibility as its siblings.
        /// </summary>
        private bool CanExecuteGraphReportInvestmentAssetAllocationMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.InvestingEnabled();
            return true;
        }
        #endregion

        #region - Graph Menu / Performance
        /// <summary>
        /// Performance graph follows InvestingEnabled like the other investment graphs; never
        /// disabled.
        /// </summary>
        private bool CanExecuteGraphReportInvestmentPerformanceMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.InvestingEnabled();
            return true;
        }
        #endregion

        /// <summary>
        /// The current and historical budget graphs both show only for BasicVersion.
        /// </summary>
        private bool CanExecuteGraphReportCurrentBudgetMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.BasicVersion();
            return true;
        }

        /// <summary>
        /// Identical test to the current budget item, so the two always appear together.
        /// </summary>
        private bool CanExecuteGraphReportHistoricalBudgetMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.BasicVersion();
            return true;
        }
        #endregion

        #region - Tools Menu
        #region - Tools Menu / EasyAnswer Report
        /// <summary>
        /// US-only visibility; never disabled.
        /// </summary>
        private bool CanExecuteEasyAnswerMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.Country_US();
            return true;
        }
        #endregion

        #region - Tools Menu / Credit Score
        /// <summary>
        /// All four conditions must hold. IsConnected and IsCreditScoreAvailable are queried only
        /// after the country test passes, because &amp;&amp; stops at the first false.
        /// </summary>
        private bool CanExecuteCreditScoreMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.Country_US() && _qMenu.IsConnected() &&
                            _qMenu.IsCreditScoreAvailable();
            return true;
        }
        #endregion
        #endregion.

        #region - Report Menu
        #region - Report Menu / Credit Monitoring Alert
        /// <summary>
        /// Visible for Country_US only when IsCreditMonitoringAlertExists also returns true.
        /// </summary>
        private bool CanExecuteCreditMonitoringAlertMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.Country_US() && _qMenu.IsCreditMonitoringAlertExists();
            return true;
        }
        #endregion
    #region - Report Menu / Business List

    #region - Report Menu / Business List / Tax Schedule
    /// <summary>
    /// Tax schedule report under the business list appears only when TaxEnabled; the
    /// rental-property tax schedule below uses the same test.
    /// </summary>
    private bool CanExecuteBusinessReportTaxScheduleMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.TaxEnabled( );
            return true;
        }
    #endregion

    #region - Report Menu / Business List / Schedule C Profit Or Loss From Business
    /// <summary>
    /// Schedule C item is limited to Country_US and is never disabled.
    /// </summary>
    private bool CanExecuteBusinessReportScheduleCProfitOrLossFromBusinessMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.Country_US( );
            return true;
        }
    #endregion

    #region - Report Menu / Business List / Project Or Job By Project
    /// <summary>
    /// The business list items and the Business Reports entry all gate visibility on
    /// BusinessEnabled, so they appear together.
    /// </summary>
    private bool CanExecuteBusinessReportProjectOrJobByProjectMenuItem(MenuItemViewModel obj)
    {
      obj.IsVisible = _qMenu != null && _qMenu.BusinessEnabled();
      return true;
    }
    #endregion

    #region - Report Menu / Business List / Profit & Loss Statement
    /// <summary>
    /// Same BusinessEnabled visibility as the project report; always enabled.
    /// </summary>
    private bool CanExecuteBusinessReportProfitNLossStatementMenuItem(MenuItemViewModel obj)
        {
      obj.IsVisible = _qMenu != null && _qMenu.BusinessEnabled( );
            return true;
        }
    #endregion
    #endregion

    #region - Report Menu / Business Reports
    /// <summary>
    /// Business Reports parent entry, shown under the same BusinessEnabled test as its list items.
    /// </summary>
    private bool CanExecuteBusinessReportsMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.BusinessEnabled( );
            return true;
        }
    #endregion

    #region - Report Menu / Rental Property List
    #region - Report Menu / Rental Property List / Schedule E Supplemental Income & Loss
    /// <summary>
    /// Schedule E item is US-only, independent of whether rental-property support is enabled.
    /// </summary>
    private bool CanExecuteRentalPropertyReportsScheduleESupplementalIncomeNLossMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.Country_US( );
            return true;
        }
    #endregion

    #region - Report Menu / Rental Property List / Tax Schedule
    /// <summary>
    /// Shares the TaxEnabled test used by the business tax schedule item.
    /// </summary>
    private bool CanExecuteRentalPropertyReportsTaxScheduleMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.TaxEnabled();
            return true;
        }
    #endregion
    #endregion

    #region - Report Menu / Rental Property Reports
    /// <summary>
    /// Rental Property Reports follows IsRPMEnabled, a different query from IsRPMAvailable used by
    /// the rental tab.
    /// </summary>
    private bool CanExecuteRentalPropertyReportsMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.IsRPMEnabled( );
            return true;
        }
    #endregion

    #region - Report Menu / Tax List
    #region - Report Menu / Tax List / Tax Report
    /// <summary>
    /// Tax Report shows only when TaxEnabled; never disabled.
    /// </summary>
    private bool CanExecuteTaxReportMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.TaxEnabled();
            return true;
        }
    #endregion

    #region - Report Menu / Tax List / Capital Gains
    /// <summary>
    /// Capital Gains is tied to InvestingEnabled rather than TaxEnabled, so it can show without the
    /// Tax Report item.
    /// </summary>
    private bool CanExecuteTaxReportCapitalGainsMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.InvestingEnabled();
            return true;
        }
    #endregion

    #region - Report Menu / Tax List / Schedule A (Itemized Deductions)
    /// <summary>
    /// Requires PremierVersion and Country_US together.
    /// </summary>
    private bool CanExecuteTaxReportScheduleAItemizedDeductionsMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.PremierVersion() && _qMenu.Country_US();
            return true;
        }
    #endregion

    #region - Report Menu / Tax List / Schedule B (Interest & Dividends)
    /// <summary>
    /// Checks only PremierVersion, without the Country_US condition that Schedule A adds.
    /// </summary>
    private bool CanExecuteTaxReportScheduleBInterestNDividendsMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.PremierVersion();
            return true;
        }
    #endregion
    #endregion
    #endregion

    #region - Main Menu
    #region - Main Menu / Home
    /// <summary>
    /// Both Home items share BasicVersion visibility but use separate enablement queries,
    /// IsMyPagesActionsEnabled here and IsMyPagesDeleteEnabled below.
    /// </summary>
    private bool CanExecuteCustomizeHomeMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.BasicVersion();
            return _qMenu != null && _qMenu.IsMyPagesActionsEnabled();
        }

        /// <summary>
        /// Can be visible yet disabled when IsMyPagesDeleteEnabled returns false.
        /// </summary>
        private bool CanExecuteDeleteHomeTabMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.BasicVersion();
            return _qMenu != null && _qMenu.IsMyPagesDeleteEnabled();
        }
    #endregion

    #region - Main Menu / Banking
    #region - Main Menu / Printing Invoice
    /// <summary>
    /// GetBizAccounts() is called only after BusinessEnabled returns true, because &amp;&amp;
    /// short-circuits. The item shows only when at least one business account is returned; for
    /// example, a count of 0 hides it.
    /// </summary>
    private bool CanExecutePrintingInvoiceMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.BusinessEnabled() && _qMenu.GetBizAccounts().Count > 0;
            return true;
        }
    #endregion
    #endregion
    #endregion

    #region - File Menu
    #region - File Menu / New
    /// <summary>
    /// New writes no visibility and is enabled only outside critical code.
    /// </summary>
    private bool CanExecuteNewMenuItem(MenuItemViewModel obj)
        {
            return _qMenu != null && !_qMenu.IsInCriticalCode();
        }
    #endregion

    #region - File Menu / Open
    /// <summary>
    /// Open uses the same critical-code gate as New.
    /// </summary>
    private bool CanExecuteOpenMenuItem(MenuItemViewModel obj)
        {
            return _qMenu != null && !_qMenu.IsInCriticalCode();
        }
    #endregion

    #region - File Menu / Save As
    /// <summary>
    /// Visibility and enablement are independent: hidden in mini mode, enabled only outside
    /// critical code.
    /// </summary>
    private bool CanExecuteSaveAsMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && !_qMenu.MiniMode();
            return _qMenu != null && !_qMenu.IsInCriticalCode();
        }
    #endregion

    #region - File Menu / Import
    /// <summary>
    /// The local only holds the visibility result; enablement is computed separately from
    /// IsInCriticalCode, so a hidden Import item can still report enabled.
    /// </summary>
    private bool CanExecuteImportMenuItem(MenuItemViewModel obj)
        {
            var shouldMenuItemVisible = _qMenu != null && !_qMenu.MiniMode();
            obj.IsVisible = shouldMenuItemVisible;
            return _qMenu != null && !_qMenu.IsInCriticalCode();
        }

        #region - File Menu / Import / QXF File
        /// <summary>
        /// Returns the same value it writes to IsVisible, so the item is hidden and disabled
        /// together.
        /// </summary>
        private bool CanExecuteImportQXFFileMenuItem(MenuItemViewModel obj)
        {
            bool shouldMenuItemVisible = _qMenu != null && _qMenu.BasicVersion();
            obj.IsVisible = shouldMenuItemVisible;
            return shouldMenuItemVisible;
        }
        #endregion

        #region - File Menu / Import / Addresses
        /// <summary>
        /// Visibility and enablement use different editions: shown when BusinessEnabled, enabled
        /// only for DeluxeVersion. For example, BusinessEnabled true and DeluxeVersion false gives
        /// a visible but disabled item.
        /// </summary>
        private bool CanExecuteAddressesMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.BusinessEnabled();
            return _qMenu != null && _qMenu.DeluxeVersion();
        }
        #endregion

        #region - File Menu / Import / Security Prices
        /// <summary>
        /// Needs BasicVersion and excludes CashManager_CA; never disabled.
        /// </summary>
        private bool CanExecuteImportSecurityPricesMenuItem(MenuItemViewModel obj)
        {

            obj.IsVisible = _qMenu != null && _qMenu.BasicVersion() && !_qMenu.CashManager_CA();
            return true;
        }
        #endregion.

        #region - File Menu / Import TurboTax File

        /// <summary>
        /// Shown only for US Deluxe; both conditions must be true.
        /// </summary>
        private bool CanExecuteImportTurboTaxFileMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && (_qMenu.Country_US() && _qMenu.DeluxeVersion());
            return true;
        }
        #endregion

        #region - File Menu / Import / Rental Property Manager (Ver. 2) File...

        /// <summary>
        /// Requires Country_US and IsRPMEnabled; always enabled.
        /// </summary>
        private bool CanExecuteRentalPropertyManagerVer2FileMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && (_qMenu.Country_US() && _qMenu.IsRPMEnabled());
            return true;
        }
        #endregion
        #endregion

        #region - File Menu / Export
        /// <summary>
        /// Export is hidden in mini mode but never disabled here.
        /// </summary>
        private bool CanExecuteExportMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && !_qMenu.MiniMode();
            return true;
        }

        #region - File Menu / Export / QIF File
        /// <summary>
        /// QIF export writes no visibility and is enabled only when AnyAccountExist is true, the
        /// same test as the reconciliation report.
        /// </summary>
        private bool CanExecuteExportQIFFileMenuItem(MenuItemViewModel obj)
        {
            return _qMenu != null && _qMenu.AnyAccountExist();
        }
        #endregion

        #region - File Menu / Export / QXF File

        /// <summary>
        /// QXF export follows BasicVersion visibility, like QXF import, but unlike import it always
        /// returns true.
        /// </summary>
        private bool CanExecuteExportQXFFileMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.BasicVersion();
            return true;
        }
        #endregion

        #region - File Menu / Export / TurboTax Schedule Report File
        /// <summary>
        /// US-only visibility; never disabled.
        /// </summary>
        private bool CanExecuteExportTurboTaxScheduleReportMenuItem(MenuItemViewModel obj)
        {

            obj.IsVisible = _qMenu != null && _qMenu.Country_US();
            return true;
        }
        #endregion

        #region - File Menu / Export / TurboTax Capital Gains Report File
        /// <summary>
        /// Same US-only test as the schedule report export above.
        /// </summary>
        private bool CanExecuteExportTurboTaxCapitalGainsReportMenuItem(MenuItemViewModel obj)
        {

            obj.IsVisible = _qMenu != null && _qMenu.Country_US();
            return true;
        }
        #endregion
        #endregion

        #region - File Menu / Show This File Info
        /// <summary>
        /// Hidden in mini mode, and disabled while in critical code.
        /// </summary>
        private bool CanExecuteShowThisFileMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && !_qMenu.MiniMode();
            return _qMenu != null && !_qMenu.IsInCriticalCode();
        }
        #endregion

        #region - File Menu / Check For Updates Menu
        /// <summary>
        /// Same mini-mode and critical-code split used by the other file maintenance items.
        /// </summary>
        private bool CanExecuteCheckForUpdatesMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && !_qMenu.MiniMode();
            return _qMenu != null && !_qMenu.IsInCriticalCode();
        }

        /// <summary>
        /// This separator returns the IsVisible value it just wrote, so a hidden separator also
        /// reports disabled. It needs both CanShowStandardAndClassicMenu and a non-null _qMenu.
        /// </summary>
        private bool CanExecuteCheckForUpdatesMenuItemSeparator(MenuItemViewModel obj)
        {
            obj.IsVisible = CanShowStandardAndClassicMenu && _qMenu != null;
            return obj.IsVisible;
        }
        #endregion

        #region - File Menu / Check Subscription Status

        /// <summary>
        /// Hidden in mini mode, disabled in critical code.
        /// </summary>
        private bool CanExecuteCheckSubscriptionStatusMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && !_qMenu.MiniMode();
            return _qMenu != null && !_qMenu.IsInCriticalCode();
        }

        /// <summary>
        /// Same rule as the other file-menu separators: both conditions needed, and the result
        /// equals the visibility.
        /// </summary>
        private bool CanExecuteCheckSubscriptionStatusMenuItemSeparator(MenuItemViewModel obj)
        {
            obj.IsVisible = CanShowStandardAndClassicMenu && _qMenu != null;
            return obj.IsVisible;
        }

        #endregion

        #region - File Menu / Activate New Product Key
        /// <summary>
        /// Product-key activation uses the mini-mode and critical-code split.
        /// </summary>
        private bool CanExecuteActivateNewProductKeyMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && !_qMenu.MiniMode();
            return _qMenu != null && !_qMenu.IsInCriticalCode();
        }

        /// <summary>
        /// Separator shown and enabled only with CanShowStandardAndClassicMenu and a non-null
        /// _qMenu.
        /// </summary>
        private bool CanExecuteActivateNewProductKeyMenuItemSeparator(MenuItemViewModel obj)
        {
            obj.IsVisible = CanShowStandardAndClassicMenu && _qMenu != null;
            return obj.IsVisible;
        }
        #endregion

        #region - File Menu / Sanitize Data File MenuItem
        /// <summary>
        /// Hidden in mini mode, disabled while in critical code.
        /// </summary>
        private bool CanExecuteSanitizeDataFileMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && !_qMenu.MiniMode();
            return _qMenu != null && !_qMenu.IsInCriticalCode();
        }
        #endregion

        #region - File Menu / Screen Share
        /// <summary>
        /// Visibility and enablement are the same value from IsQuickenScreenShareEnabled.
        /// </summary>
        private bool CanExecuteScreenShareMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.IsQuickenScreenShareEnabled();
            return obj.IsVisible;
        }
        #endregion

        /// <summary>
        /// Same CanShowStandardAndClassicMenu rule as the other file-menu separators.
        /// </summary>
        private bool CanExecuteSanitizeDataFileMenuItemSeparator(MenuItemViewModel obj)
        {
            obj.IsVisible = CanShowStandardAndClassicMenu && _qMenu != null;
            return obj.IsVisible;
        }

        /// <summary>
        /// Shares the screen-share test with its item, so the separator appears only when that item
        /// does.
        /// </summary>
        private bool CanExecuteScreenShareMenuItemSeperator(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && _qMenu.IsQuickenScreenShareEnabled();
            return obj.IsVisible;
        }

        #region - File Menu / Set Password For This Data File
        /// <summary>
        /// Hidden in mini mode; never disabled.
        /// </summary>
        private bool CanExecuteSetPasswordForThisDataFileMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && !_qMenu.MiniMode();
            return true;
        }
        #endregion

        #region - File Menu / Set Password To Modify Transactions
        /// <summary>
        /// Same test as the data-file password item above.
        /// </summary>
        private bool CanExecuteSetPasswordToModifyTransactionsMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && !_qMenu.MiniMode();
            return true;
        }
        #endregion

        #region - File Menu / Backup & Restore
        /// <summary>
        /// Hidden in mini mode, and disabled while IsInCriticalCode returns true or _qMenu is null.
        /// </summary>
        private bool CanExecuteBackupNRestoreMenuItem(MenuItemViewModel obj)
        {
            obj.IsVisible = _qMenu != null && !_qMenu.MiniMode();
            return _qMenu != null && !_qMenu.IsInCriticalCode();
        }
        #endregion
        #endregion
        #endregion
    }
}
