/*
 * Shows the addresses a search returned and lets the user pick one to estimate. The picked address
 * goes into ZillowHelper's shared ChoosenZillowAddress, and its Zestimate is fetched on a
 * BackgroundWorker. The window content then switches to ZillowSummary, which takes that shared
 * address. Back navigation swaps in the search form, and Cancel clears the shared address and
 * closes the window.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using EvmeFen.Zillow.RestClient;
using EvmeFen.Zillow.Views;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.Zillow.ViewModel
{
    internal class AddressSearchResultsViewModel : ViewModelBase
    {
        private readonly Window parentWindow;

        public AddressSearchResultsViewModel(Window parentWindow, List<ZillowAddress> zillowAddress)
        {
            ZillowHelper.Instance.TrackEvent("zillowSearchResults");
            zillowRestClient = new ZillowRestClient();

            this.parentWindow = parentWindow;
            AddressResultList = zillowAddress;
            // For example, one match gives "1 Result found." and three give "3 Result(s) found.";
            // the list must not be null.
            ResultsFoundText = AddressResultList.Count == 1 ? "1 Result found." : AddressResultList.Count + " Result(s) found.";

            CancelCommand = new DelegateCommand(() =>
            {
                ZillowHelper.Instance.TrackEvent("zillowSearchResultsClosed");
                // Closing without linking leaves no chosen address behind.
                ZillowHelper.Instance.ChoosenZillowAddress = null;
                this.parentWindow.Close();
            });

            NavigateBackCommand = new DelegateCommand(OnNavigateBack);
            EstimateCommand = new DelegateCommand(OnEstimate);
        }

        public List<ZillowAddress> AddressResultList { get; set; }

        public string ResultsFoundText { get; set; }

        public int SelectedAddressIndex { get; set; }

        public DelegateCommand CancelCommand { get; set; }

        public DelegateCommand NavigateBackCommand { get; set; }

        public DelegateCommand EstimateCommand { get; set; }

        private bool isBusy;
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                isBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }

        private void OnEstimate()
        {
            // SelectedAddressIndex must be a valid index into AddressResultList when Estimate
            // runs.
            ZillowHelper.Instance.ChoosenZillowAddress = AddressResultList[SelectedAddressIndex];
            var worker = new BackgroundWorker();
            worker.DoWork += RunZestimate;
            worker.RunWorkerCompleted += RunZestimateCompleted;
            worker.RunWorkerAsync();
        }

        readonly ZillowRestClient zillowRestClient;
        private void RunZestimate(object sender, DoWorkEventArgs e)
        {
            IsBusy = true;
            // GetZestimate already stores the value on the address it is given, so this assignment
            // writes the same result back.
            ZillowHelper.Instance.ChoosenZillowAddress.Zestimate = zillowRestClient.GetZestimate(ZillowHelper.Instance.ChoosenZillowAddress);
        }

        private void RunZestimateCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            IsBusy = false;
            // Passing false tells the summary not to fetch the Zestimate again, since it was just
            // retrieved.
            parentWindow.Content = new ZillowSummary(parentWindow, false);
        }

        private void OnNavigateBack()
        {
            // The shared address still holds the last searched entry, so the search form reopens
            // prefilled with it.
            parentWindow.Content = new AddressSearch(parentWindow);
        }
    }

}
