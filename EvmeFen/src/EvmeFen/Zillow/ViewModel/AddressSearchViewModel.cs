/*
 * Drives the address search window. The constructor restores any address left in ZillowHelper's
 * shared ChoosenZillowAddress slot and builds the sorted state list. The search command stores the
 * entered address in that slot and runs QueryZillow on a BackgroundWorker. On completion it either
 * swaps the window content for a results page or sets an error message. The close command clears
 * the slot, so no address is carried forward.
 */
using EvmeFen.Zillow.RestClient;
using EvmeFen.Zillow.Views;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace EvmeFen.Zillow.ViewModel
{
    internal class AddressSearchViewModel : ViewModelBase
    {
        private readonly Window parentWindow;
        private bool isBusy;
        private readonly ZillowRestClient zillowRestClient;

        public AddressSearchViewModel(Window parentWindow)
        {
            ZillowHelper.Instance.TrackEvent("zillowAddressSearch");
            zillowRestClient = new ZillowRestClient();
            this.parentWindow = parentWindow;
            IsBusy = false;
            // Reusing the shared address keeps previously entered fields in the form; a new empty
            // address is used when none is stored.
            ZillowAddress = ZillowHelper.Instance.ChoosenZillowAddress ?? new ZillowAddress();
            States = new List<string> {"AL","AK", "AS", "AZ", "AR", "CA", "CO", "DC", "CT", "DE", "FM", "FL", "GA", 
                            "GU", "HI", "ID", "IL","IN", "IA", "KS", "KY", "LA" , "ME" , "MH" , "MD" , "MA" , "MI",
                            "MN" , "UM" , "MS" , "MO" , "MT", "NE" , "NV" , "NH" , "NJ" , "NM" , "NY" , "NC" , "ND" ,
                            "MP" , "OH" , "OK" , "OR" , "PW" , "PA"  , "PR" , "RI" , "SC" , "SD" ,"TN" , "TX" , "UT" ,
                            "VT" , "VI" , "VA" , "WA" , "WV" , "WI", "WY"};
            // Sorting reorders entries that are listed out of order, for example putting CT ahead
            // of DC.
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

        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                isBusy = value;
                // Raising the change lets bindings reflect the busy state while the query runs.
                RaisePropertyChanged(() => IsBusy);
            }
        }

        private void OnSearchAddress()
        {
            // Stored before the query, so the shared slot holds the address even if the search
            // finds nothing.
            ZillowHelper.Instance.ChoosenZillowAddress = ZillowAddress;
            IsBusy = true;
            // DoWork runs off the UI thread; RunWorkerCompleted is raised back on the thread that
            // started the worker, where touching the window is allowed.
            var worker = new BackgroundWorker();
            worker.DoWork += RunQuery;
            worker.RunWorkerCompleted += RunQueryCompleted;
            worker.RunWorkerAsync();
        }

        private void RunQuery(object sender, DoWorkEventArgs e)
        {
            // The returned list becomes e.Result, which RunQueryCompleted reads back.
            e.Result = zillowRestClient.QueryZillow(ZillowAddress);
        }

        private void RunQueryCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            IsBusy = false;
            var zillowAddresses = e.Result as List<ZillowAddress>;
            if (zillowAddresses != null && zillowAddresses.Count > 0)
            {
                parentWindow.Content = new AddressSearchResults(parentWindow, zillowAddresses);
            }
            else
            {
                // A null LastError or an empty message falls back to checking the form. For
                // example, an address with a blank city and zip gets the city-or-zip message, and
                // a filled form that matched nothing gets the not-found message.
                if (ZillowRestClient.LastError == null || ZillowRestClient.LastError.Message == null || ZillowRestClient.LastError.Message.Length == 0)
                {
                    if (string.IsNullOrWhiteSpace(ZillowAddress.Address))
                    {
                        // Every locally built message uses error code 9999.
                        ErrorMessage = new ZillowError()
                                {
                                    ErrorCode = 9999,
                                    Message = "Please enter an address."
                                };
                    }
                    else if (string.IsNullOrWhiteSpace(ZillowAddress.City) && string.IsNullOrWhiteSpace(ZillowAddress.Zipcode))
                    {
                        ErrorMessage = new ZillowError()
                                {
                                    ErrorCode = 9999,
                                    Message = "Please enter a city or zip code."
                                };
                    }
                    else
                    {
                        ErrorMessage = new ZillowError()
                                {
                                    ErrorCode = 9999,
                                    Message = "Sorry, could not find this property in Zillow."
                                };
                    }
                }
                else
                {
                    ErrorMessage = ZillowRestClient.LastError;
                }
                // ErrorMessage is a plain property, so the change must be raised by hand for the
                // view to update.
                RaisePropertyChanged(() => ErrorMessage);
            }
        }
    }

}
