/*
 * Backs the funds-flow card with a replaceable row collection and change notifications for
 * bindings. Setting Rows recomputes IsDataPresent from the new count, and toggling
 * AmountsInThousands also re-announces the derived CardTitleSuffix.
 */
using System.Collections.ObjectModel;
using EvmeFen.EntityDashboard.Models;
using Garmevo.Interface.App;

namespace EvmeFen.EntityDashboard.ViewModel.Cards
{
    public class FundsFlowSummaryViewModel : ViewModelBase
    {
        private ObservableCollection<FundsFlowRow> _rows = new ObservableCollection<FundsFlowRow>();
        private bool _isDataPresent;
        private bool _amountsInThousands;

        public string CardTitle { get { return "Funds Flow"; } }
        public bool AmountsInThousands
        {
            get => _amountsInThousands;
            set
            {
                // Returning on an equal value keeps both notifications from firing needlessly.
                if (_amountsInThousands == value) return;
                _amountsInThousands = value;
                RaisePropertyChanged("AmountsInThousands");
                // CardTitleSuffix has no setter, so its change is raised here: true yields
                // "($000)", false an empty string.
                RaisePropertyChanged("CardTitleSuffix");
            }
        }
        public string CardTitleSuffix => _amountsInThousands ? "($000)" : string.Empty;
        public ObservableCollection<FundsFlowRow> Rows
        {
            get => _rows;
            set
            {
                _rows = value;
                RaisePropertyChanged("Rows");
                // IsDataPresent follows only a whole-collection assignment; adding items to the
                // existing collection leaves it unchanged.
                IsDataPresent = _rows.Count > 0;
            }
        }
        public bool IsDataPresent
        {
            get => _isDataPresent;
            set
            {
                _isDataPresent = value;
                RaisePropertyChanged("IsDataPresent");
            }
        }

        public virtual void BuildDataSource()
        {

        }
    }
}
