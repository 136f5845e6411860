/*
 * Drives the summary page for one chosen address. It shows how the Zestimate differs from
 * ZillowHelper's CurrentPrice, lets the user accept the Zestimate or type an adjustment and pick
 * an update schedule, and links the address through the shared ChoosenZillowAddress. The
 * constructor takes that address and empties the shared slot. Only the choose command puts it
 * back, so closing or starting over leaves nothing linked. When run directly, the Zestimate is
 * fetched on a BackgroundWorker, and RunZestimateCompleted refreshes every derived value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using EvmeFen.Zillow.RestClient;
using EvmeFen.Zillow.Views;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.Zillow.ViewModel
{
    internal class ZillowSummaryViewModel : ViewModelBase
    {
        private readonly Window parentWindow;
        readonly ZillowRestClient zillowRestClient;

        public ZillowSummaryViewModel(Window parentWindow, bool runDirectly)
        {
            // runDirectly is true when no Zestimate has been fetched yet. The results view passes
            // false because the estimate is already on the address.
            IsGettingStarted = !runDirectly;
            ZillowHelper.Instance.TrackEvent("zillowSummaryPage");
            zillowRestClient = new ZillowRestClient();
            this.parentWindow = parentWindow;
            // The shared address must be set before this page opens, because it is dereferenced
            // below without a null check.
            ZillowAddress = ZillowHelper.Instance.ChoosenZillowAddress;
            ZillowHelper.Instance.ChoosenZillowAddress = null;

            var provider = (NumberFormatInfo)CultureInfo.CreateSpecificCulture("en-US").NumberFormat.Clone();
            // Pattern 2 puts the sign after the currency symbol. A Zestimate of 250000 against a
            // CurrentPrice of 262500.50 shows as $-12,500.50, and a gain of 5000 shows as
            // $5,000.00.
            provider.CurrencyNegativePattern = 2;

            SelectedScheduleOption = ZillowAddress.ScheduleOption;
            AdjustmentText = string.Format(provider, "{0:C2}", ZillowAddress.Zestimate - ZillowHelper.Instance.CurrentPrice);
            CloseCommand = new DelegateCommand(() =>
            {
                ZillowHelper.Instance.TrackEvent("zillowSummaryPageClosed");
                ZillowHelper.Instance.ChoosenZillowAddress = null;
                this.parentWindow.Close();
            });
            StartOverCommand = new DelegateCommand(OnStartOverCommand);
            ChooseAddressCommand = new DelegateCommand(OnChooseAddressCommand);
            TermsAndConditionsCommand = new DelegateCommand(OnTermsAndConditions);
            ZestimateCommand = new DelegateCommand(OnZestimateCommand);
            if (runDirectly)
            {
                // The fetch is started before the rest of the constructor runs, and that code
                // still uses the address's current Zestimate. The completion handler recomputes
                // the text and value afterward.
                GetZillowZestimate();
            }

            ScheduleOptions = new List<string>
            {
                "Monthly",
                "Quarterly",
                "Twice a Year",
                "Yearly",
                "None",
            };

            // An invalid Zestimate leaves the adjustment empty, and setting UseZestimate to false
            // below clears it as well. The user must then type a value before CanChooseAddress
            // turns true.
            if (ZillowAddress.IsZestimateInvalid == false)
            {
                adjustmentValue = string.Format("{0}", ZillowAddress.Zestimate);
            }
            UseZestimate = !ZillowAddress.IsZestimateInvalid;
            UseZestimateEnabled = !ZillowAddress.IsZestimateInvalid;
        }

        public bool IsBusy { get; set; }

        private bool useZestimate;
        public bool UseZestimate
        {
            get
            {
                return useZestimate;
            }
            set
            {
                useZestimate = value;

                // Writes the backing field rather than AdjustmentValue, because that setter would
                // turn UseZestimate back off.
                adjustmentValue = useZestimate ? string.Format("{0}", ZillowAddress.Zestimate) : "";

                RaisePropertyChanged(() => AdjustmentValue);
                RaisePropertyChanged(() => UseZestimate);
                RaisePropertyChanged(() => CanChooseAddress);
            }
        }

        public bool UseZestimateEnabled { get; set; }

        public bool IsGettingStarted { get; set; }

        public DelegateCommand CloseCommand { get; set; }

        public DelegateCommand StartOverCommand { get; set; }

        public DelegateCommand ChooseAddressCommand { get; set; }

        public DelegateCommand TermsAndConditionsCommand { get; set; }

        public DelegateCommand ZestimateCommand { get; set; }

        public ZillowAddress ZillowAddress { get; set; }

        public bool CanChooseAddress
        {
            // Linking is allowed only while the adjustment text is non-blank.
            get { return Convert.ToBoolean(!string.IsNullOrWhiteSpace(AdjustmentValue)); }
        }

        public string AdjustmentValue
        {
            get
            {
                return adjustmentValue;
            }
            set
            {
                adjustmentValue = value;
                RaisePropertyChanged(() => CanChooseAddress);
                // A typed value replaces the Zestimate, so the flag is cleared through its field.
                // Going through the UseZestimate setter would overwrite the typed text.
                if(UseZestimate)
                {
                    useZestimate = false;
                    RaisePropertyChanged(() => UseZestimate);
                }
            }
        }

        public List<string> ScheduleOptions { get; internal set; }
        public int SelectedScheduleOption { get; set; }

        public string AdjustmentText { get; set; }
        private string adjustmentValue;

        private void RunZestimate(object sender, DoWorkEventArgs e)
        {
            // IsBusy raises no change notification of its own; RunZestimateCompleted raises it.
            IsBusy = true;
            ZillowAddress.Zestimate = zillowRestClient.GetZestimate(ZillowAddress);
        }

        private void RunZestimateCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            IsBusy = false;
            // A worker exception clears the difference text and disables using the Zestimate, so
            // the user has to type an adjustment.
            if (e.Error != null)
            {
                AdjustmentText = string.Empty;
                UseZestimate = false;
                UseZestimateEnabled = false;
                RaisePropertyChanged(() => IsBusy);
                RaisePropertyChanged(() => AdjustmentText);
                RaisePropertyChanged(() => UseZestimateEnabled);
                return;
            }
            var provider = (NumberFormatInfo)CultureInfo.CreateSpecificCulture("en-US").NumberFormat.Clone();
            provider.CurrencyNegativePattern = 2;
            AdjustmentText = string.Format(provider, "{0:C2}", ZillowAddress.Zestimate - ZillowHelper.Instance.CurrentPrice);
            if (ZillowAddress.IsZestimateInvalid == false)
            {
                adjustmentValue = string.Format("{0}", ZillowAddress.Zestimate);
            }
            UseZestimate = !ZillowAddress.IsZestimateInvalid;
            UseZestimateEnabled = !ZillowAddress.IsZestimateInvalid;

            RaisePropertyChanged(() => IsBusy);
            RaisePropertyChanged(() => ZillowAddress);
            RaisePropertyChanged(() => AdjustmentText);
            RaisePropertyChanged(() => AdjustmentValue);
            RaisePropertyChanged(() => UseZestimateEnabled);
            RaisePropertyChanged(() => CanChooseAddress);
        }

        private void OnChooseAddressCommand()
        {
            ZillowHelper.Instance.TrackEvent("zillowPropertyLinked");
            double value;
            // A failed parse leaves 0, so text such as "abc" links with an adjustment of 0.
            // Parsing uses the current culture, as the formatting of the Zestimate into
            // AdjustmentValue does.
            double.TryParse(AdjustmentValue, out value);
            ZillowAddress.Adjustment = value;
            ZillowAddress.ScheduleOption = SelectedScheduleOption;
            // Putting the address back into the shared slot before closing marks it as linked; the
            // close command sets the slot to null instead.
            ZillowHelper.Instance.ChoosenZillowAddress = ZillowAddress;
            parentWindow.Close();
        }

        private void OnStartOverCommand()
        {
            // The constructor emptied the shared slot, so the search form opens blank.
            parentWindow.Content = new AddressSearch(parentWindow);
        }

        private void OnTermsAndConditions()
        {
            Process.Start("http://www.zillow.com/corp/Terms.htm");
        }

        private void OnZestimateCommand()
        {
            Process.Start("http://www.zillow.com/zestimate/");
        }

        /// <summary>
        /// The worker's completion handler fills in the difference text, the adjustment value and
        /// the enabled state once the fetch returns.
        /// </summary>
        private void GetZillowZestimate()
        {
            ZillowHelper.Instance.TrackEvent("zillowSummaryPageZestimate");
            var worker = new BackgroundWorker();
            worker.DoWork += RunZestimate;
            worker.RunWorkerCompleted += RunZestimateCompleted;
            worker.RunWorkerAsync();
        }
    }
}
