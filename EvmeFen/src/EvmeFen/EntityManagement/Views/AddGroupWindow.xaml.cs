/*
 * Opens a dialog that either creates a new entity group or renames an existing one, depending on
 * which constructor is used. The edit constructor stores the group in _editingGroup, and
 * AddGroup_Clicked branches on that field. Both paths check the trimmed name against the view
 * model's groups, then mark the view model dirty and close the window.
 */
using EvmeFen.EntityManagement.ViewModels;
using System.Linq;
using System.Windows;

namespace EvmeFen.EntityManagement.Views
{
    public partial class AddGroupWindow : Window
    {
        private readonly ManageEntitiesViewModel viewModel;
        /// <summary>
        /// Null when the window was opened to add a group. Otherwise it holds the group being
        /// renamed, which the duplicate-name check skips so the group can keep its own name.
        /// </summary>
        private readonly EntityGroup _editingGroup;

        public AddGroupWindow(ManageEntitiesViewModel ViewModel)
        {
            InitializeComponent();
            viewModel = ViewModel;
        }

        public AddGroupWindow(EntityGroup group, ManageEntitiesViewModel ViewModel)
        {
            InitializeComponent();
            viewModel   = ViewModel;
            _editingGroup = group;
            Title                   = "Edit Entity Group";
            HeaderTextBlock.Text    = "Edit Entity Group";
            AddGroupButton.Content  = "Save";
            GroupNameTextBox.Text   = group.GroupName;
        }

        private void Cancel_Clicked(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void AddGroup_Clicked(object sender, RoutedEventArgs e)
        {
            string name = GroupNameTextBox.Text.Trim();

            // A name that is blank or only whitespace does nothing and leaves the window open.
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            // The comparison is case-sensitive and ignores deleted groups, so "Home" and "home"
            // count as different names.
            bool nameTaken = viewModel.EntityGroups.Any(g => !g.IsDeleted && g != _editingGroup && string.Equals(g.GroupName, name));
            if (nameTaken)
            {
                MessageBox.Show("This name is already in use.", "Garmevo", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            if (_editingGroup != null)
            {
                _editingGroup.GroupName = name;
                // A new name can change the group's place in the order, so the collection is
                // re-sorted after renaming.
                ManageEntitiesHelper.SortGroups(viewModel.EntityGroups);
                viewModel.MarkDirty();
                Close();
                return;
            }

            // New groups get a negative index built from the current count. For example, three
            // existing groups give -4.
            int groupIndex = -(viewModel.EntityGroups.Count + 1);
            ManageEntitiesHelper.AddGroup(viewModel.EntityGroups, new EntityGroup { GroupName = name, GroupIndex = groupIndex });
            viewModel.MarkDirty();
            Close();
        }

        private void HelpButton_Click(object sender, RoutedEventArgs e)
            => EntityManagementHelp.OpenEntityGroups();
    }
}
