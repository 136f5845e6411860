/*
 * Modal dialog that assigns an entity to one of the view model's entity groups or takes it out of
 * all of them; group index 0 means "no group". The constructor wraps each non-deleted group in a
 * SelectableGroup, preselecting the entity's current group, and subscribes to each wrapper. As a
 * result, turning one group on clears every other group and the "none" flag, so the list acts as a
 * single choice. Assign_Click then changes the group collections and entity.GroupIndex, calls
 * MarkDirty and sets DialogResult true only when the assignment actually changes.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using EvmeFen.EntityManagement.ViewModels;

namespace EvmeFen.EntityManagement.Views
{
    public partial class AssignEntityToGroupWindow : Window, System.ComponentModel.INotifyPropertyChanged
    {
        public string HeaderText { get; }

        public bool IsNoneSelected
        {
            get => isNoneSelected;
            set { isNoneSelected = value; OnPropertyChanged(); }
        }

        public ObservableCollection<SelectableGroup> SelectableGroups { get; }

        private readonly ManageEntitiesViewModel viewModel;
        private readonly Entity entity;
        private bool isNoneSelected;

        public AssignEntityToGroupWindow(ManageEntitiesViewModel ViewModel, Entity Entity)
        {
            viewModel = ViewModel;
            entity = Entity;

            HeaderText = $"Assign {entity?.EntityName} to group";
            // A GroupIndex of 0 is shown by the separate "none" row, not by any SelectableGroup.
            IsNoneSelected = entity.GroupIndex == 0;

            SelectableGroups = new ObservableCollection<SelectableGroup>();
            foreach (var group in viewModel.EntityGroups)
            {
                if (group.IsDeleted) continue;

                // A group is preselected if its collection holds the entity, or if its index
                // equals the entity's nonzero index. For example, an entity with GroupIndex 3
                // preselects the group with index 3 even when that group's Entities does not
                // contain it.
                bool isCurrentGroup = group.Entities.Contains(entity) ||
                                      (entity.GroupIndex != 0 && group.GroupIndex == entity.GroupIndex);

                var selectable = new SelectableGroup(group, isCurrentGroup);
                // The initial flag goes through the constructor and raises no event, so this
                // subscription fires only on later user changes.
                selectable.PropertyChanged += OnGroupSelectionChanged;
                SelectableGroups.Add(selectable);
            }

            // XAML bindings such as HeaderText, IsNoneSelected and SelectableGroups resolve
            // against this window.
            DataContext = this;
            InitializeComponent();

            // With no groups to show, the list is hidden and the Assign button is relabelled "Ok".
            if (SelectableGroups.Count == 0)
            {
                NoGroupsTextBlock.Visibility = Visibility.Visible;
                GroupsList.Visibility = Visibility.Collapsed;
                Assign_Button.Content = "Ok";
            }
            else
            {
                NoGroupsTextBlock.Visibility = Visibility.Collapsed;
                GroupsList.Visibility = Visibility.Visible;
            }
        }

        private void OnGroupSelectionChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change to true acts. Clearing the other groups re-enters this handler, but
            // each re-entry returns at the IsSelected check.
            if (e.PropertyName != nameof(SelectableGroup.IsSelected)) return;
            var changed = sender as SelectableGroup;
            if (changed?.IsSelected != true) return;

            IsNoneSelected = false;
            foreach (var g in SelectableGroups)
                if (g != changed) g.IsSelected = false;
        }

        private void NoneGroupRow_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clearing every group here raises events whose handler returns early, because each
            // value is false.
            IsNoneSelected = true;
            foreach (var g in SelectableGroups)
                g.IsSelected = false;
            // Marking the preview event handled keeps the click from routing on to the list's own
            // handling.
            e.Handled = true;
        }

        private void GroupRow_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if ((sender as FrameworkElement)?.DataContext is SelectableGroup selectable)
            {
                // This fires OnGroupSelectionChanged, which clears the other groups and the none
                // flag.
                selectable.IsSelected = true;
                e.Handled = true;
            }
        }

        private void Assign_Click(object sender, RoutedEventArgs e)
        {
            if (IsNoneSelected)
            {
                // The entity is already ungrouped, so nothing changes and the dialog reports
                // false.
                if (entity.GroupIndex == 0)
                {
                    DialogResult = false;
                    Close();
                    return;
                }

                // The entity is removed from whichever group has its current index. If no group
                // matches, only GroupIndex is reset.
                var currentGroup = viewModel.EntityGroups
                    .FirstOrDefault(g => g.GroupIndex == entity.GroupIndex);
                currentGroup?.Entities.Remove(entity);

                entity.GroupIndex = 0;
                viewModel.MarkDirty();

                DialogResult = true;
                Close();
                return;
            }

            var selected = SelectableGroups.FirstOrDefault(g => g.IsSelected);
            // No selection, or picking the group the entity already has, counts as no change.
            if (selected == null || selected.Group.GroupIndex == entity.GroupIndex)
            {
                DialogResult = false;
                Close();
                return;
            }

            // An ungrouped entity has no old collection to leave.
            if (entity.GroupIndex != 0)
            {
                var currentGroup = viewModel.EntityGroups
                    .FirstOrDefault(g => g.GroupIndex == entity.GroupIndex);
                if (currentGroup != null && currentGroup.Entities.Contains(entity))
                    currentGroup.Entities.Remove(entity);
            }

            entity.GroupIndex = selected.Group.GroupIndex;
            // The index is written before the entity is added to the target group's collection.
            ManageEntitiesHelper.AddEntity(selected.Group.Entities, entity);
            viewModel.MarkDirty();

            DialogResult = true;
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel never touches the entity or the view model.
            DialogResult = false;
            Close();
        }

        private void HelpButton_Click(object sender, RoutedEventArgs e)
        {
            EntityManagementHelp.OpenEntityGroups();
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string name = null)
            => PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
    }
}
