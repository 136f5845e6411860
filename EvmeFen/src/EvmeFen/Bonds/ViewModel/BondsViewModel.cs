using EvmeFen.Bonds.ViewModel.Cards;
using Garmevo.Interface.App;

namespace EvmeFen.Bonds.ViewModel
{
    /// <summary>
    /// The bonds panel: its three cards, each fed by the host's data strings through BondsHost.
    /// </summary>
    public class BondsViewModel : ViewModelBase
    {
        public BondsViewModel()
        {
            BondOverview = new BondOverviewViewModel();
            Income = new IncomeViewModel();
            Maturity = new MaturityViewModel();
        }

        public BondOverviewViewModel BondOverview { get; }

        public IncomeViewModel Income { get; }

        public MaturityViewModel Maturity { get; }
    }
}
