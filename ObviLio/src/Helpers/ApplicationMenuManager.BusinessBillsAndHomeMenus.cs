/*
 * Builds three top-level menu trees, Business, Bills and Home, as MenuItemViewModel objects for
 * ApplicationMenuManager. Each builder follows the same path: it creates the top-level item with
 * its execute handler, can-execute predicate and load and close hooks, builds the child entries as
 * lists or arrays, nests any submenus through Children, and appends the finished children to the
 * parent with AddRange before returning it. Display order follows list order, and entries built
 * without delegates carry only a Uid and text. The builders share the class's handlers, such as
 * OnMenuItemExecuted and SubMenuClosed, rather than any state of their own.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Garmevo;
using CyroLix;
using ObviLio.Extensions;
using ObviLio.ViewModels;
using ObviLio.Resources.Strings.Menus;
using ObviLio.Views;
using QWViewModels = ObviLio.ViewModels;

namespace ObviLio.Helpers
{
    public partial class ApplicationMenuManager
    {
        #region Menu Item creation and Configuration

        /// <summary>
        /// Creates and configures the Business top level menu item.
        /// This menu item should always be created and configured before adding it to the parent menu container.
        /// </summary>
        private MenuItemViewModel BuildBusinessMenu()
        {
            #region Business Menu Item Creation and Configuration
            // The parent is created first so its Children collection exists for the AddRange at
            // the end of the method. It uses the two-argument constructor, and its predicate is
            // the only one in this file whose name starts in lower case. Both hooks are instance
            // methods of the partial class, so calling the builder ties this item to this manager.
            MenuItemViewModel businessMenuItem = new MenuItemViewModel(OnMenuItemExecuted, canExecuteBusinessMenuItem)
            {
                MenuItemText = MenuResources.BusinessMenuItem,    // Set the menu item text...
                MenuLoadedDelegate = OnLoadBusinessChildren,
                SubmenuClosedDelegate = SubMenuClosed
            };
            #endregion

            #region Business Accounts menu item creation and configuration

            // These are the entries of the Business Accounts submenu. The third entry gets no text
            // or Uid. It shares OnMenuItemExecuted with other entries but has its own predicate,
            // so whether it is available is decided apart from the two entries above it.
            List<MenuItemViewModel> businessAccountsMenuItems = new List<MenuItemViewModel>()
            {
                  new MenuItemViewModel()
                    {
                        // Along with the text, this entry records Control and A as its input
                        // gesture. It is one of two entries in the file that set a gesture, the
                        // other being the bill and income reminders entry with Control and J.
                        Uid = 7301,
                        MenuItemText = MenuResources.AccountListMenuItem,
                        InputGestureModifier = ModifierKeys.Control,
                        InputGestureKey = Key.A
                    },
                new MenuItemViewModel()
                    {
                        Uid = 7807,
                        MenuItemText = MenuResources.AddAccountMenuItem,
                    },
                   new MenuItemViewModel(OnMenuItemExecuted, CanExecuteBusinessAccountChilderSeparator, true)
            };
            #endregion

            #region Customers menu item creation and configuration

            // The Customers submenu has two plain entries, each with only a Uid and text, so
            // neither has its own predicate.
            List<MenuItemViewModel> customersMenuItems = new List<MenuItemViewModel>()
            {
                new MenuItemViewModel()
                {
                    // Each plain entry's Uid is a fixed number set directly on it, and nothing
                    // here checks the numbers against each other. When adding an entry, read the
                    // numbers across all of ApplicationMenuManager before choosing one.
                    Uid = 7889,
                    MenuItemText = MenuResources.AddCustomerMenuItem,
                },
                new MenuItemViewModel()
                {
                    Uid = 7867,
                    MenuItemText = MenuResources.CreateProjectOrJobMenuItem,
                }
            };
            #endregion

            #region Invoices 'n Estimates ('n') menu item creation, configuration, and attachment of sub-menu items

            // The Invoices and Estimates submenu is the longest list in this file. It mixes
            // entries that have text with textless entries built as new MenuItemViewModel(true),
            // which split it into groups: receivables actions, print statements, estimates, saved
            // items and messages, and invoice form design. Inserting an entry means placing it
            // between the right textless entries.
            var invoicesnEstimatessMenuItem = new List<MenuItemViewModel>()
            {
                new MenuItemViewModel()
                {
                    // None of the entries in this list passes a handler or predicate to its
                    // constructor, unlike several top-level Business entries. Any per-entry
                    // enablement would need the delegate constructor.
                    Uid = 7850,
                    MenuItemText = MenuResources.CreateInvoiceMenuItem,
                },
                new MenuItemViewModel()
                {
                    Uid = 7851,
                    MenuItemText = MenuResources.ReceiveCustomerPaymentMenuItem,
                },
               new MenuItemViewModel()
                {
                    Uid = 7853,
                    MenuItemText = MenuResources.IssueCreditMenuItem,
                },
               new MenuItemViewModel()
                {
                    Uid = 7854,
                    MenuItemText = MenuResources.IssueRefundMenuItem,
                },
               new MenuItemViewModel()
                {
                    Uid = 7877,
                    MenuItemText = MenuResources.CreateFinanceChargeMenuItem,
                },
              new MenuItemViewModel()
                {
                    Uid = 7861,
                    MenuItemText = MenuResources.ViewAllInvoicesMenuItem,
                },

               new MenuItemViewModel()
                {
                    Uid = 26685,
                    MenuItemText = MenuResources.ReportMyAccountsReceivableMenuItem,
                },
               new MenuItemViewModel(true),
               new MenuItemViewModel()
               {
                    Uid = 7856,
                    MenuItemText = MenuResources.PrintStatementsMenuItem,
               },
               new MenuItemViewModel(true),
               new MenuItemViewModel()
                {
                    Uid = 7869,
                    MenuItemText = MenuResources.CreateEstimateMenuItem,
                },
              new MenuItemViewModel(true),
               new MenuItemViewModel()
                {
                    Uid = 7855,
                    MenuItemText = MenuResources.ViewAllInvoiceItemsMenuItem,
                },
              new MenuItemViewModel()
                {
                    Uid = 7864,
                    MenuItemText = MenuResources.ViewSavedCustomerMessagesMenuItem,
                },
              new MenuItemViewModel(true),
              new MenuItemViewModel()
               {
                    Uid = 7892,
                    MenuItemText = MenuResources.DesignInvoiceFormsMenuItem
               }
            };
            #endregion

            #region Bills 'n Vendors ('n') menu item creation, configuration, and attachment of sub-menu items

            // The Bills and Vendors submenu has six plain entries and no textless groupings. The
            // last entry's Uid sits in the same five-digit range as the receivables report entry
            // in the invoices list.
            var bills_nVendorsMenuItems = new List<MenuItemViewModel>()
            {
                new MenuItemViewModel()
                {
                    // Entries here keep the order in which the list literal declares them, because
                    // the list is later handed to Children unchanged.
                    Uid = 7890,
                    MenuItemText = MenuResources.AddVendorMenuItem,
                },
                new MenuItemViewModel()
                {
                    Uid = 7857,
                    MenuItemText = MenuResources.CreateBillMenuItem,
                },
                   new MenuItemViewModel()
                {
                    Uid = 7858,
                    MenuItemText = MenuResources.MakePaymentToVendorMenuItem,
                },
                   new MenuItemViewModel()
                {
                    Uid = 7859,
                    MenuItemText = MenuResources.ReceiveCreditMenuItem,
                },
                   new MenuItemViewModel()
                {
                    Uid = 7860,
                    MenuItemText = MenuResources.ReceiveRefundMenuItem,
                },
                new MenuItemViewModel()
                {
                    Uid = 26687,
                    MenuItemText = MenuResources.ReportMyAccountsPayableMenuItem,
                }
            };
            #endregion

            #region Online Tools menu item creation, config, and attachment of sub-menu items

            // This one-entry list uses the four-argument constructor. Its predicate,
            // CanExecuteSmallBusinessGuidanceMenuItem, sets whether the guidance entry is
            // available apart from its parent Online Tools item, which has a predicate of its own.
            var onlineToolsMenuItem = new List<MenuItemViewModel>()
            {
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteSmallBusinessGuidanceMenuItem, false, true)
                {
                    // Unlike the plain entries above, this entry sets its Uid and text in an
                    // initializer on top of the delegate constructor, so it has both a handler and
                    // an identifier.
                    Uid = 7895,
                    MenuItemText = MenuResources.SmallBusinessGuidanceMenuItem,
                },
            };
            #endregion

            #region Assemble the Business menu items and sub-menu items
            // This list sets the final layout of the Business menu. Submenu parents such as
            // Business Accounts, Customers, Invoices and Bills and Vendors have no Uid and take
            // their Children from the lists built above. Several later entries and textless
            // entries get their own predicates, so parts of the menu can be turned on or off one
            // at a time. The Business Reports entry calls BuildBusinessReportsMenu inline, so its
            // children are built again on every call to this method.
            List<MenuItemViewModel> businessMenuItems = new List<MenuItemViewModel>()
            {
                new MenuItemViewModel()
                {
                    // The Business Accounts parent below also sets MenuLoadedDelegate to
                    // OnLoadBusinessAccts, giving that submenu a load hook of its own apart from
                    // the top-level OnLoadBusinessChildren.
                    Uid = 7265,
                    MenuItemText = MenuResources.GoToBusinessMenuItem
                },
                new MenuItemViewModel(true),
                new MenuItemViewModel()
                {
                    MenuItemText = MenuResources.BusinessAccountsMenuItem,
                    Children = new ObservableCollectionExt<MenuItemViewModel>(businessAccountsMenuItems),
                    MenuLoadedDelegate = OnLoadBusinessAccts
                },
                new MenuItemViewModel(true),
                new MenuItemViewModel()
                {
                    MenuItemText = MenuResources.CustomersMenuItem,
                    Children = new ObservableCollectionExt<MenuItemViewModel>(customersMenuItems),
                },
                new MenuItemViewModel()
                {
                    MenuItemText = MenuResources.InvoicesNEstimatesMenuItem,
                    Children = new ObservableCollectionExt<MenuItemViewModel>(invoicesnEstimatessMenuItem),
                },
                new MenuItemViewModel()
                {
                    MenuItemText = MenuResources.BillsNVendorsMenuItem,
                    Children = new ObservableCollectionExt<MenuItemViewModel>(bills_nVendorsMenuItems),
                },
                new MenuItemViewModel(true),
                new MenuItemViewModel()
                {
                    Uid = 7866,
                    MenuItemText = MenuResources.ProjectOrJobListMenuItem
                },

                new MenuItemViewModel()
                {
                    Uid = 7868,
                    MenuItemText = MenuResources.EstimateListMenuItem
                },

                new MenuItemViewModel()
                {
                    Uid = 7861,
                    MenuItemText = MenuResources.PrintInvoicesOrInvoicesListMenuItem
                },
                new MenuItemViewModel()
                {
                    Uid = 7852,
                    MenuItemText = MenuResources.UnpaidInvoicesListMenuItem
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteManageBusinessInformationMenuItem, false)
                {
                    Uid = 7142,
                    MenuItemText = MenuResources.ManageBusinessInformationMenuItem,
                },

                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteSalesTaxCodeListMenuItem, false)
                {
                    Uid = 7316,
                    MenuItemText = MenuResources.SalesTaxCodeListMenuItem
                },

                 new MenuItemViewModel(OnMenuItemExecuted, CanExecuteManageBusinessInformationMenuItemSeparator, true),
                new MenuItemViewModel()
                {
                    Uid = 7891,
                    MenuItemText = MenuResources.MileageTrackerMenuItem
                },

                   new MenuItemViewModel(OnMenuItemExecuted, CanExecuteManageMileageTrackerMenuItemSeparator, true),
                 new MenuItemViewModel(OnMenuItemExecuted, CanExecuteOnlineToolsMenuItem, false)
                    {
                        MenuItemText = MenuResources.OnlineToolsMenuItem,
                        Children = new ObservableCollectionExt<MenuItemViewModel>(onlineToolsMenuItem)
                    },
              new MenuItemViewModel(OnMenuItemExecuted, CanExecuteEmployeePayrollManagementMenuItem, false)
                    {
                        Uid = 7865,
                        MenuItemText = MenuResources.EmployeePayrollManagementMenuItem
                    },
                   new MenuItemViewModel(OnMenuItemExecuted, CanExecuteBusinessReportsMenuItemSeparator, true),

                  new MenuItemViewModel(OnMenuItemExecuted, CanExecuteBusinessReportsMenuItem, false)
                    {
                        MenuItemText = MenuResources.BusinessReportsMenuItem,
                        Children = new ObservableCollectionExt<MenuItemViewModel>(BuildBusinessReportsMenu())
                    },

            };

            // Children is appended to, not replaced, so calling this twice on the same parent
            // would add the list twice. Here the parent is always new, so it starts empty of these
            // entries.
            businessMenuItem.Children.AddRange(businessMenuItems);
            #endregion

            // The caller gets a fully filled tree. Attaching it to a container is left to that
            // caller.
            return businessMenuItem;
        }

        /// <summary>
        /// Creates and configures the Bills top level menu item.
        /// This menu item should always be created and configured before adding it to the parent menu container.
        /// </summary>
        private MenuItemViewModel BuildBillsMenu()
        {
            #region Create top level Bills menu item

            // The Bills parent uses the three-argument constructor with false, like the Home
            // parent below, while the Business parent uses the two-argument form. It sets
            // OnLoadBillsViews as its load hook and shares SubMenuClosed for closing.
            MenuItemViewModel billsMenuItem = new MenuItemViewModel(OnMenuItemExecuted, CanExecuteBillsMenuItem, false)
            {
                MenuItemText = MenuResources.BillsMenuItem,    // Set text for the TopLevel Menu Item
                MenuLoadedDelegate = OnLoadBillsViews,          // Set the loaded callback
                SubmenuClosedDelegate = SubMenuClosed
            };
            #endregion

            // Build submenu for Add Reminder
            var billsAddReminderMenuItems = new List<MenuItemViewModel>()
            {
                new MenuItemViewModel()
                {
                    // These two reminder entries become the Add Reminder submenu, whose parent
                    // sets OnLoadBillsAddReminder as its own load hook.
                    Uid = 6448,
                    MenuItemText = MenuResources.Bills_IncomeReminderMenuItem
                },
                new MenuItemViewModel()
                {
                    Uid = 6449,
                    MenuItemText = MenuResources.Bills_PaychequeReminderMenuItem
                }
            };

            // An array is used here instead of a list, and AddRange accepts either. The order
            // still sets position: go-to entry, textless entry, Add Reminder submenu, add bill,
            // textless entry, the reminders manager with Control and J, then a textless entry and
            // the link entry.
            MenuItemViewModel[] billsMenuItems = new MenuItemViewModel[]{
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteBills_GoToBillsMenuItem, false)
                {
                    // The add bill entry further down passes null as its predicate, unlike its
                    // siblings that have a handler, so its availability is not tied to any
                    // predicate in this file.
                    Uid = 6446,
                    MenuItemText = MenuResources.Bills_GoToBillsMenuItem,
                },
                new MenuItemViewModel(true),
                new MenuItemViewModel()
                {
                    MenuItemText = MenuResources.Bills_AddReminderMenuItem,
                    Children = new ObservableCollectionExt<MenuItemViewModel>(billsAddReminderMenuItems),
                    MenuLoadedDelegate = OnLoadBillsAddReminder
                },
                new MenuItemViewModel(OnMenuItemExecuted, null, false)
                {
                    Uid = 15603,
                    MenuItemText = MenuResources.Bills_AddBillMenuItem,
                },
                new MenuItemViewModel(true),
                new MenuItemViewModel()
                {
                    Uid = 7310,
                    MenuItemText = MenuResources.Bills_ManageBillIncomeRemindersMenuItem,
                    InputGestureModifier = ModifierKeys.Control,
                    InputGestureKey = Key.J
                },

                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteLinkToReminder, true),
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteLinkToReminder, false)
                {
                    Uid = 15601,
                    MenuItemText = MenuResources.LinkToReminder
                }

            };

            // AddRange appends all eight array entries at once, after the parent is fully set up.
            billsMenuItem.Children.AddRange(billsMenuItems);

            // The Bills tree is returned whole, with its Add Reminder submenu already nested.
            return billsMenuItem;
        }

        /// <summary>
        /// Builds the Home top-level item and its five children. It follows the same create, fill
        /// and append order as the Business and Bills builders.
        /// </summary>
        private MenuItemViewModel BuildHomeMenu()
        {
            #region Home Menu Item Creation and Configuration
            // As with Bills, the parent passes its own predicate and sets OnLoadHomeMenuItem and
            // SubMenuClosed as its hooks.
            MenuItemViewModel homeMenuItem = new MenuItemViewModel(OnMenuItemExecuted, CanExecuteHomeMenuItem, false)
            {
                MenuItemText = MenuResources.HomeMenuItem,    // Set the menu item text...
                MenuLoadedDelegate = OnLoadHomeMenuItem,
                SubmenuClosedDelegate = SubMenuClosed
            };
            #endregion

            #region Assemble the Home menu items and sub-menu items
            // Every Home entry, including the textless one, passes OnMenuItemExecuted and a
            // predicate of its own. So each of the five can be decided on its own, with no plain
            // entries in this menu.
            MenuItemViewModel[] homeMenuItems = new MenuItemViewModel[]{
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteHome_GoToHomeMenuItem, false)
                {
                    // Home entries use Uids in two ranges: 7497 for the go-to entry and 6480 to
                    // 6482 for the three view-customizing entries that follow the textless entry.
                    Uid = 7497,
                    MenuItemText = MenuResources.Home_GoToHomeMenuItem
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteCustomizeHomeMenuItemSeparator, true),
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteCustomizeHomeMenuItem, false)
                {
                    Uid = 6480,
                    MenuItemText = MenuResources.Home_CustomizeThisViewMenuItem
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteHome_AddCustomViewMenuItem, false)
                {
                    Uid = 6481,
                    MenuItemText = MenuResources.Home_AddCustomViewMenuItem
                },
                new MenuItemViewModel(OnMenuItemExecuted, CanExecuteDeleteHomeTabMenuItem, false)
                {
                   Uid =  6482,
                    MenuItemText = MenuResources.Home_DeleteThisViewMenuItem
                }
            };

            // Appending once to a new parent gives exactly five children, in array order.
            homeMenuItem.Children.AddRange(homeMenuItems);
            #endregion

            // The finished Home tree is returned to the caller for attaching.
            return homeMenuItem;
        }
        #endregion
        
    }
}
