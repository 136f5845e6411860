/*
 * Dialog that chooses which custom view an entity is associated with, stored as its PvViewOrdinal.
 * The list starts with a "None" entry of ordinal 0, followed by one entry per name in the view
 * model's PvCustomViewNames. Each entry is preselected when its ordinal matches the entity's.
 * Selecting an entry clears the others through PropertyChanged. Set_Click writes the chosen
 * ordinal back and calls MarkDirty only when the ordinal differs.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using EvmeFen.EntityManagement.ViewModels;

namespace EvmeFen.EntityManagement.Views
{
    public partial class SetPortfolioViewWindow : Window, INotifyPropertyChanged
    {
        private readonly ManageEntitiesViewModel viewModel;
        private readonly Entity entity;

        public string HeaderText { get; }
        public ObservableCollection<SelectableView> SelectableViews { get; }

        public SetPortfolioViewWindow(ManageEntitiesViewModel vm, Entity e)
        {
            viewModel = vm;
            entity = e;

            HeaderText = "Associate " + entity.EntityName + " entity with view";

            SelectableViews = new ObservableCollection<SelectableView>();

            // Ordinal 0 doubles as the entity's "no view" value, so selecting None writes 0.
            var noneView = new SelectableView(0, "None", entity.PvViewOrdinal == 0);
            noneView.PropertyChanged += OnViewSelectionChanged;
            SelectableViews.Add(noneView);

            foreach (var viewName in vm.PvCustomViewNames)
            {
                bool isSelected = viewName.Ordinal == entity.PvViewOrdinal;
                var selectable = new SelectableView(viewName.Ordinal, viewName.Name, isSelected);
                selectable.PropertyChanged += OnViewSelectionChanged;
                SelectableViews.Add(selectable);
            }

            DataContext = this;
            InitializeComponent();
        }

        private void OnViewSelectionChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(SelectableView.IsSelected)) return;
            var changed = sender as SelectableView;
            // Only a change to true clears the others. Each resulting false change re-enters here
            // and stops at this check.
            if (changed?.IsSelected != true) return;

            foreach (var v in SelectableViews)
                if (v != changed) v.IsSelected = false;
        }

        private void Set_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected the ordinal falls back to 0, the same as None. If the entity
            // had ordinal 5 and the list is all unchecked, it becomes 0 and is marked dirty.
            int newOrdinal = GetSelected()?.Ordinal ?? 0;
            if (newOrdinal != entity.PvViewOrdinal)
            {
                entity.PvViewOrdinal = newOrdinal;
                viewModel.MarkDirty();
            }

            // Unlike the group dialog, this reports true even when the ordinal is unchanged.
            DialogResult = true;
            Close();
        }

        private void Reset_Click(object sender, RoutedEventArgs e)
        {
            // Only the list changes here. The entity stays as it is until Set is clicked.
            foreach (var v in SelectableViews)
                v.IsSelected = v.Ordinal == 0;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Returns the first selected entry in list order, or null if none is selected.
        /// </summary>
        private SelectableView GetSelected()
        {
            foreach (var v in SelectableViews)
                if (v.IsSelected) return v;
            return null;
        }

        private void HelpButton_Click(object sender, RoutedEventArgs e)
        {
            EntityManagementHelp.OpenAssociatePortfolioView();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string name = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
