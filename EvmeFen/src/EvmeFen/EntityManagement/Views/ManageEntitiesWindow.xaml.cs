/*
 * Hosts the manage-entities view model and turns mouse gestures into calls on it: dragging a
 * single account onto an entity calls AssignAccountToEntity, and dragging an entity onto a group
 * calls AssignEntityToGroup. During each drag, a field remembers the one entity or group currently
 * highlighted through IsDragTarget, and the drop and completed handlers clear it. Closing the
 * window runs OnClosing, which shows a modal prompt about unsaved changes unless a button handler
 * has already set skipCloseConfirmation. The answer ends up in SaveResult for code that reads it
 * after the window closes. A small static helper sends the help actions to the app manager's help
 * pages.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.EntityManagement.ViewModels;
using Garmevo.Interface;
using Telerik.Windows.DragDrop;

namespace EvmeFen.EntityManagement.Views
{
    /// <summary>
    /// Window for managing entities and accounts.
    /// </summary>
    public partial class ManageEntitiesWindow : Window
    {
        /// <summary>
        /// Win32 imports used only by OnSourceInitialized to read and rewrite the native window
        /// style.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hwnd, int index);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hwnd, int index, int newStyle);

        /// <summary>
        /// GWL_STYLE selects the window's style value in Get/SetWindowLong, and WS_MINIMIZEBOX is
        /// the style bit for the minimize button.
        /// </summary>
        private const int GWL_STYLE = -16;
        private const int WS_MINIMIZEBOX = 0x00020000;
        /// <summary>
        /// Set by the Done and Add Account handlers just before Close, so OnClosing lets the window
        /// close without prompting.
        /// </summary>
        private bool skipCloseConfirmation;
        /// <summary>
        /// The entity and the group currently showing the drop highlight. At most one of each is
        /// highlighted at a time, and null means none.
        /// </summary>
        private ViewModels.Entity _dragOverEntity;
        private ViewModels.EntityGroup _dragOverGroup;

        /// <summary>
        /// Gets whether changes were saved when the window is closed.
        /// </summary>
        public bool SaveResult { get; private set; }

        /// <summary>
        /// Wires the view model both ways: as DataContext for bindings, and with OwnerWindow
        /// pointing back to this window. It then registers two drag routes: accounts from
        /// AccountsItemsControl onto EntitiesItemsControl, and entities from EntitiesItemsControl
        /// onto GroupsItemsControl.
        /// </summary>
        public ManageEntitiesWindow(ViewModels.ManageEntitiesViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            viewModel.OwnerWindow = this;

            DragDropManager.AddDragInitializeHandler(AccountsItemsControl, OnAccountDragInitialize);
            DragDropManager.AddDragOverHandler(EntitiesItemsControl, OnEntityDragOver);
            DragDropManager.AddDropHandler(EntitiesItemsControl, OnEntityDrop);
            // The completed handlers sit on the drag source controls, where each drag ends. They
            // clear any highlight that DragOver left behind when no drop handler has already
            // cleared it.
            DragDropManager.AddDragDropCompletedHandler(AccountsItemsControl, OnAccountDragCompleted);

            DragDropManager.AddDragInitializeHandler(EntitiesItemsControl, OnEntityDragInitialize);
            DragDropManager.AddDragOverHandler(GroupsItemsControl, OnGroupDragOver);
            DragDropManager.AddDropHandler(GroupsItemsControl, OnGroupDrop);
            DragDropManager.AddDragDropCompletedHandler(EntitiesItemsControl, OnEntityDragCompleted);

            // Every close path, including Close() from the button handlers, passes through
            // OnClosing.
            Closing += OnClosing;
        }

        #region Drag and Drop

        private void OnAccountDragInitialize(object sender, Telerik.Windows.DragDrop.DragInitializeEventArgs e)
        {
            var element = e.OriginalSource as FrameworkElement;
            var account = element?.DataContext as ViewModels.Account;
            // Only the pressed element's own DataContext is checked, not its ancestors. Dragging
            // is also refused while the view model reports any checkbox-selected account
            // (HasSelectedAccounts true).
            if (account == null || (DataContext as ViewModels.ManageEntitiesViewModel)?.HasSelectedAccounts == true)
            {
                e.Cancel = true;
                return;
            }

            // The account travels under the "DraggedAccount" key. OnEntityDragOver and
            // OnEntityDrop read it back with the same key, so the strings must match.
            var dataObject = new DataObject();
            dataObject.SetData("DraggedAccount", account);
            e.Data = dataObject;
            e.AllowedEffects = DragDropEffects.Move;

            // Create a custom drag visual (chip)
            e.DragVisual = new Border
            {
                Background = new System.Windows.Media.SolidColorBrush(
                    System.Windows.Media.Color.FromRgb(0xFF, 0xFC, 0xEC)),
                BorderBrush = new System.Windows.Media.SolidColorBrush(
                    System.Windows.Media.Color.FromRgb(0xCC, 0xCC, 0xCC)),
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(1),
                Padding = new Thickness(10, 5, 10, 5),
                Effect = new System.Windows.Media.Effects.DropShadowEffect
                {
                    Color = System.Windows.Media.Colors.Black,
                    Opacity = 0.15,
                    BlurRadius = 6,
                    ShadowDepth = 2
                },
                Child = new TextBlock
                {
                    Text = account.AcctName,
                    FontSize = 12,
                    FontWeight = FontWeights.SemiBold,
                    Foreground = new System.Windows.Media.SolidColorBrush(
                        System.Windows.Media.Color.FromRgb(0x1A, 0x1A, 0x1A))
                }
            };
            e.DragVisualOffset = new System.Windows.Point(10, 10);
        }

        private void OnEntityDragOver(object sender, Telerik.Windows.DragDrop.DragEventArgs e)
        {
            var dataObject = e.Data as System.Windows.IDataObject;
            var draggedAccount = dataObject?.GetData("DraggedAccount") as ViewModels.Account;
            // FindEntityFromSource walks up from the element under the pointer, so hovering over
            // any child inside an entity's visuals still finds that entity.
            var targetEntity = FindEntityFromSource(e.OriginalSource);

            // A drop is refused onto an entity marked IsDeleted, and for any drag that does not
            // carry an account.
            bool canDrop = draggedAccount != null && targetEntity != null && !targetEntity.IsDeleted;

            // The highlight changes only when the hovered target changes. Example: moving from
            // entity A to a deleted entity B clears A and leaves _dragOverEntity null; moving on
            // to entity C then highlights C.
            if (_dragOverEntity != targetEntity)
            {
                if (_dragOverEntity != null) _dragOverEntity.IsDragTarget = false;
                _dragOverEntity = canDrop ? targetEntity : null;
                if (_dragOverEntity != null) _dragOverEntity.IsDragTarget = true;
            }

            // Effects of None tells the drag that no drop is allowed over this target.
            e.Effects = canDrop ? DragDropEffects.Move : DragDropEffects.None;
            e.Handled = true;
        }

        private void OnEntityDrop(object sender, Telerik.Windows.DragDrop.DragEventArgs e)
        {
            var dataObject = e.Data as System.Windows.IDataObject;
            var draggedAccount = dataObject?.GetData("DraggedAccount") as ViewModels.Account;
            var targetEntity = FindEntityFromSource(e.OriginalSource);

            // The highlight is cleared before the checks, so a rejected drop never leaves an
            // entity highlighted.
            ClearEntityDragHighlight();

            if (draggedAccount == null || targetEntity == null || targetEntity.IsDeleted)
            {
                return;
            }

            var viewModel = (ViewModels.ManageEntitiesViewModel)DataContext;
            // The view model performs the reassignment; this handler only resolves the dragged
            // account and the target entity.
            viewModel.AssignAccountToEntity(draggedAccount, targetEntity);
            e.Handled = true;
        }

        private void OnAccountDragCompleted(object sender, Telerik.Windows.DragDrop.DragDropCompletedEventArgs e)
        {
            ClearEntityDragHighlight();
        }

        private void ClearEntityDragHighlight()
        {
            if (_dragOverEntity != null)
            {
                _dragOverEntity.IsDragTarget = false;
                _dragOverEntity = null;
            }
        }

        /// <summary>
        /// Follows the same pattern as the account drag, but the payload key is "DraggedEntity" and
        /// an entity marked IsDeleted cannot be dragged at all.
        /// </summary>
        private void OnEntityDragInitialize(object sender, Telerik.Windows.DragDrop.DragInitializeEventArgs e)
        {
            var element = e.OriginalSource as FrameworkElement;
            var entity = element?.DataContext as ViewModels.Entity;
            if (entity == null || entity.IsDeleted)
            {
                e.Cancel = true;
                return;
            }

            var dataObject = new DataObject();
            dataObject.SetData("DraggedEntity", entity);
            e.Data = dataObject;
            e.AllowedEffects = DragDropEffects.Move;

            // Create a custom drag visual (card)
            e.DragVisual = new Border
            {
                Background = new System.Windows.Media.SolidColorBrush(
                    System.Windows.Media.Colors.White),
                BorderBrush = new System.Windows.Media.SolidColorBrush(
                    System.Windows.Media.Color.FromRgb(0x5B, 0x9B, 0xD5)),
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(4),
                Padding = new Thickness(10, 5, 10, 5),
                Effect = new System.Windows.Media.Effects.DropShadowEffect
                {
                    Color = System.Windows.Media.Colors.Black,
                    Opacity = 0.15,
                    BlurRadius = 6,
                    ShadowDepth = 2
                },
                Child = new TextBlock
                {
                    Text = entity.EntityName,
                    FontSize = 12,
                    FontWeight = FontWeights.SemiBold,
                    Foreground = new System.Windows.Media.SolidColorBrush(
                        System.Windows.Media.Color.FromRgb(0x1A, 0x1A, 0x1A))
                }
            };
            e.DragVisualOffset = new System.Windows.Point(10, 10);
        }

        private void OnGroupDragOver(object sender, Telerik.Windows.DragDrop.DragEventArgs e)
        {
            var dataObject = e.Data as System.Windows.IDataObject;
            var draggedEntity = dataObject?.GetData("DraggedEntity") as ViewModels.Entity;
            var targetGroup = FindGroupFromSource(e.OriginalSource);

            // Here the deleted check applies to the target group. A deleted dragged entity was
            // already rejected when the drag started.
            bool canDrop = draggedEntity != null && targetGroup != null && !targetGroup.IsDeleted;

            if (_dragOverGroup != targetGroup)
            {
                if (_dragOverGroup != null) _dragOverGroup.IsDragTarget = false;
                _dragOverGroup = canDrop ? targetGroup : null;
                if (_dragOverGroup != null) _dragOverGroup.IsDragTarget = true;
            }

            e.Effects = canDrop ? DragDropEffects.Move : DragDropEffects.None;
            e.Handled = true;
        }

        private void OnGroupDrop(object sender, Telerik.Windows.DragDrop.DragEventArgs e)
        {
            var dataObject = e.Data as System.Windows.IDataObject;
            var draggedEntity = dataObject?.GetData("DraggedEntity") as ViewModels.Entity;
            var targetGroup = FindGroupFromSource(e.OriginalSource);

            // As with entities, the highlight is cleared before validation.
            ClearGroupDragHighlight();

            if (draggedEntity == null || targetGroup == null || targetGroup.IsDeleted)
            {
                return;
            }

            var viewModel = (ViewModels.ManageEntitiesViewModel)DataContext;
            viewModel.AssignEntityToGroup(draggedEntity, targetGroup);
            e.Handled = true;
        }

        private void OnEntityDragCompleted(object sender, Telerik.Windows.DragDrop.DragDropCompletedEventArgs e)
        {
            ClearGroupDragHighlight();
        }

        private void ClearGroupDragHighlight()
        {
            if (_dragOverGroup != null)
            {
                _dragOverGroup.IsDragTarget = false;
                _dragOverGroup = null;
            }
        }

        /// <summary>
        /// Climbs the visual tree from the hit element, checking each FrameworkElement's
        /// DataContext first and then its Tag. It returns the first EntityGroup found, or null
        /// after passing the root. The Tag check lets an element whose DataContext is something
        /// else still name its group.
        /// </summary>
        private static ViewModels.EntityGroup FindGroupFromSource(object source)
        {
            var depObj = source as System.Windows.DependencyObject;
            while (depObj != null)
            {
                var fe = depObj as FrameworkElement;
                if (fe != null)
                {
                    var group = fe.DataContext as ViewModels.EntityGroup;
                    if (group != null) return group;
                    group = fe.Tag as ViewModels.EntityGroup;
                    if (group != null) return group;
                }
                depObj = System.Windows.Media.VisualTreeHelper.GetParent(depObj);
            }
            return null;
        }

        /// <summary>
        /// The same walk as FindGroupFromSource, but for Entity. Because the nearest match wins, an
        /// element nested inside an entity resolves to that entity and not to anything further up.
        /// </summary>
        private static ViewModels.Entity FindEntityFromSource(object source)
        {
            var depObj = source as System.Windows.DependencyObject;
            while (depObj != null)
            {
                var fe = depObj as FrameworkElement;
                if (fe != null)
                {
                    var entity = fe.DataContext as ViewModels.Entity;
                    if (entity != null) return entity;
                    entity = fe.Tag as ViewModels.Entity;
                    if (entity != null) return entity;
                }
                depObj = System.Windows.Media.VisualTreeHelper.GetParent(depObj);
            }
            return null;
        }

        #endregion

        /// <summary>
        /// Closes first, skipping the unsaved-changes prompt, and only then asks the app manager to
        /// start the add-account flow with the "manageEntities" string. SaveResult is not set here,
        /// so it keeps whatever value it already has.
        /// </summary>
        private void AddAccountButton_Click(object sender, RoutedEventArgs e)
        {
            skipCloseConfirmation = true;
            Close();
            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager")
                .StartAddAccountFlow("manageEntities");
        }

        /// <summary>
        /// SaveResult is set before Close. OnClosing then returns early because of
        /// skipCloseConfirmation and leaves SaveResult true.
        /// </summary>
        private void DoneButton_Click(object sender, RoutedEventArgs e)
        {
            SaveResult = true;
            skipCloseConfirmation = true;
            Close();
        }

        /// <summary>
        /// Goes through OnClosing, which may prompt or cancel the close.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The window closes directly when the skip flag is set, there is no view model, or there
        /// are no unsaved changes. Otherwise Save sets SaveResult true and DontSave sets it false,
        /// and both let the close proceed. Cancel, which the prompt also returns when it is
        /// dismissed without a button, sets e.Cancel and keeps the window open.
        /// </summary>
        private void OnClosing(object sender, CancelEventArgs e)
        {
            var viewModel = DataContext as ViewModels.ManageEntitiesViewModel;
            if (skipCloseConfirmation || viewModel == null || !viewModel.HasUnsavedChanges)
            {
                return;
            }

            var result = ShowCloseConfirmation(viewModel);
            switch (result)
            {
                case CloseManageEntitiesConfirmationResult.Save:
                    SaveResult = true;
                    break;
                case CloseManageEntitiesConfirmationResult.DontSave:
                    SaveResult = false;
                    break;
                default:
                    e.Cancel = true;
                    break;
            }
        }

        /// <summary>
        /// Makes the prompt owned by this window and raises IsSubDialogOpen on the view model for
        /// exactly as long as ShowDialog blocks.
        /// </summary>
        private CloseManageEntitiesConfirmationResult ShowCloseConfirmation(ViewModels.ManageEntitiesViewModel viewModel)
        {
            var confirmationWindow = new CloseManageEntitiesConfirmationWindow
            {
                Owner = this
            };
            viewModel.IsSubDialogOpen = true;
            confirmationWindow.ShowDialog();
            viewModel.IsSubDialogOpen = false;
            return confirmationWindow.Result;
        }

        /// <summary>
        /// The native handle exists only once the source is initialized, so this is the earliest
        /// point at which the style can be edited. Clearing the bit with style &amp;
        /// ~WS_MINIMIZEBOX leaves every other style bit unchanged.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            var hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            int style = GetWindowLong(hwnd, GWL_STYLE);
            SetWindowLong(hwnd, GWL_STYLE, style & ~WS_MINIMIZEBOX);
        }

        private void FilterComboBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Only scroll the list when the dropdown is open.
            // Otherwise, prevent the combo box from changing its selected item.
            if (sender is ComboBox combo && !combo.IsDropDownOpen)
            {
                // Marking the preview event handled also suppresses the bubbling MouseWheel event,
                // so any enclosing ScrollViewer does not scroll either while the pointer is over a
                // closed combo box.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Clicking anywhere on a row toggles its checkbox state. A row with IsSelectable false
        /// ignores the click and leaves the event unhandled.
        /// </summary>
        private void AccountRow_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var row = sender as FrameworkElement;
            var account = row?.DataContext as ViewModels.Account;
            if (account == null || !account.IsSelectable)
            {
                return;
            }

            account.IsSelected = !account.IsSelected;
            e.Handled = true;
        }

        /// <summary>
        /// Opens the button's ContextMenu on a normal left click, anchored below the button; a
        /// button without a ContextMenu does nothing. GroupMenuButton_Click and
        /// GearMenuButton_Click repeat this exactly.
        /// </summary>
        private void EntityMenuButton_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button?.ContextMenu != null)
            {
                button.ContextMenu.PlacementTarget = button;
                button.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                button.ContextMenu.IsOpen = true;
            }
        }

        private void GroupMenuButton_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button?.ContextMenu != null)
            {
                button.ContextMenu.PlacementTarget = button;
                button.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                button.ContextMenu.IsOpen = true;
            }
        }

        private void GearMenuButton_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button?.ContextMenu != null)
            {
                button.ContextMenu.PlacementTarget = button;
                button.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                button.ContextMenu.IsOpen = true;
            }
        }

        private void HelpButton_Click(object sender, RoutedEventArgs e)
        {
            EntityManagementHelp.OpenManagingEntitiesAndAccounts();
        }
    }

    /// <summary>
    /// Centralized Help routing for the Manage Entities / Manage Accounts tab.
    /// </summary>
    internal static class EntityManagementHelp
    {
        /// <summary>
        /// Help topic ids passed to OpenHelp, one for each help entry point below.
        /// </summary>
        private const int ManagingEntitiesAndAccountsHelpId = 60433;
        private const int EntityGroupsHelpId = 60437;
        private const int AssociatePortfolioViewHelpId = 60438;

        /// <summary>
        /// Each method resolves the app manager by name. The null-conditional call means no help
        /// opens when resolution yields null.
        /// </summary>
        public static void OpenManagingEntitiesAndAccounts()
        {
            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager")?.OpenHelp(ManagingEntitiesAndAccountsHelpId);
        }

        public static void OpenEntityGroups()
        {
            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager")?.OpenHelp(EntityGroupsHelpId);
        }

        public static void OpenAssociatePortfolioView()
        {
            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager")?.OpenHelp(AssociatePortfolioViewHelpId);
        }
    }
}
