/*
 * Copies one display data object into the view model's own properties, mapping ShowPopupOnLHS onto
 * ShowRightArrow. It also exposes derived flags for whether a URL, a bid or connection methods are
 * present.
 */
using EvmeFen.FiInformationDisplay.Models;
using Garmevo.Interface.App;
using System.Linq.Expressions;

namespace EvmeFen.FiInformationDisplay.ViewModel
{
    public class FiInformationDisplayVm : ViewModelBase
    {
        public string FiName { get; set; }
        public string FiUrl { get; set; }
        public int Bid { get; set; }
        public string ConnectionMethods { get; set; }
        public bool ShowRightArrow { get; set; }

        public bool HasUrl => !string.IsNullOrEmpty(FiUrl);
        /// <summary>
        /// A bid of zero or less counts as absent.
        /// </summary>
        public bool HasBid => Bid > 0;
        public bool HasConnectionMethods => !string.IsNullOrEmpty(ConnectionMethods);

        public FiInformationDisplayVm(FiInformationDisplayData fiInformationData)
        {
            FiName = fiInformationData.FiName;
            FiUrl = fiInformationData.FiUrl;
            Bid = fiInformationData.Bid;
            ConnectionMethods = fiInformationData.ConnectionMethods;
            ShowRightArrow = fiInformationData.ShowPopupOnLHS;

            // Raise property changed for all properties to ensure UI updates
            RaisePropertyChanged(() => FiName);
            RaisePropertyChanged(() => FiUrl);
            RaisePropertyChanged(() => Bid);
            RaisePropertyChanged(() => ConnectionMethods);
            RaisePropertyChanged(() => ShowRightArrow);
        }
    }
}
