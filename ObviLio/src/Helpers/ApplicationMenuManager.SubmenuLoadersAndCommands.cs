/*
 * Rebuilds the dynamic parts of application submenus each time a parent item is loaded, and
 * handles clipboard and accessibility commands. Each loader removes the items it inserted on the
 * previous call, which it tracks in a list field for that submenu. It then asks _qMenu for fresh
 * entries, wraps each one in a MenuItemViewModel carrying its text, Uid and input gesture, and
 * inserts the new items at a fixed position among the parent's Children. Because these list fields
 * persist between calls, a loader must keep getting the same parent item, or the stale entries
 * stay where they were. The clipboard handlers forward Win32 cut, copy and paste messages to the
 * edit handle that NativeClipboardHelper currently holds.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using ObviLio.Resources.Strings.Menus;
using ObviLio.ViewModels;
using Intuit.Dalvevik.Map.Helpers;
using System.Text;
using System.Linq.Expressions;
using System.Diagnostics.Tracing;
using ObviLio.Extensions;

namespace ObviLio.Helpers
{
    public partial class ApplicationMenuManager
    {
        private void OnLoadBusinessChildren(MenuItemViewModel obj)
        {
            // The list is null on the first load and is filled on every later one. Removing
            // exactly the items added last time keeps the static items and stops duplicates from
            // piling up when the menu is opened again.
            if (_businessViewsChildren != null && _businessViewsChildren.Count > 0)
            {
                _businessViewsChildren.ForEach(x => { obj.Children.Remove(x); });
            }

            _businessViewsChildren = new List<MenuItemViewModel>();
            _businessViewsChildren.AddRange(_qMenu.GetViewsBusiness().Select(item => new MenuItemViewModel()
            {
                MenuItemText = item.Text,
                Uid = item.MenuId,
                InputGestureModifier = item.InputGestureModifier,
                InputGestureKey = item.InputGestureKey
            }));
            // Index 1 keeps the first static child at the top. The view entries go directly below
            // it.
            obj.Children.InsertRange(1, _businessViewsChildren);

            if (_businessENVChildren != null && _businessENVChildren.Count > 0)
            {
                _businessENVChildren.ForEach(x => { obj.Children.Remove(x); });
            }
            _businessENVChildren = new List<MenuItemViewModel>();
            // The overload with no arguments supplies the ENV entries. Each entry's text gets the
            // business ENV resource prefix.
            _businessENVChildren.AddRange(_qMenu.GetMatchPNFENV().Select(item => new MenuItemViewModel()
            {
                MenuItemText = MenuResources.BusinessENVMenuItem + item.Text,
                Uid = item.MenuId,
                InputGestureModifier = item.InputGestureModifier,
                InputGestureKey = item.InputGestureKey
            }));
            // Index 19 is counted after the view items were inserted at index 1, so the ENV block
            // moves with the number of views. The parent must hold at least 19 children at this
            // point.
            obj.Children.InsertRange(19, _businessENVChildren);
        }

        private void OnLoadBusinessAccts(MenuItemViewModel obj)
        {
            if (_businessAccounts != null && _businessAccounts.Count > 0)
            {
                _businessAccounts.ForEach(x => { obj.Children.Remove(x); });
            }

            _businessAccounts = new List<MenuItemViewModel>();
            _businessAccounts.AddRange(_qMenu.GetBizAccounts().Select(item => new MenuItemViewModel()
            {
                MenuItemText = item.Text,
                Uid = item.MenuId,
                InputGestureModifier = item.InputGestureModifier,
                InputGestureKey = item.InputGestureKey
            }));
            // Accounts are appended rather than inserted, so they always follow every static
            // child.
            obj.Children.AddRange(_businessAccounts);
        }

        private void OnLoadRPMViews(MenuItemViewModel obj)
        {
            if (_RPMViewsChildren != null && _RPMViewsChildren.Count > 0)
            {
                _RPMViewsChildren.ForEach(x => { obj.Children.Remove(x); });
            }

            _RPMViewsChildren = new List<MenuItemViewModel>();
            _RPMViewsChildren.AddRange(_qMenu.GetViewsRPM().Select(item => new MenuItemViewModel()
            {
                MenuItemText = item.Text,
                Uid = item.MenuId,
                InputGestureModifier = item.InputGestureModifier,
                InputGestureKey = item.InputGestureKey
            }));
            // Like the business views, the RPM views go directly below the first static child.
            obj.Children.InsertRange(1, _RPMViewsChildren);
        }
        private void OnLoadRPMAccts(MenuItemViewModel obj)
        {
            if (_RPMAccounts != null && _RPMAccounts.Count > 0)
            {
                _RPMAccounts.ForEach(x => { obj.Children.Remove(x); });
            }

            _RPMAccounts = new List<MenuItemViewModel>();
            _RPMAccounts.AddRange(_qMenu.GetRentalAccounts().Select(item => new MenuItemViewModel()
            {
                MenuItemText = item.Text,
                Uid = item.MenuId,
                InputGestureModifier = item.InputGestureModifier,
                InputGestureKey = item.InputGestureKey
            }));
            // Rental accounts are appended at the end, after the existing children.
            obj.Children.AddRange(_RPMAccounts);
        }

        private void OnLoadMobileAndAlertsViews(MenuItemViewModel obj)
        {
            if (_mobileandAlertsViewsChildren != null && _mobileandAlertsViewsChildren.Count > 0)
            {
                _mobileandAlertsViewsChildren.ForEach(x => { obj.Children.Remove(x); });
            }

            _mobileandAlertsViewsChildren = new List<MenuItemViewModel>();
            _mobileandAlertsViewsChildren.AddRange(_qMenu.GetViewsMobile().Select(item => new MenuItemViewModel()
            {
                MenuItemText = item.Text,
                Uid = item.MenuId,
                InputGestureModifier = item.InputGestureModifier,
                InputGestureKey = item.InputGestureKey
            }));
            // The mobile and alerts views are placed below the first child, as in the other view
            // loaders.
            obj.Children.InsertRange(1, _mobileandAlertsViewsChildren);
        }

        private void OnLoadTipsAndTutorialViews(MenuItemViewModel obj)
        {
            if (_tipsAndTutorialViewsChildren != null && _tipsAndTutorialViewsChildren.Count > 0)
            {
                _tipsAndTutorialViewsChildren.ForEach(x => { obj.Children.Remove(x); });
            }

            _tipsAndTutorialViewsChildren = new List<MenuItemViewModel>();
            _tipsAndTutorialViewsChildren.AddRange(_qMenu.GetViewsServices().Select(item => new MenuItemViewModel()
            {
                MenuItemText = item.Text,
                Uid = item.MenuId,
                InputGestureModifier = item.InputGestureModifier,
                InputGestureKey = item.InputGestureKey
            }));
            // The tips and tutorial entries come from GetViewsServices and go below the first
            // child.
            obj.Children.InsertRange(1, _tipsAndTutorialViewsChildren);
        }

        private void OnLoadAddonServicesViews(MenuItemViewModel obj)
        {
            if (_addonServicesViewsChildren != null && _addonServicesViewsChildren.Count > 0)
            {
                _addonServicesViewsChildren.ForEach(x => { obj.Children.Remove(x); });
            }

            _addonServicesViewsChildren = new List<MenuItemViewModel>();
            _addonServicesViewsChildren.AddRange(_qMenu.GetViewsAddon().Select(item => new MenuItemViewModel()
            {
                MenuItemText = item.Text,
                Uid = item.MenuId,
                InputGestureModifier = item.InputGestureModifier,
                InputGestureKey = item.InputGestureKey
            }));
            // The add-on views are inserted at index 1, which keeps the first child first.
            obj.Children.InsertRange(1, _addonServicesViewsChildren);
        }

        private void OnLoadMemorizedReportsandGraphs(MenuItemViewModel obj)
        {
            // Every child of this submenu is rebuilt from scratch, so the whole list is cleared
            // instead of removing tracked items.
            obj.Children.Clear();

            _memorizedReportsandGraphsChildren = new List<MenuItemViewModel>();
            // Each report keeps the nested children that BuildSubMenu builds for it.
            _memorizedReportsandGraphsChildren.AddRange(_qMenu.GetReportName().Select(item => new MenuItemViewModel()
            {
                MenuItemText = item.Text,
                Uid = item.MenuId,
                InputGestureModifier = item.InputGestureModifier,
                InputGestureKey = item.InputGestureKey,
                Children = BuildSubMenu(item)
            }));

            // When there are 20 or more reports, a `MenuItemViewModel(true)` item and a "more
            // saved reports" entry (Uid 7470) are added after them. With 19 reports neither is
            // added.
            if (_memorizedReportsandGraphsChildren.Count >= 20)
            {
                var moreMemorizedReportsandGraphs = new List<MenuItemViewModel>
                {
                    new MenuItemViewModel(true),
                    new MenuItemViewModel() {Uid = 7470, MenuItemText = MenuResources.MoreSavedReportsAndGraphs}
                };
                _memorizedReportsandGraphsChildren.AddRange(moreMemorizedReportsandGraphs);
            }
            
            // This pair is appended in every case, so the submenu is never empty, even when
            // GetReportName returns nothing.
            var addtoToolbar = new List<MenuItemViewModel>
                {
                    new MenuItemViewModel(true),
                    new MenuItemViewModel() {MenuItemText = MenuResources.Reports_AddReportstoToolbar, Uid = 7494}
                };
            _memorizedReportsandGraphsChildren.AddRange(addtoToolbar);

            obj.Children.AddRange(_memorizedReportsandGraphsChildren);
            // Of the loaders here, only this one calls RaiseMenuChanged after rebuilding.
            RaiseMenuChanged();
        }

        private void OnLoadInvestingToolsChildren(MenuItemViewModel obj)
        {
            if (_investingAssetAllocationGuide != null && _investingAssetAllocationGuide.Count > 0)
            {
                _investingAssetAllocationGuide.ForEach(x => { obj.Children.Remove(x); });
            }

            _investingAssetAllocationGuide = new List<MenuItemViewModel>();
            // Matches are looked up by the localized guide name. Each match shows that resource
            // string rather than item.Text.
            _investingAssetAllocationGuide.AddRange(_qMenu.MatchPNFName(MenuResources.AssetAllocationGuideMenuItem).Select(item => new MenuItemViewModel()
            {
                MenuItemText = MenuResources.AssetAllocationGuideMenuItem,
                Uid = item.MenuId,
                InputGestureModifier = item.InputGestureModifier,
                InputGestureKey = item.InputGestureKey
            }));
            // Index 0 places the guide entries above all existing children.
            obj.Children.InsertRange(0, _investingAssetAllocationGuide);

            // The RRSP summary is refreshed only when both DeluxeVersion and Country_CA return
            // true.
            if (_qMenu.DeluxeVersion() && _qMenu.Country_CA())
            {
                if (_investingRRSPSummary != null && _investingRRSPSummary.Count > 0)
                {
                    _investingRRSPSummary.ForEach(x => { obj.Children.Remove(x); });
                }

                _investingRRSPSummary = new List<MenuItemViewModel>();
                _investingRRSPSummary.AddRange(_qMenu.MatchPNFName(MenuResources.RRSPSummaryMenuItem).Select(item => new MenuItemViewModel()
                {
                    MenuItemText = MenuResources.RRSPSummaryMenuItem,
                    Uid = item.MenuId,
                    InputGestureModifier = item.InputGestureModifier,
                    InputGestureKey = item.InputGestureKey
                }));
                // The RRSP entries are appended after the existing children.
                obj.Children.AddRange(_investingRRSPSummary);
            }
        }

        private void OnLoadTurboTaxChildren(MenuItemViewModel obj)
        {
            if (_planningWebTurboTax != null && _planningWebTurboTax.Count > 0)
            {
                _planningWebTurboTax.ForEach(x => { obj.Children.Remove(x); });
            }

            _planningWebTurboTax = new List<MenuItemViewModel>();
            // This overload is filtered by the TurboTax ENV name, unlike the call without
            // arguments used by the business and report loaders.
            _planningWebTurboTax.AddRange(_qMenu.GetMatchPNFENV(MenuResources.TurbotaxENVMenuItem).Select(item => new MenuItemViewModel()
            {
                MenuItemText = item.Text,
                Uid = item.MenuId,
                InputGestureModifier = item.InputGestureModifier,
                InputGestureKey = item.InputGestureKey
            }));
            // The TurboTax entries go to the top of the submenu.
            obj.Children.InsertRange(0, _planningWebTurboTax);
        }

        private void OnLoadReportsENVChildren(MenuItemViewModel obj)
        {
            if (_reportsENVChildren != null && _reportsENVChildren.Count > 0)
            {
                _reportsENVChildren.ForEach(x => { obj.Children.Remove(x); });
            }

            _reportsENVChildren = new List<MenuItemViewModel>();
            // The same ENV entries as in the business menu, but the report ENV resource is used as
            // the prefix.
            _reportsENVChildren.AddRange(_qMenu.GetMatchPNFENV().Select(item => new MenuItemViewModel()
            {
                MenuItemText = MenuResources.ReportENVMenuItem + item.Text,
                Uid = item.MenuId,
                InputGestureModifier = item.InputGestureModifier,
                InputGestureKey = item.InputGestureKey
            }));
            obj.Children.AddRange(_reportsENVChildren);
        }

        private void OnLoadTxnChildren(MenuItemViewModel obj)
        {
            // The loop walks backwards so that each RemoveAt leaves the lower indexes unchanged.
            // It stops at i > 0, which keeps only the first child. With 5 children, indexes 4, 3,
            // 2 and 1 are removed.
            for (var i = (obj.Children.Count - 1); i > 0; i--)
            {
                obj.Children.RemoveAt(i);
            }

            //clean the temp list
            _transactionChildren = new List<MenuItemViewModel>();
            // Unlike the other loaders, these items are given OnMenuItemExecuted as their handler.
            // Their enabled test reads the captured item.Enabled, and they pass whether the text
            // is "SEP" as a flag. ShouldExecuteOnce is set on each of them.
            _transactionChildren.AddRange(_qMenu.GetExtTxnMenus().Select(item => new MenuItemViewModel(OnMenuItemExecuted, x => item.Enabled, item.Text == "SEP", true)
            {
                MenuItemText = item.Text,
                Uid = item.MenuId,
                IsChecked = item.Checked,
                InputGestureModifier = item.InputGestureModifier,
                InputGestureKey = item.InputGestureKey,
                Children = BuildSubMenu(item),
                ShouldExecuteOnce = true
            }));

            obj.Children.AddRange(_transactionChildren);
        }


        public string CleanDoubleAmpersand(string str)
        {
            // A '&' is dropped when the character before it in the original string is also '&'.
            // "A&&B" becomes "A&B", and "&&&" becomes "&" because each later '&' is compared with
            // the unmodified input. An empty string returns empty.
            var xList = str.Select((c, i) => i > 0 && str[i - 1] == str[i] && c == '&' ? String.Empty : c.ToString(System.Globalization.CultureInfo.InvariantCulture)).ToList();
            var sb = new StringBuilder();
            xList.ForEach(x => sb.Append(x));
            return sb.ToString();
        }

        public void AddAdditionalMenuGenerationCallback(Action additionalMenuCallback)
        {
            // The callbacks are stored in _additionalMenuCallbacks for use by other menu
            // generation code.
            _additionalMenuCallbacks.Add(additionalMenuCallback);
        }

        public void RemoveAdditionalMenuGenerationCallback(Action additionalMenuCallback)
        {
            // Contains is checked first, so removing a callback that was never registered does
            // nothing.
            if (_additionalMenuCallbacks.Contains(additionalMenuCallback))
            {
                _additionalMenuCallbacks.Remove(additionalMenuCallback);
            }
        }

        public void SubMenuClosed(MenuItemViewModel item)
        {
            // When any submenu closes, focus is reset by calling ResetFocus with a zero handle.
            NativeClipboardHelper.ResetFocus(IntPtr.Zero);
        }

        public void OnCopyExecuted(MenuItemViewModel item)
        {
            // SendMessage delivers WM_COPY to the edit control that NativeClipboardHelper is
            // tracking. SetFocus then gives that control keyboard focus back after the menu
            // interaction.
            NativeMethodsHelper.SendMessage(NativeClipboardHelper.CurrentEditHandle, NativeWin32Helper.WM_COPY, IntPtr.Zero, IntPtr.Zero);
            NativeMethodsHelper.SetFocus(NativeClipboardHelper.CurrentEditHandle);
        }

        public void OnPasteExecuted(MenuItemViewModel item)
        {
            // The same pattern as copy, with WM_PASTE sent to the current edit handle.
            NativeMethodsHelper.SendMessage(NativeClipboardHelper.CurrentEditHandle, NativeWin32Helper.WM_PASTE, IntPtr.Zero, IntPtr.Zero);
            NativeMethodsHelper.SetFocus(NativeClipboardHelper.CurrentEditHandle);
        }

        public void OnCutExecuted(MenuItemViewModel item)
        {
            // The same pattern as copy, with WM_CUT, and focus is returned to the edit control.
            NativeMethodsHelper.SendMessage(NativeClipboardHelper.CurrentEditHandle, NativeWin32Helper.WM_CUT, IntPtr.Zero, IntPtr.Zero);
            NativeMethodsHelper.SetFocus(NativeClipboardHelper.CurrentEditHandle);
        }

        private void OnEnableAccessibilityItemExecuted(ObviLio.ViewModels.MenuItemViewModel obj)
        {
            // The delegate is copied to a local first, so a handler removed between the null check
            // and the call cannot cause a null invocation.
            EnableAccessibility temp = AccessibilityEnabledHandler;
            if (temp != null)
            {
                temp();
            }
        }
    }
}
