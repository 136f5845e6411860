/*
 * Builds the view-model trees for two top-level menus, Tools and Reports, as part of the partial
 * ApplicationMenuManager class. Each builder creates a root MenuItemViewModel and fills an array
 * of child entries with resource-string text, Uid values, optional keyboard gestures and nested
 * Children lists. It then appends those entries to the root and returns it. Entries built with
 * OnMenuItemExecuted also take their own can-execute predicate, while others are built from the
 * two flags alone. The Reports builder calls further Build*Menu methods for its submenus and sets
 * two load callbacks as MenuLoadedDelegate, and both roots share SubMenuClosed as their
 * SubmenuClosedDelegate.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace ObviLio.Helpers
{
    /// <summary>
    /// The ApplicationMenuManager class.
    /// </summary>
    public partial class ApplicationMenuManager
    {
        /// <summary>
        /// Builds the Tools menu in three stages. First come the two nested child lists, the
        /// bill-pay group and the password-vault group. Next comes the array of top-level entries,
        /// which refers to those lists through Children. Last, that array is appended to the root.
        /// The child lists must exist before the array is written, because the parent entries
        /// capture them in their initializers. Each call creates a new set of view-model objects.
        /// </summary>
        private ObviLio.ViewModels.MenuItemViewModel BuildToolsMenu()
        {
            // Root Tools entry. It carries only text and the closed callback, with no Uid, handler
            // or predicate of its own. Its content is the Children list that is filled at the end
            // of the method.
            var menu = new ObviLio.ViewModels.MenuItemViewModel(isSeparator: false, isVisible: true)
            {
                MenuItemText = Resources.Strings.Menus.MenuResources.ToolsMenuItem,
                SubmenuClosedDelegate = SubMenuClosed
            };

            // Quicken Bill Pay children
            var quickenBillPayChildren = new List<ObviLio.ViewModels.MenuItemViewModel>(new[]
            {
                new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteLearnAboutQuickenBillPayMenuItem, isSeparator: false, isVisible: true)
                {
                    // Uid 7906 is the first of five bill-pay entries. Three of them bind
                    // OnMenuItemExecuted with their own predicate, while Uid 7908 and 7905 are
                    // built from the flags alone. The list becomes the Children of the bill-pay
                    // parent near the end of the Tools array, and that parent has no Uid.
                    Uid = 7906,
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_LearnAboutGarmevoBillPayMenuItem
                },
                new ObviLio.ViewModels.MenuItemViewModel(isSeparator: false, isVisible: true)
                {
                    Uid = 7908,
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_SetUpGarmevoBillPayAccountMenuItem
                },
                new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecutePayBillsInQuickenMenuItem, isSeparator: false, isVisible: true)
                {
                    Uid = 7845,
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_PayBillsInGarmevoMenuItem
                },
                new ObviLio.ViewModels.MenuItemViewModel(isSeparator: false, isVisible: true)
                {
                    Uid = 7905,
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_ViewNPayBillsOnTheWebMenuItem
                },
                new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteGettingStartedInstructionsMenuItem, isSeparator: false, isVisible: true)
                {
                    Uid = 7907,
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_GettingStartedInstructionsMenuItem
                }
            });

            // PasswordVault children
            var passwordVaultChildren = new List<ObviLio.ViewModels.MenuItemViewModel>(new []
            {
                new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteSetUpNewPasswordVaultMenuItem, isSeparator: false, isVisible: true)
                {
                    // Uid 7801 opens the password-vault group and is the only entry in it with a
                    // predicate of its own. The next three (7802, 7803, 7810) all share
                    // CanExecuteChangePasswordsMenuItem, so whatever that predicate returns
                    // applies to the three together. The group is attached as the Children of the
                    // password vault parent, which has no Uid.
                    Uid = 7801,
                    MenuItemText = ObviLio.Resources.Strings.Menus.MenuResources.SetupNewPasswordVaultMenuText
                },
                new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteChangePasswordsMenuItem, isSeparator: false, isVisible: true)
                {
                    Uid = 7802,
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_Add_or_EditPasswordsMenuItem
                },
                new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteChangePasswordsMenuItem, isSeparator: false, isVisible: true)
                {
                    Uid = 7803,
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_ResetVaultMenuItem
                },
                new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteChangePasswordsMenuItem, isSeparator: false, isVisible: true)
                {
                    Uid = 7810,
                    MenuItemText = ObviLio.Resources.Strings.Menus.MenuResources.DeleteVautAnsAllPasswordsMenuText
                }
            });

            // Top-level Tools entries, appended to the root in this array order. Plain separators
            // are built from the flags alone. The step update, password vault, order cheques,
            // tax-filing and usage tracking separators each take their own predicate and sit
            // directly before the entry whose predicate name they mirror. The two category-list
            // entries both use Uid 7302 and the same text; they differ only in predicate and
            // gesture.
            var items = new[]
            {
                new ObviLio.ViewModels.MenuItemViewModel(isSeparator: false, isVisible: true)
                {
                    // A gesture pairs InputGestureModifier with InputGestureKey, so Uid 7301 gets
                    // Ctrl+A, and entries without a gesture leave both unset. In this array the
                    // Ctrl-only keys are A, K, J, C, L, Y, Q, T, W and R, and the Ctrl+Shift keys
                    // are M and C. The two C entries are therefore told apart only by Shift:
                    // Ctrl+Shift+C for the first category list and Ctrl+C for the second.
                    Uid = 7301,
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_AccountListMenuItem,
                    InputGestureModifier = ModifierKeys.Control,
                    InputGestureKey = Key.A
                },
                new ObviLio.ViewModels.MenuItemViewModel(isSeparator: false, isVisible: true)
                {
                    Uid = 7200,
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_AddAccountMenuItem
                },
                new ObviLio.ViewModels.MenuItemViewModel(isSeparator: false, isVisible: true)
                {
                    Uid = 7220,
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_CalendarMenuItem,
                    InputGestureModifier = ModifierKeys.Control,
                    InputGestureKey = Key.K
                },
                new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteAlertCenterMenuItem, isSeparator: false, isVisible: true)
                {
                    Uid = 7235,
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_AlertsCentreMenuItem
                },
                new ObviLio.ViewModels.MenuItemViewModel(isSeparator: false, isVisible: true)
                {
                    Uid = 7310,
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_ManageBillNIncomeRemindersMenuItem,
                    InputGestureModifier = ModifierKeys.Control,
                    InputGestureKey = Key.J
                },
                new ObviLio.ViewModels.MenuItemViewModel(isSeparator: false, isVisible: true)
                {
                    Uid = 7820,
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_ManageHiddenAccountsMenuItem,
                    InputGestureModifier = ModifierKeys.Control | ModifierKeys.Shift,
                    InputGestureKey = Key.M
                },
                
                new ObviLio.ViewModels.MenuItemViewModel(isSeparator: true, isVisible: true),

                new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteWindowCategoryListMenuItem, isSeparator: false, isVisible: true)
                {
                    Uid = 7302,
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_CategoryListMenuItem,
                    InputGestureModifier = ModifierKeys.Control | ModifierKeys.Shift,
                    InputGestureKey = Key.C
                },
                new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteGarmevoCategoryListMenuItem, isSeparator: false, isVisible: true)
                {
                    Uid = 7302,
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_CategoryListMenuItem,
                    InputGestureModifier = ModifierKeys.Control,
                    InputGestureKey = Key.C
                },
                new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteTagListMenuItem, isSeparator: false, isVisible: true)
                {
                    Uid = 7303,
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_TagListMenuItem,
                    InputGestureModifier = ModifierKeys.Control,
                    InputGestureKey = Key.L
                },
                new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteSecurityListMenuItem, isSeparator: false, isVisible: true)
                {
                    Uid = 7306,
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_SecurityListMenuItem,
                    InputGestureModifier = ModifierKeys.Control,
                    InputGestureKey = Key.Y
                },
                new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteRecategorizeMenuItem, isSeparator: false, isVisible: true)
                {
                    Uid = 7242,
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_RecategorizeMenuItem,
                },

                new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteStepUpdateMenuItemSeparator, isSeparator: true, isVisible: true),
                new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteStepUpdateMenuItem, isSeparator: false, isVisible: true)
                {
                    Uid = 6404,
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_OneStepUpdateMenuItem
                },
                new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteOneStepUpdateMenuItem, isSeparator: false, isVisible: true)
                {
                    Uid = 6418,
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_OneStepUpdateSummaryMenuItem
                },
                new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteScheduleUpdatesMenuItem, isSeparator: false, isVisible: true)
                {
                    Uid = 6437,
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_ScheduleUpdatesMenuItem
                },
                
                new ObviLio.ViewModels.MenuItemViewModel(isSeparator: true, isVisible: true),

                new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteCurrencyListMenuItem, isSeparator: false, isVisible: true)
                {
                    Uid = 7311,
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_CurrencyListMenuItem,
                    InputGestureModifier = ModifierKeys.Control,
                    InputGestureKey = Key.Q
                },
                new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteRenamingRulesMenuItem, isSeparator: false, isVisible: true)
                {
                    Uid = 6701,
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_RenamingRulesMenuItem
                },
                new ObviLio.ViewModels.MenuItemViewModel(isSeparator: false, isVisible: true)
                {
                    Uid = 7304,
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_MemorizedPayeeListMenuItem,
                    InputGestureModifier = ModifierKeys.Control,
                    InputGestureKey = Key.T
                },
                new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteWriteNPrintChequesMenuItem, isSeparator: false, isVisible: true)
                {
                    Uid = 7201,
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_WriteNPrintChequesMenuItem,
                    InputGestureModifier = ModifierKeys.Control,
                    InputGestureKey = Key.W
                },
                new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteReconcileAccountMenuItem, isSeparator: false, isVisible: true)
                {
                    Uid = 7203,
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_ReconcileAccountMenuItem,
                    InputGestureModifier = ModifierKeys.Control,
                    InputGestureKey = Key.R
                },
                
                new ObviLio.ViewModels.MenuItemViewModel(isSeparator: true, isVisible: true),

                new ObviLio.ViewModels.MenuItemViewModel(isSeparator: false, isVisible: true)
                {
                    Uid = 7817,
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_OnlineCentreMenuItem
                },
                new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteOnlinePayeeListMenuItem, isSeparator: false, isVisible: true)
                {
                    Uid = 7229,
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_OnlinePayeeListMenuItem
                },
                
                new ObviLio.ViewModels.MenuItemViewModel(isSeparator: true, isVisible: true),

                new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteAddressBookMenuItem, isSeparator: false, isVisible: true)
                {
                    Uid = 7243,
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_AddressBookMenuItem
                },
                new ObviLio.ViewModels.MenuItemViewModel(isSeparator: false, isVisible: true)
                {
                    Uid = 7218, 
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_CalculatorMenuItem,
                    FireGlobal = true
                },
                new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecutePasswordVaultMenuItemSeparator, isSeparator: true, isVisible: true),
                new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecutePasswordVaultMenuItem, isSeparator: false, isVisible: true)
                {
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_PasswordVaultMenuItem,
                    Children = passwordVaultChildren
                },
                new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteOrderChequesNSuppliesMenuItemSeparator, isSeparator: true, isVisible: true),
                new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteOrderChequesNSuppliesMenuItem, isSeparator: false, isVisible: true)
                {
                    Uid = 7825,
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_OrderChequesNSuppliesMenuItem
                },
                new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteGarmevoBillPayMenuItem, isSeparator: false, isVisible: true)
                {
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_GarmevoBillPayMenuItem,
                    Children = quickenBillPayChildren
                },

                new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteFileTaxesOnlineWithTurboTaxMenuItemSeparator, isSeparator: true, isVisible: true),
                new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteFileTaxesOnlineWithTurboTaxMenuItem, isSeparator: false, isVisible: true)
                {
                    Uid = 7240,
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_FileTaxesOnlineWithTurboTaxMenuItem
                },

                new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteUsageTrackingMenuItemSeparator, isSeparator: true, isVisible: true),
                new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteUsageTrackingMenuItem, isSeparator: false, isVisible: true)
                {
                    Uid = 7652,
                    MenuItemText = Resources.Strings.Menus.MenuResources.Tools_UsageTrackingMenuItem
                }
            };

            // AddRange appends the array in its order, so the order written above is the child
            // order of the root. No Children collection is created here; the call relies on the
            // root view model already exposing one.
            menu.Children.AddRange(items);

            // Returns the populated root, with the bill-pay and password-vault lists already
            // attached to their parents.
            return menu;
        }

        /// <summary>
        /// Builds the Reports menu. Unlike Tools, most submenus here get their Children from
        /// separate builder methods, each called once while this method runs. The memorized reports
        /// entry gets no Children in this method; like the root, it has a MenuLoadedDelegate
        /// instead.
        /// </summary>
        private ObviLio.ViewModels.MenuItemViewModel BuildReportsMenu()
        {
            // Root Reports entry. Besides the SubMenuClosed callback that the Tools root also
            // uses, it sets MenuLoadedDelegate to OnLoadReportsENVChildren.
            var menu = new ObviLio.ViewModels.MenuItemViewModel(isSeparator: false, isVisible: true)
            {
                MenuItemText = Resources.Strings.Menus.MenuResources.ReportsMenuItem,
                MenuLoadedDelegate = OnLoadReportsENVChildren,
                SubmenuClosedDelegate = SubMenuClosed
            };

            // The reports-center entry has Uid 7495 but is built from the flags alone, with no
            // handler or predicate. It becomes the first child of the Reports root.
            var reportsCenterMenu = new ObviLio.ViewModels.MenuItemViewModel(isSeparator: false, isVisible: true)
            {
                Uid = 7495,
                MenuItemText = Resources.Strings.Menus.MenuResources.ReportsNGraphsCenterMenuItem
            };

            // No Children are assigned to this entry here. It sets OnLoadMemorizedReportsandGraphs
            // as its MenuLoadedDelegate and binds OnMenuItemExecuted with
            // CanExecuteReports_MemorizedReportsandGraphs. It is one of only two entries in this
            // method with a load delegate, the root being the other.
            var memorizedReports = new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteReports_MemorizedReportsandGraphs, isSeparator: false, isVisible: true)
                {
                    MenuItemText = Resources.Strings.Menus.MenuResources.MemorizedReportsandGraphsMenuItem,
                    MenuLoadedDelegate = OnLoadMemorizedReportsandGraphs
                };

            // The banking parent is built from the flags alone and takes its list from
            // BuildBankingReportsMenu. None of the category parents in this method has a Uid.
            var bankingMenu = new ObviLio.ViewModels.MenuItemViewModel(isSeparator: false, isVisible: true)
            {
                MenuItemText = Resources.Strings.Menus.MenuResources.BankingMenuItem,
                Children = BuildBankingReportsMenu()
            };
            // The comparison parent follows the banking pattern: text plus a prebuilt child list
            // from BuildComparisonReportsMenu, and no handler or predicate.
            var comparisonMenu = new ObviLio.ViewModels.MenuItemViewModel(isSeparator: false, isVisible: true)
            {
                MenuItemText = Resources.Strings.Menus.MenuResources.ComparisonMenuItem,
                Children = BuildComparisonReportsMenu()
            };

            // The investing, tax, rental property and business parents bind OnMenuItemExecuted
            // with their own predicate. By contrast, the banking, comparison, net worth, spending
            // and graphs parents are built from the flags alone.
            var investingMenu = new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteInvestingReportMenuItem, isSeparator: false, isVisible: true)
            {
                MenuItemText = Resources.Strings.Menus.MenuResources.InvestingMenuItem,
                Children = BuildInvestingReportsMenu()
            };
            // The net worth and balances parent is a plain text-and-children entry whose list
            // comes from BuildNetWorthAndBalancesReportMenu.
            var netWorthMenu = new ObviLio.ViewModels.MenuItemViewModel(isSeparator: false, isVisible: true)
            {
                MenuItemText = Resources.Strings.Menus.MenuResources.NetWorthNBalancesMenuItem,
                Children = BuildNetWorthAndBalancesReportMenu()
            };
            // The spending parent is another plain entry, with children from
            // BuildSpendingReportsMenu.
            var spendingMenu = new ObviLio.ViewModels.MenuItemViewModel(isSeparator: false, isVisible: true)
            {
                MenuItemText = Resources.Strings.Menus.MenuResources.SpendingMenuItem,
                Children = BuildSpendingReportsMenu()
            };
            // The tax parent pairs CanExecuteTaxReportMenuItem with a child list from
            // BuildTaxReportMenu.
            var taxSubmenu = new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteTaxReportMenuItem, isSeparator: false, isVisible: true)
            {
                MenuItemText = Resources.Strings.Menus.MenuResources.TaxMenuItem,
                Children = BuildTaxReportMenu()
            };
            // The rental property parent pairs CanExecuteRentalPropertyReportsMenuItem with
            // children from BuildRentalPropertyReportsMenu.
            var rentalPropertyMenu = new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteRentalPropertyReportsMenuItem, isSeparator: false, isVisible: true)
            {
                MenuItemText = Resources.Strings.Menus.MenuResources.RentalPropertyMenuItem,
                Children = BuildRentalPropertyReportsMenu()
            };
            // The business parent is the last of the eight category parents in the final list,
            // with children from BuildBusinessReportsMenu.
            var businessSubmenu = new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteBusinessReportsMenuItem, isSeparator: false, isVisible: true)
            {
                MenuItemText = Resources.Strings.Menus.MenuResources.BusinessMenuItem,
                Children = BuildBusinessReportsMenu()
            };

            // Easy answer is a leaf entry with Uid 7471 and its own predicate. In the final list
            // it comes right after the first plain separator.
            var easyAnswer = new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteEasyAnswerMenuItem, isSeparator: false, isVisible: true)
                {
                    Uid = 7471,
                    MenuItemText = Resources.Strings.Menus.MenuResources.EasyAnswerMenuItem
                };
            
            // The graphs parent is built from the flags alone, with children from
            // BuildGraphsReportsMenu. It follows easy answer in the final list.
            var graphsMenu = new ObviLio.ViewModels.MenuItemViewModel(isSeparator: false, isVisible: true)
                {
                    MenuItemText = Resources.Strings.Menus.MenuResources.GraphsMenuItem,
                    Children = BuildGraphsReportsMenu()
                };

            // Built as a separator (isSeparator: true) with the same CanExecuteCreditScoreMenuItem
            // predicate as creditScoreSubmenu1 below, so one predicate governs both. In the final
            // list it comes directly after a plain separator.
            var creditScoreSubmenu = new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteCreditScoreMenuItem, isSeparator: true, isVisible: true);
            // The credit score parent carries the shared predicate and takes its children from
            // BuildCreditScoreReportMenu. It is the last entry of the Reports menu.
            var creditScoreSubmenu1 = new ObviLio.ViewModels.MenuItemViewModel(OnMenuItemExecuted, CanExecuteCreditScoreMenuItem, isSeparator: false, isVisible: true)
            {
                MenuItemText = Resources.Strings.Menus.MenuResources.CreditScoreMenuItem,
                Children = BuildCreditScoreReportMenu()
            };


            // Final order of the Reports children is: reports center, memorized reports, the eight
            // category parents, a plain separator, easy answer and graphs, another plain
            // separator, then the credit score separator and parent. The entries are referenced
            // through the variables above, so reordering this list is what changes their position.
            var reportsMenuItems = new List<ObviLio.ViewModels.MenuItemViewModel>(
                new[]
                {
                    reportsCenterMenu,
                    memorizedReports,
                    bankingMenu,
                    comparisonMenu,
                    investingMenu,
                    netWorthMenu,
                    spendingMenu,
                    taxSubmenu,
                    rentalPropertyMenu,
                    businessSubmenu,
                    new ObviLio.ViewModels.MenuItemViewModel(isSeparator: true, isVisible: true),
                    easyAnswer,
                    graphsMenu,
                    new ObviLio.ViewModels.MenuItemViewModel(isSeparator: true, isVisible: true),
                    creditScoreSubmenu,
                    creditScoreSubmenu1
                });

            // Appends in list order. As with Tools, the root's Children collection is used as it
            // comes from the view model.
            menu.Children.AddRange(reportsMenuItems);

            // Returns the root with every builder-produced submenu already attached.
            return menu;
        }
    }
}
