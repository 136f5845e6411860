/*
 * Backs the address entry form. It collects an address, runs the Zillow search on a
 * BackgroundWorker, and then either moves the window to the results view or sets an error to
 * display. The form starts from ZillowHelper's shared ChoosenZillowAddress when one is set. Each
 * search stores the edited address back there, so returning from the results view shows the same
 * entries. Closing clears that shared address.
 */
using System;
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
    internal class AddressSearchViewModel : ViewModelBase
    {
        private readonly Window parentWindow;
        readonly ZillowRestClient zillowRestClient;

        public AddressSearchViewModel(Window parentWindow)
        {
            ZillowHelper.Instance.TrackEvent("zillowAddressSearch");
            zillowRestClient = new ZillowRestClient();
            this.parentWindow = parentWindow;
            IsBusy = false;
            // The shared object itself is edited, not a copy. The summary view empties the slot,
            // so starting over from there gives a blank form.
            ZillowAddress = ZillowHelper.Instance.ChoosenZillowAddress ?? new ZillowAddress();

            States = new List<string>
                {
                    "AL",
                    "AK",
                    "AS",
                    "AZ",
                    "AR",
                    "CA",
                    "CO",
                    "DC",
                    "CT",
                    "DE",
                    "FM",
                    "FL",
                    "GA",
                    "GU",
                    "HI",
                    "ID",
                    "IL",
                    "IN",
                    "IA",
                    "KS",
                    "KY",
                    "LA",
                    "ME",
                    "MH",
                    "MD",
                    "MA",
                    "MI",
                    "MN",
                    "UM",
                    "MS",
                    "MO",
                    "MT",
                    "NE",
                    "NV",
                    "NH",
                    "NJ",
                    "NM",
                    "NY",
                    "NC",
                    "ND",
                    "MP",
                    "OH",
                    "OK",
                    "OR",
                    "PW",
                    "PA",
                    "PR",
                    "RI",
                    "SC",
                    "SD",
                    "TN",
                    "TX",
                    "UT",
                    "VT",
                    "VI",
                    "VA",
                    "WA",
                    "WV",
                    "WI",
                    "WY"
                };

            // Sorting moves out-of-order codes into place, for example DC after CT, MP between MO
            // and MS, and UM between TX and UT.
            States.Sort();

            SearchAddressCommand = new DelegateCommand(OnSearchAddress);
            CloseCommand = new DelegateCommand(() =>
            {
                ZillowHelper.Instance.TrackEvent("zillowAddressSearchClosed");
                // Closing without linking leaves no chosen address behind.
                ZillowHelper.Instance.ChoosenZillowAddress = null;
                this.parentWindow.Close();
            });
        }

        public DelegateCommand SearchAddressCommand { get; set; }
        public DelegateCommand CloseCommand { get; set; }
        public ZillowAddress ZillowAddress { get; set; }
        public List<string> States { get; internal set; }
        public ZillowError ErrorMessage { get; set; }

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

        private void OnSearchAddress()
        {
            // Stored before the query so that coming back from the results view keeps the entered
            // fields.
            ZillowHelper.Instance.ChoosenZillowAddress = ZillowAddress;

            // Set on the UI thread before the worker starts; RunQueryCompleted clears it.
            IsBusy = true;
            var worker = new BackgroundWorker();
            worker.DoWork += RunQuery;
            worker.RunWorkerCompleted += RunQueryCompleted;
            worker.RunWorkerAsync();
        }

        private void RunQuery(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread; the list reaches RunQueryCompleted through e.Result.
            e.Result = zillowRestClient.QueryZillow(ZillowAddress);
        }

        /// <summary>
        /// A non-empty result list moves the window to the results view. Otherwise the static
        /// LastError decides the message: when it carries no message, the error is inferred from
        /// the form, and when it has one, it is shown as is.
        /// </summary>
        private void RunQueryCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            IsBusy = false;
            var results = e.Result as List<ZillowAddress>;
            if (results != null && results.Count > 0)
            {
                parentWindow.Content = new AddressSearchResults(parentWindow, results);
                return;
            }
            else if (ZillowRestClient.LastError == null || ZillowRestClient.LastError.Message == null || ZillowRestClient.LastError.Message.Length == 0)
            {
                if (string.IsNullOrWhiteSpace(ZillowAddress.Address))
                {
                    // All locally made errors share code 9999. For example, a filled address with
                    // a blank city but a zip code passes both checks and gets the not-found
                    // message.
                    ErrorMessage = new ZillowError { ErrorCode = 9999, Message = "Please enter an address." };
                }
                else if (string.IsNullOrWhiteSpace(ZillowAddress.City) && string.IsNullOrWhiteSpace(ZillowAddress.Zipcode))
                {
                    ErrorMessage = new ZillowError { ErrorCode = 9999, Message = "Please enter a city or zip code." };
                }
                else
                {
                    ErrorMessage = new ZillowError { ErrorCode = 9999, Message = "Sorry, could not find this property in Zillow." };
                }
            }
            else
            {
                ErrorMessage = ZillowRestClient.LastError;
            }

            // ErrorMessage is a plain auto-property, so the view sees the new value only through
            // this notification.
            RaisePropertyChanged(() => ErrorMessage); 
        }
    }
}
