/*
 * Keeps the partnership summary table sized so the total row and an open detail pane stay visible,
 * moves the row selection with the Up and Down keys, and builds a per-row action menu on demand.
 * It listens to the view model's PropertyChanged and resubscribes whenever DataContext changes. A
 * change to IsDetailVisible recomputes the table's height cap; a change to DetailRows scrolls the
 * detail pane and keeps the selected row in view. Menu choices call static EntityDashboardHost
 * callbacks through ?., so an unset callback does nothing. Scrolls, menu openings and most menu
 * choices log usage events.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvmeFen.EntityDashboard.Models;
using EvmeFen.EntityDashboard.ViewModel.Cards;

namespace EvmeFen.EntityDashboard.View.Cards
{
    /// <summary>
    /// Investment Partnership analysis card.
    /// </summary>
    public partial class InvestmentPartnershipCard : UserControl
    {
        /// <summary>Minimum height reserved for the detail pane when open.</summary>
        private const double DetailPaneMinHeight = 150;

        /// <summary>Minimum height the summary table may be squeezed to.</summary>
        private const double SummaryMinHeight = 90;

        public InvestmentPartnershipCard()
        {
            this.InitializeComponent();
            this.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(this.OnScrollChanged));
            this.DataContextChanged += this.OnDataContextChanged;
            // Focusable lets the Focus() call in the mouse-down handler succeed, so the card can
            // receive the arrow keys handled in OnCardKeyDown.
            this.Focusable = true;
            this.PreviewMouseLeftButtonDown += this.OnCardPreviewMouseLeftButtonDown;
            this.KeyDown += this.OnCardKeyDown;
            // The card and the total row can each change size on their own, and either change
            // alters the space left for the summary table, so both trigger a recompute.
            this.SizeChanged += (s, e) => this.UpdateSummaryCap();
            TotalRowHost.SizeChanged += (s, e) => this.UpdateSummaryCap();
        }

        /// <summary>
        /// Caps the summary table's height by whatever vertical space is left once the fixed
        /// ◆ Total row and the detail pane (when open) are accounted for — so parent rows
        /// permanently reserve detail-pane space and never scroll or hide behind the pane.
        /// </summary>
        private void UpdateSummaryCap()
        {
            var vm = this.DataContext as InvestmentPartnershipViewModel;
            double detailHeight =
                vm?.IsDetailVisible == true ? DetailPaneMinHeight : 0;
            double fixedHeight =
                this.CardHeaderRow.ActualHeight + this.ColumnHeaderRow.ActualHeight
                + this.TotalRowHost.ActualHeight + detailHeight;
            // Example: a 500-high card with a 40 header, a 30 column header, a 35 total row and an
            // open detail pane (150) leaves 500 - 255 = 245. At 300 high the result of 45 is
            // raised to the 90 floor, so the table never shrinks below that.
            this.SummaryScroll.MaxHeight = Math.Max(this.ActualHeight - fixedHeight, SummaryMinHeight);
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is InvestmentPartnershipViewModel oldVm)
            {
                // Detaching from the old view model stops it from driving this card once a new one
                // is bound.
                oldVm.PropertyChanged -= this.OnViewModelPropertyChanged;
            }

            if (e.NewValue is InvestmentPartnershipViewModel newVm)
            {
                newVm.PropertyChanged += this.OnViewModelPropertyChanged;
            }
        }

        private void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(InvestmentPartnershipViewModel.IsDetailVisible))
            {
                this.UpdateSummaryCap();
            }

            if (e.PropertyName == nameof(InvestmentPartnershipViewModel.DetailRows))
            {
                // Runs at Loaded priority so the new rows have been laid out before scrolling.
                // ContainerFromItem gives null for a row with no generated container, and in that
                // case the selected row is not brought into view.
                this.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    this.DetailScroll.ScrollToEnd();
                    if ((this.DataContext as InvestmentPartnershipViewModel)?.SelectedRow is { } selected
                        && this.SummaryList.ItemContainerGenerator.ContainerFromItem(selected)
                        is System.Windows.FrameworkElement container)
                    {
                        container.BringIntoView();
                    }
                }), System.Windows.Threading.DispatcherPriority.Loaded);
            }
        }

        private void OnCardPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Focus the card so it receives keyboard input.
            if (!this.IsKeyboardFocusWithin)
            {
                this.Focus();
            }
        }

        private void OnCardKeyDown(object sender, KeyEventArgs e)
        {
            var vm = this.DataContext as InvestmentPartnershipViewModel;
            if (vm == null)
            {
                return;
            }

            // Up moves the selection back one row and Down moves it forward one; marking the event
            // handled stops the arrow key from bubbling on to ancestors.
            if (e.Key == Key.Up)
            {
                vm.MoveSelection(-1);
                e.Handled = true;
            }
            else if (e.Key == Key.Down)
            {
                vm.MoveSelection(1);
                e.Handled = true;
            }
        }

        private void OnTrimmedTextToolTipOpening(object sender, ToolTipEventArgs e)
        {
            // Show the tooltip only when the name is actually being cut off.
            if (sender is not TextBlock tb
                || string.IsNullOrEmpty(tb.Text)
                || !IsTextTrimmed(tb))
            {
                // Handling the opening event cancels the tooltip.
                e.Handled = true;
            }
        }

        private static bool IsTextTrimmed(TextBlock tb)
        {
            // Left and right padding are taken off the available width; before layout ActualWidth
            // is zero, so the text counts as not trimmed.
            double available = tb.ActualWidth - tb.Padding.Left - tb.Padding.Right;
            if (available <= 0)
            {
                return false;
            }

            // Measures the full, untrimmed text with the block's own font settings, so its needed
            // width can be compared with the width it actually has.
            var formatted = new System.Windows.Media.FormattedText(
                tb.Text,
                System.Globalization.CultureInfo.CurrentCulture,
                tb.FlowDirection,
                new System.Windows.Media.Typeface(tb.FontFamily, tb.FontStyle, tb.FontWeight, tb.FontStretch),
                tb.FontSize,
                tb.Foreground);
            // The half-pixel tolerance keeps rounding differences from counting as trimming.
            return formatted.Width > available + 0.5;
        }

        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange != 0 || e.HorizontalChange != 0)
            {
                CfeMixpanel.Track("InvestmentPartnershipsSubtab", "PartnershipSummaryCard", "scroll");
            }
        }

        private void GearButton_Click(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            // When the button has no ContextMenu, nothing opens and nothing is logged.
            if (button.ContextMenu != null)
            {
                button.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                button.ContextMenu.PlacementTarget = button;
                button.ContextMenu.IsOpen = true;
                CfeMixpanel.Track("InvestmentPartnershipsSubtab", "PartnershipSummaryCard", "dotMenu", "open");
            }
        }

        private void EntityComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var vm = this.DataContext as InvestmentPartnershipViewModel;
            // Only an EntitySelectorItem selection is passed on; a cleared (null) selection leaves
            // the view model's entity unchanged.
            if (vm != null && ((ComboBox)sender).SelectedItem is EntitySelectorItem item)
            {
                vm.SelectedEntity = item;
            }
        }

        private void ActionLink_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // PreviewMouseLeftButtonDown runs before WPF places keyboard focus, so focus stays
            // wherever it was when the action menu opened (the menu item gets focus on open).
            e.Handled = true;

            // The clicked link's DataContext identifies the row; anything else ends the handler,
            // but the click has already been marked handled.
            var link = (FrameworkElement)sender;
            if (link.DataContext is not InvestmentPartnershipRow row)
            {
                return;
            }

            var vm = this.DataContext as InvestmentPartnershipViewModel;
            // A missing view model counts as having no investment accounts, which hides Capital
            // Call and Distribution.
            bool hasInvestmentAccounts = vm?.HasInvestmentAccounts == true;

            // A new menu is built on every click, so enabled states and captured values match the
            // row and view model at that moment.
            var menu = new ContextMenu();
            menu.PlacementTarget = link;
            menu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;

            // ─── Partnership section (always shown) ───
            var closePartnership = new MenuItem { Header = "Close Partnership" };
            var closeHandles = row.TransactionAccounts;
            // Close Partnership needs an account. With none it stays visible but disabled;
            // otherwise it always uses the first account's handle, even when the row has several.
            if (closeHandles == null || closeHandles.Count == 0)
            {
                closePartnership.IsEnabled = false;
            }
            else
            {
                int closeHandle = closeHandles[0].Handle;
                closePartnership.Click += (s, args) =>
                {
                    CfeMixpanel.Track("InvestmentPartnershipsSubtab", "PartnershipSummaryCard", "actionMenu", "Close Partnership");
                    EntityDashboardHost.OnClosePartnership?.Invoke(row.SecRef, closeHandle);
                };
            }
            menu.Items.Add(closePartnership);

            var editPartnership = new MenuItem { Header = "Edit Partnership" };
            // SecRef is read once and captured, so the callback gets the value the row had when
            // the menu was built.
            int editSecRef = row.SecRef;
            editPartnership.Click += (s, args) =>
            {
                CfeMixpanel.Track("InvestmentPartnershipsSubtab", "PartnershipSummaryCard", "actionMenu", "EditPartnership");
                EntityDashboardHost.OnEditPartnership?.Invoke(editSecRef);
            };
            menu.Items.Add(editPartnership);

            var moveTransactions = new MenuItem { Header = "Move Investment Partnership Transactions" };
            int moveSecRef = row.SecRef;
            moveTransactions.Click += (s, args) =>
            {
                CfeMixpanel.Track("InvestmentPartnershipsSubtab", "PartnershipSummaryCard", "actionMenu", "MoveIPTransactions");
                EntityDashboardHost.OnMovePartnershipTransactions?.Invoke(moveSecRef);
            };
            menu.Items.Add(moveTransactions);

            // ─── Investment Account section (hidden when entity has no investment accounts) ───
            if (hasInvestmentAccounts)
            {
                menu.Items.Add(new Separator());

                var capitalCall = new MenuItem { Header = "Capital Call" };
                WireAccountAction(capitalCall, row, handle =>
                {
                    CfeMixpanel.Track("InvestmentPartnershipsSubtab", "PartnershipSummaryCard", "actionMenu", "Capital Call");
                    EntityDashboardHost.OnCapitalCall?.Invoke(row.SecRef, handle);
                });
                menu.Items.Add(capitalCall);

                var distribution = new MenuItem { Header = "Distribution" };
                WireAccountAction(distribution, row, handle =>
                {
                    CfeMixpanel.Track("InvestmentPartnershipsSubtab", "PartnershipSummaryCard", "actionMenu", "Distribution");
                    EntityDashboardHost.OnDistribution?.Invoke(row.SecRef, handle);
                });
                menu.Items.Add(distribution);
            }

            // ─── Card display section ───
            if (vm != null)
            {
                menu.Items.Add(new Separator());
                // The check mark shows the detail setting as it was when the menu opened; clicking
                // runs the toggle command and does not write IsChecked back.
                var showDetail = new MenuItem
                {
                    Header = "Show transaction detail",
                    IsCheckable = true,
                    IsChecked = vm.ShowTransactionDetail
                };
                showDetail.Click += (s, args) =>
                {
                    CfeMixpanel.Track("InvestmentPartnershipsSubtab", "PartnershipSummaryCard", "actionMenu", "Show Transaction Detail");
                    vm.ToggleShowTransactionDetailCommand.Execute(null);
                };
                menu.Items.Add(showDetail);
            }

            CfeMixpanel.Track("InvestmentPartnershipsSubtab", "PartnershipSummaryCard", "actionMenu", "open");
            menu.IsOpen = true;
        }

        // ─── Helpers ───

        /// <summary>
        /// Wires up an action menu item that requires an investment account. If the row has
        /// exactly one account, fires the action directly against that account. Otherwise the
        /// item gets a sub-menu listing the accounts (if any) plus a set-up entry.
        /// </summary>
        private static void WireAccountAction(MenuItem item, InvestmentPartnershipRow row, System.Action<int> invoke)
        {
            var accounts = row.TransactionAccounts;
            int count = accounts?.Count ?? 0;
            // One account wires the item's own Click and returns, so there is no sub-menu and no
            // set-up entry. Zero accounts, or a null list, give a sub-menu holding only Set up
            // Account.... Two or more give one entry per account, then a separator, then Set up
            // Account....
            if (count == 1)
            {
                int handle = accounts![0].Handle;
                item.Click += (s, e) => invoke(handle);
                return;
            }
            // Multiple accounts: populate a sub-menu so the user can pick which one.
            if (count > 0)
            {
                foreach (var acct in accounts!)
                {
                    var subItem = new MenuItem { Header = acct.Name };
                    // Copying the handle into a loop-local variable gives each sub-item's handler
                    // its own account handle.
                    int handle = acct.Handle;
                    subItem.Click += (s, e) => invoke(handle);
                    item.Items.Add(subItem);
                }
                item.Items.Add(new Separator());
            }
            // Always include the "Set up Account..." escape hatch.
            var setup = new MenuItem { Header = "Set up Account..." };
            setup.Click += (s, e) => EntityDashboardHost.OnSetupInvestmentAccount?.Invoke();
            item.Items.Add(setup);
        }
    }
}
