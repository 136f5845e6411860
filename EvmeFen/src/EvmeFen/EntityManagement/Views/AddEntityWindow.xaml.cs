/*
 * Dialog that creates an entity, or renames and regroups an existing one, by editing the shared
 * ManageEntitiesViewModel directly. A null entity gives add mode; otherwise the window edits that
 * entity in place. Confirming validates the name, updates the entity and its group membership,
 * re-sorts the entity lists, marks the view model dirty and closes.
 */
using Garmevo.Capabilities.Helper;
using EvmeFen.EntityManagement.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace EvmeFen.EntityManagement.Views
{
  public partial class AddEntityWindow : Window
  {
    private readonly ManageEntitiesViewModel viewModel;
    /// <summary>
    /// Null in add mode; in edit mode, the same object held by the view model's collections.
    /// </summary>
    private readonly Entity editingEntity;

    public AddEntityWindow(Entity entity, ManageEntitiesViewModel ViewModel, bool UseEntityGroups)
    {
      InitializeComponent();

      viewModel = ViewModel;
      editingEntity = entity;

      SelectGroupStackPanel.Visibility = UseEntityGroups ? Visibility.Visible : Visibility.Collapsed;

      if (UseEntityGroups)
      {
        // "None" is always the first option and maps to group index 0; deleted groups are not
        // offered.
        List<string> groupOptions = new List<string> { "None" };

        groupOptions.AddRange(viewModel.EntityGroups.Where(g => !g.IsDeleted).Select(g => g.GroupName));

        EntityGroupComboBox.ItemsSource = groupOptions;
        EntityGroupComboBox.SelectedIndex = 0;
      }

      if (entity != null)
      {
        Title = "Edit Entity";
        AddEntityButton.Content = "Save";
        HeaderTextBox.Text = "Edit Entity";
        EntityNameTextBox.Text = entity.EntityName;

        // Selection is by group name; if no live group has this index, the combo box stays on
        // "None".
        if (UseEntityGroups && entity.GroupIndex != 0)
        {
          EntityGroup currentGroup = viewModel.EntityGroups.FirstOrDefault(g => !g.IsDeleted && g.GroupIndex == entity.GroupIndex);

          if (currentGroup != null)
          {
            EntityGroupComboBox.SelectedItem = currentGroup.GroupName;
          }
        }
      }
    }

    private void Cancel_Clicked(object sender, RoutedEventArgs e)
    {
      Close();
    }

    private void AddEntity_Clicked(object sender, RoutedEventArgs e)
    {
      // A name that is empty after trimming does nothing and leaves the window open.
      string name = EntityNameTextBox.Text.Trim();

      if (string.IsNullOrEmpty(name))
      {
        return;
      }

      // Exact, case-sensitive match among live entities; the entity being edited is excluded, so
      // saving it under its own name passes.
      bool duplicate = viewModel.Entities.Any(g => !g.IsDeleted && string.Equals(g.EntityName, name) && !ReferenceEquals(g, editingEntity));

      if (duplicate)
      {
        MessageBox.Show("This name is already in use.", "Garmevo", MessageBoxButton.OK, MessageBoxImage.Hand);
        return;
      }

      string selectedGroup = EntityGroupComboBox.SelectedItem as string;
      EntityGroup targetGroup = (!string.IsNullOrEmpty(selectedGroup) && selectedGroup != "None") ?
        viewModel.EntityGroups.FirstOrDefault(g => !g.IsDeleted && g.GroupName == selectedGroup) :
        null;
      // No selection, or "None", gives group index 0.
      int targetGroupIndex = targetGroup?.GroupIndex ?? 0;

      if (editingEntity != null)
      {
        editingEntity.EntityName = name;

        if (editingEntity.GroupIndex != targetGroupIndex)
        {
          if (editingEntity.GroupIndex != 0)
          {
            // Unlike the target lookup, this also finds deleted groups, so the entity is removed
            // from its old group either way.
            EntityGroup oldGroup = viewModel.EntityGroups.FirstOrDefault(g => g.GroupIndex == editingEntity.GroupIndex);
            oldGroup?.Entities.Remove(editingEntity);
          }

          if (targetGroup != null)
          {
            ManageEntitiesHelper.AddEntity(targetGroup.Entities, editingEntity);
          }

          editingEntity.GroupIndex = targetGroupIndex;
        }
      }
      else
      {
        // New entities get negative indices from the current count; for example, with 3 entities
        // the new one gets -4.
        int newIndex = -(viewModel.Entities.Count + 1);

        Entity newEntity = new Entity()
        {
          EntityName = name,
          EntityIndex = newIndex,
          GroupIndex = targetGroupIndex,
        };

        ManageEntitiesHelper.AddEntity(viewModel.Entities, newEntity);

        if (targetGroup != null)
        {
          ManageEntitiesHelper.AddEntity(targetGroup.Entities, newEntity);
        }
      }

      // Renaming an existing entity can change its sort position, and AddEntity sorts only when it
      // inserts, so every list is re-sorted here.
      ManageEntitiesHelper.SortEntities(viewModel.Entities);
      foreach (EntityGroup group in viewModel.EntityGroups)
      {
        ManageEntitiesHelper.SortEntities(group.Entities);
      }

      viewModel.MarkDirty();
      viewModel.RefreshAssignedEntityNames();

      Close();
    }

    private void HelpButton_Click(object sender, RoutedEventArgs e)
    {
      EntityManagementHelp.OpenManagingEntitiesAndAccounts();
    }
  }
}
