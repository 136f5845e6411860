/*
 * Drives the search-results page inside the Zillow modal window. The user can close the window, go
 * back to the address search, or estimate the selected address. Estimating stores the chosen
 * address on the shared ZillowHelper singleton and fetches a Zestimate on a BackgroundWorker. When
 * the worker finishes, the window content is replaced by a ZillowSummary that reads the same
 * singleton. IsBusy is set true before the work starts and false after the page swap.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using EvmeFen.Zillow.RestClient;
using EvmeFen.Zillow.Views;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.Zillow.ViewModel
{
    internal class AddressSearchResultsViewModel : ViewModelBase
    {
        private readonly Window parentWindow;
        private bool isBusy;

        private readonly ZillowRestClient zillowRestClient;

        public AddressSearchResultsViewModel(Window parentWindow, List<ZillowAddress> zillowAddress)
        {
            ZillowHelper.Instance.TrackEvent("zillowSearchResults");
            zillowRestClient = new ZillowRestClient();
            this.parentWindow = parentWindow;
            AddressResultList = zillowAddress;
            // Singular wording is used only for exactly one result. For example, 0 gives "0
            // Result(s) found." and 3 gives "3 Result(s) found."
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
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                this.RaisePropertyChanged(() => this.IsBusy);
            }
        }

        private void OnEstimate()
        {
            IsBusy = true;
            // This is stored before the worker starts because RunZestimate reads the address back
            // from the singleton, not from this list. SelectedAddressIndex defaults to 0, the
            // first result.
            ZillowHelper.Instance.ChoosenZillowAddress = AddressResultList[SelectedAddressIndex];
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(RunZestimate);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(RunZestimateCompleted);
            worker.RunWorkerAsync();
        }

        private void RunZestimate(object sender, DoWorkEventArgs e)
        {
            // Runs on a thread-pool thread. The fetched value is written onto the shared address
            // object that the summary page later reads.
            ZillowHelper.Instance.ChoosenZillowAddress.Zestimate = zillowRestClient.GetZestimate(ZillowHelper.Instance.ChoosenZillowAddress);
        }

        private void RunZestimateCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // BackgroundWorker raises RunWorkerCompleted on the thread that started it, here the
            // UI thread, so the window content can be replaced here. The summary is built with
            // runDirectly false.
            parentWindow.Content = new ZillowSummary(parentWindow, false);
            IsBusy = false;
        }

        private void OnNavigateBack()
        {
            parentWindow.Content = new AddressSearch(parentWindow);
        }
    }
}
