using System.ComponentModel;

namespace EvmeFen.Bonds.Models
{
    /// <summary>
    /// One transaction line under a bond row (a BOND_TX line of the overview data). Only IsSelected
    /// raises change notifications; the other properties are set before binding.
    /// </summary>
    public class BondTransactionRow : INotifyPropertyChanged
    {
        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value) return;
                _isSelected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsSelected"));
            }
        }

        public string Date { get; set; }
        public string Type { get; set; }
        public string Amount { get; set; }
        public string Description { get; set; }
        public int AccountHandle { get; set; }
        public int TxRef { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
