/*
 * Wraps an EntityGroup with a selection flag so it can be bound in a list. GroupName and
 * EntityCountText read straight from the group on every get and raise no notifications of their
 * own. IsSelected notifies only on a real change, which the owning window uses to keep a single
 * selection.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using EvmeFen.EntityManagement.ViewModels;

namespace EvmeFen.EntityManagement.Views
{
    public class SelectableGroup : INotifyPropertyChanged
    {
        public EntityGroup Group { get; }

        public string GroupName
        {
            get { return Group.GroupName; }
        }

        public string EntityCountText
        {
            get { return Group.EntityCountText; }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged();
                }
            }
        }
        private bool _isSelected;

        public SelectableGroup(EntityGroup group, bool isSelected)
        {
            Group = group;
            // This writes the field rather than the property, so the initial state raises no
            // event.
            _isSelected = isSelected;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string name = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
