/*
 * Builds the view-model trees for the chrome's File and Investing menus. Each builder first
 * creates its submenu lists as locals, then a list of top-level entries that point at those locals
 * through Children, and finally appends that list to a root item that carries the loaded and
 * submenu-closed callbacks. Executable entries all route through OnMenuItemExecuted and differ
 * only in their CanExecute predicate. Other entries, including plain separators, get only the
 * separator and visibility flags. Each call creates fresh objects and keeps no state between
 * calls.
 */
#region Imports
using System.Collections.Generic;
using System.Windows.Input;

using ObviLio.Extensions;
using ObviLio.ViewModels;
using ObviLio.Resources.Strings.Menus;

#endregion

namespace ObviLio.Helpers
{
    using System.Collections.Generic;
    using System.Linq;
    /// <summary>
    /// Manages the Application Menu UI from the chrome
    /// </summary>
    public partial class ApplicationMenuManager
    {

        #region Private Methods

        /// <summary>
        /// Builds the File menu System.
        /// </summary>
        private MenuItemViewModel BuildFileMenu()
        {
            // Root File item. It gets no execute or CanExecute delegates, only the
            // OnLoadFileMenuItem and SubMenuClosed callbacks, and it is marked FireAlways. Its
            // Children are not set in this initializer but appended at the end of the method, once
            // fileMenu exists.
            var file = new MenuItemViewModel(isSeparator: false, isVisible: true)
            {
                MenuItemText = MenuResources.FileMenuItem,
                MenuLoadedDelegate = OnLoadFileMenuItem,
                SubmenuClosedDelegate = SubMenuClosed,
                FireAlways = true
            };

            // Backup n' Restore
            var backupNrestoreMenu = new List<MenuItemViewModel>
                {
                    new MenuItemViewModel(isSeparator: false, isVisible: true)
                    {
                        // Backup entry, bound to Ctrl+B. Its Uid 7010 is also given to the Backup
                        // n' Restore parent entry in fileMenu. The Restore sibling's Uid 7038
                        // matches the separate top-level Restore entry near the bottom of
                        // fileMenu. Both entries in this list use the flags-only constructor, so
                        // they get no delegates here.
                        MenuItemText = MenuResources.BackupGarmevoFileMenuItem,
                        InputGestureModifier = ModifierKeys.Control,
                        InputGestureKey = Key.B,
                        Uid = 7010
                    },
                    new MenuItemViewModel(isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.RestoreFromBackupMenuItem,
                        Uid = 7038
                    }
                };

            // Import
            var importFileMenu = new List<MenuItemViewModel>
                {
                    new MenuItemViewModel(isSeparator: false, isVisible: true)
                    {
                        // Import submenu of eight entries. The first two and the last use the
                        // flags-only constructor, while the five in between pass
                        // OnMenuItemExecuted with their own import-specific CanExecute predicate.
                        // The QIF entry uses Uid 7011, the same Uid as the Import parent entry in
                        // fileMenu. It also shares its text resource with the export QIF entry,
                        // which is told apart by Uid 7012.
                        MenuItemText = MenuResources.WebConnectFileMenuItem,
                        Uid = 7034
                    },
                    new MenuItemViewModel(isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.QIFFileMenuItem,
                        Uid = 7011
                    },
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteImportQXFFileMenuItem(menu),
                        isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.GarmevoTransferFormatFileMenuItem,
                        Uid = 7053
                    },
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteAddressesMenuItem(menu),
                        isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.AddressesMenuItem,
                        Uid = 7023
                    },
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteImportSecurityPricesMenuItem(menu),
                        isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.ImportSecurityPricesFromCSVfileMenuItem,
                        Uid = 7052
                    },
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteImportTurboTaxFileMenuItem(menu),
                        isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.TurboTaxFileMenuItem,
                        Uid = 7071
                    },
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteRentalPropertyManagerVer2FileMenuItem(menu),
                        isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.RentalPropertyManagerVersion2DataMenuItem,
                        Uid = 26672
                    },
                    new MenuItemViewModel(isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.MicrosoftMoneyfileMenuItem,
                        Uid = 7051
                    }
                };

            // Export
            var exportFileMenu = new List<MenuItemViewModel>
                {
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteExportQIFFileMenuItem(menu),
                        isSeparator: false, isVisible: true)
                    {
                        // All four Export entries are executable, and each one is gated by its own
                        // CanExecuteExport predicate. The QIF and transfer-format entries reuse
                        // the text resources of their Import counterparts, so only their Uids
                        // distinguish them: 7012 against 7011, and 7048 against 7053. The two
                        // TurboTax report entries have no Import counterpart.
                        MenuItemText = MenuResources.QIFFileMenuItem,
                        Uid = 7012
                    },
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteExportQXFFileMenuItem(menu),
                        isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.GarmevoTransferFormatFileMenuItem,
                        Uid = 7048
                    },
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteExportTurboTaxScheduleReportMenuItem(menu),
                        isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.ExportTTTaxScheduleReportMenuItem,
                        Uid = 7070
                    },
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteExportTurboTaxCapitalGainsReportMenuItem(menu),
                        isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.ExportTTCapitalGainsReportMenuItem,
                        Uid = 7245
                    }
                };

            // File Operations
            var fileOperationsMenu = new List<MenuItemViewModel>
                {
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteFileOperationsCopyMenuItem(menu),
                        isSeparator: false, isVisible: true)
                    {
                        // File Operations submenu. Copy (Uid 7002, which matches the File
                        // Operations parent entry) and Year-End Copy (7007) are executable and
                        // gated by predicates. Validate and Repair (7005) and Find Files (7041)
                        // use the flags-only constructor but are marked FireAlways, like the
                        // parent entry they sit under.
                        MenuItemText = MenuResources.FileOperationsCopyMenuItem,
                        Uid = 7002
                    },
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteYearEndCopyMenuItem(menu),
                        isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.YearEndCopyMenuItem,
                        Uid = 7007
                    },
                    new MenuItemViewModel(isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.ValidateNRepairMenuItem,
                        Uid = 7005,
                        FireAlways = true
                    },
                    new MenuItemViewModel(isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.FindGarmevoFilesMenuItem,
                        Uid = 7041,
                        FireAlways = true
                    }
                };

            // Print
            var printMenu = new List<MenuItemViewModel>
                {
                    new MenuItemViewModel(isSeparator: false, isVisible: true)
                    {
                        // Print submenu, attached as Children of the Printer Setup entry (Uid
                        // 26024). The reports/graphs entry (7013) and the checks entry (7015) get
                        // no delegates here. Only the invoices entry (7022) is gated, by
                        // CanExecutePrintingInvoiceMenuItem.
                        MenuItemText = MenuResources.ForReportsOrGraphsMenuItem,
                        Uid = 7013
                    },
                    new MenuItemViewModel(isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.ForPrintingChecksMenuItem,
                        Uid = 7015
                    },
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecutePrintingInvoiceMenuItem(menu),
                        isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.ForPrintingInvoicesMenuItem,
                        Uid = 7022
                    }
                };


            // Top-level File entries, shown in list order: 17 entries, four of which are
            // separators. The separators are full view models built with positional true, true,
            // meaning separator and visible. Three of them share the
            // CanExecuteMiniModeMenuItemSeparator predicate, so changing that predicate affects
            // all three, and one uses CanExecuteRestoreFromBackupMenuItemSeparator. The submenu
            // parent entries take the locals above through Children, which is why those locals
            // must be declared before this list.
            var fileMenu = new List<MenuItemViewModel>
                {
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteNewMenuItem(menu),
                        isSeparator: false, isVisible: true)
                    {
                        // New File entry, Uid 7000. In this list only New, Open, File Operations
                        // and the top-level Restore From Backup entry set FireAlways. Open also
                        // carries the Ctrl+O gesture.
                        MenuItemText = MenuResources.File_NewGarmevoFileMenuItem,
                        Uid = 7000,
                        FireAlways = true
                    },
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteOpenMenuItem(menu),
                        isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.File_OpenGarmevoFileMenuItem,
                        Uid = 7001,
                        InputGestureModifier = ModifierKeys.Control,
                        InputGestureKey = Key.O,
                        FireAlways = true
                    },
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteSaveAsMenuItem(menu),
                        isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.File_SaveCopyAsMenuItem,
                        Uid = 7049
                    },
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteShowThisFileMenuItem(menu),
                        isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.FIle_ShowThisFileOnMyComputerMenuItem,
                        Uid = 7050
                    },
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteMiniModeMenuItemSeparator(menu),
                        true, true),
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteSetPasswordForThisDataFileMenuItem(menu),
                        isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.FIle_SetPasswordForThisDataFileMenuItem,
                        Uid = 7008
                    },
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteSetPasswordToModifyTransactionsMenuItem(menu),
                        isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.File_SetPasswordToModifyTransactionsMenuItem,
                        Uid = 7009
                    },
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteMiniModeMenuItemSeparator(menu),
                        true, true),
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteBackupNRestoreMenuItem(menu),
                        isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.File_BackupNRestoreMenuItem,
                        Uid = 7010,
                        Children = backupNrestoreMenu
                    },
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteImportMenuItem(menu),
                        isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.File_FileImportMenuItem,
                        Uid = 7011,
                        Children = importFileMenu
                    },
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteExportMenuItem(menu),
                        isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.File_FileExportMenuItem,
                        Uid = 7012,
                        Children = exportFileMenu
                    },
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteFileOperationsItem(menu),
                        isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.File_FileOperationsMenuItem,
                        Uid = 7002,
                        Children = fileOperationsMenu,
                        FireAlways = true
                    },
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteRestoreFromBackupMenuItemSeparator(menu),
                        true, true),
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteMiniModeRestoreFromBackupMenuItem(menu),
                        isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.RestoreFromBackupMenuItem,
                        Uid = 7038,
                        FireAlways = true
                    },
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteMiniModeMenuItemSeparator(menu),
                        true, true),
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecutePrintSetupCommand(menu),
                        isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.File_PrinterSetupMenuItem,
                        Uid = 26024,
                        Children = printMenu
                    },
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecutePrintChecksCommand(menu),
                        isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.File_PrintChecksMenuItem,
                        Uid = 7016
                    }
                };
            // Children is appended to here, whereas the submenu parent entries above assign it.
            // This line therefore relies on the constructor leaving Children as a non-null list;
            // AddRange on a null list would throw a NullReferenceException.
            file.Children.AddRange(fileMenu);
            // The caller receives the root with all 17 top-level entries and their submenus
            // attached.
            return file;
        }

        /// <summary>
        /// Builds the Investing menu tree. It creates three submenu lists (accounts, download
        /// activity and tools), then a top-level list that also calls BuildInvestingReportsMenu
        /// inline for the reports submenu, and appends that list to an executable root item.
        /// </summary>
        private MenuItemViewModel BuildInvestingMenu()
        {
            // Unlike the File root, the Investing root is executable and gated by
            // CanExecuteInvestingMenuItem. It uses positional false, true (not a separator,
            // visible) and sets no FireAlways. It shares the SubMenuClosed callback with the File
            // root but loads through OnLoadInvestingViews.
            var investing = new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteInvestingMenuItem(menu),
                        false, true)
            {
                MenuItemText = MenuResources.InvestingMenuItem,
                MenuLoadedDelegate = OnLoadInvestingViews,
                SubmenuClosedDelegate = SubMenuClosed
            };

            // Investing Accounts submenu. Account List (7301, Ctrl+A) and Add Account (7812) use
            // the flags-only constructor. The list ends with a separator gated by
            // CanExecuteInvestingAccountChildrenSeparator. The parent entry that receives this
            // list also sets MenuLoadedDelegate to OnLoadInvestingAccts.
            var investingAccountsMenu = new List<MenuItemViewModel>
                {
                    new MenuItemViewModel(isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.AccountListMenuItem,
                        Uid = 7301,
                        InputGestureModifier = ModifierKeys.Control,
                        InputGestureKey = Key.A
                    },
                    new MenuItemViewModel(isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.AddAccountMenuItem,
                        Uid = 7812
                    },
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteInvestingAccountChildrenSeparator(menu),
                        true, true)
                };

            // Download Activity submenu of five entries. Quotes (7150) and One Step Update (6404)
            // are flags-only. Historical Prices (6419) and Update Portfolio (7153) are gated by
            // their own predicates. The separator before One Step Update uses the two-flag
            // constructor with no predicate, unlike the gated separators elsewhere in this file.
            var investingQuotesMenu = new List<MenuItemViewModel>
                {
                    new MenuItemViewModel(isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.QuotesMenuItem,
                        Uid = 7150
                    },
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteHistoricalPricesMenuItem(menu),
                        isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.HistoricalPricesMenuItem,
                        Uid = 6419
                    },
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteUpdatePortfolioMenuItem(menu),
                        isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.UpdatePortfolioMenuItem,
                        Uid = 7153
                    },
                    new MenuItemViewModel(true, true),
                    new MenuItemViewModel(isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.OneStepUpdateMenuItem,
                        Uid = 6404
                    }
                };

            // Investing Tools submenu. Buy or Sell Preview (7158), Capital Gains Estimator (7290)
            // and Portfolio Analyzer (7291) are gated by predicates, while Security Detail View
            // (7255) is flags-only. The list ends with a separator gated by
            // CanExecuteRRSPSummaryMenuItemSeparator. The parent entry loads through
            // OnLoadInvestingToolsChildren.
            var investingDoSomethingMenu = new List<MenuItemViewModel>
                {
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteBuyOrSellPreviewMenuItem(menu),
                        isSeparator: false, isVisible: true)
                    {
                        // This predicate, CanExecuteBuyOrSellPreviewMenuItem, is the only one
                        // referenced by this entry. Each tools entry names a distinct predicate,
                        // so each can be enabled or disabled on its own.
                        MenuItemText = MenuResources.BuyOrSellPreviewMenuItem,
                        Uid = 7158
                    },
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteInvestingCapitalGainsEstimatorMenuItem(menu),
                        isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.CapitalGainsEstimatorMenuItem,
                        Uid = 7290
                    },
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecutePortfolioAnalyzerMenuItem(menu),
                        isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.PortfolioAnalyzerMenuItem,
                        Uid = 7291
                    },
                    new MenuItemViewModel(isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.SecurityDetailViewMenuItem,
                        Uid = 7255
                    },
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteRRSPSummaryMenuItemSeparator(menu),
                        true, true)
                };

            // Top-level Investing entries: 14 in list order, six of them separators. Five
            // separators are plain two-flag view models, and the one after Online Portfolio reuses
            // CanExecuteOnlinePortfolioMenuItem, the same predicate as the entry above it. The
            // four submenu parent entries set no Uid in these initializers, while the leaf entries
            // do. Security List carries Ctrl+Y.
            var investingChildren = new List<MenuItemViewModel>
                {
                    new MenuItemViewModel(isSeparator: false, isVisible: true)
                    {
                        // Go To Investing entry, Uid 7250, built with the flags-only constructor.
                        // It is followed directly by an ungated separator.
                        MenuItemText = MenuResources.GoToInvestingMenuItem,
                        Uid = 7250
                    },
                    new MenuItemViewModel(true, true),
                    new MenuItemViewModel(isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.InvestingAccountsMenuItem,
                        Children = investingAccountsMenu,
                        MenuLoadedDelegate = OnLoadInvestingAccts
                    },
                    new MenuItemViewModel(true, true),
                    new MenuItemViewModel(isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.MemorizedInvestmentTransactionsMenuItem,
                        Uid = 7309
                    },
                    new MenuItemViewModel(isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.SecurityListMenuItem,
                        Uid = 7306,
                        InputGestureModifier = ModifierKeys.Control,
                        InputGestureKey = Key.Y
                    },
                    new MenuItemViewModel(true, true),
                    new MenuItemViewModel(isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.DownloadActivityMenuItem,
                        Children = investingQuotesMenu
                    },
                    new MenuItemViewModel(true, true),
                    new MenuItemViewModel(isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.InvestingToolsMenuItem,
                        Children = investingDoSomethingMenu,
                        MenuLoadedDelegate = OnLoadInvestingToolsChildren
                    },
                    new MenuItemViewModel(true, true),
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteOnlinePortfolioMenuItem(menu),
                        isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.OnlinePortfolioMenuItem,
                        Uid = 7164
                    },
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteOnlinePortfolioMenuItem(menu),
                        true, true),
                    new MenuItemViewModel(
                        (menu) => OnMenuItemExecuted(menu),
                        (menu) => CanExecuteInvestingReportsMenuItem(menu),
                        isSeparator: false, isVisible: true)
                    {
                        MenuItemText = MenuResources.InvestingReportsMenuItem,
                        Children = BuildInvestingReportsMenu()
                    }
                };

            // As in the File builder, the entries are appended to the root's existing Children
            // list rather than assigned. The reports subtree from BuildInvestingReportsMenu was
            // already built while the list above was initialised, so it is rebuilt on every call
            // to this method.
            investing.Children.AddRange(investingChildren);

            // The caller receives the Investing root with its 14 top-level entries and all nested
            // submenus attached.
            return investing;
        }
        #endregion


    }
}
