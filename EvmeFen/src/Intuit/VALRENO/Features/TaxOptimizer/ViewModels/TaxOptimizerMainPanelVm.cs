using EvmeFen.TaxOptimizer.Views;
using Garmevo.Interface.App;

namespace EvmeFen.TaxOptimizer.ViewModels
{
    /// <summary>
    /// View model of the planner's main panel: whether the hosted page is shown (until the page signals the
    /// wizard address).
    /// </summary>
    public class TaxOptimizerMainPanelVm : ViewModelBase
    {
        private bool showBrowser = true;

        public TaxOptimizerMainPanelVm(TaxOptimizerMainPanel mainPanel, bool hiddenWindow)
        {
            MainPanel = mainPanel;
            HiddenWindow = hiddenWindow;
        }

        public TaxOptimizerMainPanel MainPanel { get; private set; }

        /// <summary>True when the panel runs without being shown (script calls only).</summary>
        public bool HiddenWindow { get; private set; }

        public bool ShowBrowser
        {
            get { return showBrowser; }
            set
            {
                showBrowser = value;
                RaisePropertyChanged(() => ShowBrowser);
            }
        }
    }
}
