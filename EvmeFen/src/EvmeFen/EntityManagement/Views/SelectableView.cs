/*
 * Pairs a fixed ordinal and display name with a selection flag for a bindable list. IsSelected
 * raises PropertyChanged only when its value changes. The constructor writes the backing field
 * directly, so the initial state never notifies.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace EvmeFen.EntityManagement.Views
{
    public class SelectableView : INotifyPropertyChanged
    {
        /// <summary>
        /// SetPortfolioViewWindow uses ordinal 0 for its "None" entry.
        /// </summary>
        public int Ordinal { get; }
        public string DisplayName { get; }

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

        public SelectableView(int ordinal, string displayName, bool isSelected)
        {
            Ordinal = ordinal;
            DisplayName = displayName;
            _isSelected = isSelected;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string name = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
