/*
 * Drives the summary page for a chosen address. It shows the difference between the estimate and
 * the current price, lets the user keep the estimate or type an adjustment, pick a schedule option
 * and link the property. The constructor takes the address from ZillowHelper's shared slot and
 * clears it; the choose command writes it back before closing. When runDirectly is true, the
 * estimate is fetched on a BackgroundWorker and RunZestimateCompleted refreshes the text, the
 * adjustment value and the enabled state. UseZestimate and AdjustmentValue keep each other
 * consistent through their backing fields.
 */
using EvmeFen.Zillow.RestClient;
using EvmeFen.Zillow.Views;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Windows;

namespace EvmeFen.Zillow.ViewModel
{
    internal class ZillowSummaryViewModel : ViewModelBase
    {
        private readonly Window parentWindow;
        private string adjustmentValue;
        private bool useZestimate;
        private readonly ZillowRestClient zillowRestClient;
        
        public ZillowSummaryViewModel(Window parentWindow, bool runDirectly)
        {
            IsGettingStarted = !runDirectly;
            ZillowHelper.Instance.TrackEvent("zillowSummaryPage");
            zillowRestClient = new ZillowRestClient();
            this.parentWindow = parentWindow;
            ZillowAddress = ZillowHelper.Instance.ChoosenZillowAddress;
            // Clearing the slot here means the address is back in the slot only after
            // OnChooseAddressCommand writes it there.
            ZillowHelper.Instance.ChoosenZillowAddress = null;

            var adjustmentFormat = (System.Globalization.NumberFormatInfo)CultureInfo.CreateSpecificCulture("en-US").NumberFormat.Clone();
            // Pattern 2 puts the minus after the dollar sign: an estimate of 250000 against a
            // current price of 260000 gives $-10,000.00, while a difference of 5000 gives
            // $5,000.00.
            adjustmentFormat.CurrencyNegativePattern = 2;

            if (ZillowAddress != null)
            {
                SelectedScheduleOption = ZillowAddress.ScheduleOption;
                AdjustmentText = string.Format(adjustmentFormat, "{0:C2}", ZillowAddress.Zestimate - ZillowHelper.Instance.CurrentPrice);
            }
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
            // The completion handler is posted back to the UI thread, so it runs after this
            // constructor has returned.
            if (runDirectly)
            {
                GetZillowZestimate();
            }
            ScheduleOptions = new List<string> { "Monthly", "Quarterly", "Twice a Year", "Yearly", "None" };
            if(ZillowAddress != null)
            {
                // An invalid estimate leaves the adjustment empty and the checkbox off and
                // disabled, so the user must type a value.
                if (!ZillowAddress.IsZestimateInvalid)
                {
                    adjustmentValue = string.Format("{0}", ZillowAddress.Zestimate);
                }
                UseZestimate = !ZillowAddress.IsZestimateInvalid;
                UseZestimateEnabled = !ZillowAddress.IsZestimateInvalid;
            }
        }

        public bool IsBusy { get; set; }

        public bool UseZestimate
        {
            get
            {
                return useZestimate;
            }
            set
            {
                useZestimate = value;
                // Checking the box fills the adjustment with the estimate, so 250000 becomes
                // "250000"; unchecking empties it, which turns CanChooseAddress false.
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
            get
            {
                // Linking needs a non-blank adjustment; the parsing is left to
                // OnChooseAddressCommand.
                return !string.IsNullOrWhiteSpace(AdjustmentValue);
            }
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
                // Typing a value turns UseZestimate off through its backing field; going through
                // the setter would overwrite the typed text with the estimate.
                if (UseZestimate)
                {
                    useZestimate = false;
                    RaisePropertyChanged(() => UseZestimate);
                }
            }
        }

        public List<string> ScheduleOptions { get; internal set; }

        public int SelectedScheduleOption { get; set; }

        public string AdjustmentText { get; set; }

        private void RunZestimate(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread; exceptions thrown here reach RunZestimateCompleted as
            // e.Error.
            IsBusy = true;
            ZillowAddress.Zestimate = zillowRestClient.GetZestimate(ZillowAddress);
        }

        private void RunZestimateCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            IsBusy = false;
            // On an exception the estimate is treated as unusable: the text is cleared and the
            // checkbox is turned off and disabled.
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
            var adjustmentFormat = (System.Globalization.NumberFormatInfo)CultureInfo.CreateSpecificCulture("en-US").NumberFormat.Clone();
            adjustmentFormat.CurrencyNegativePattern = 2;
            // Same en-US pattern-2 format as the constructor, recomputed with the fetched
            // estimate.
            AdjustmentText = string.Format(adjustmentFormat, "{0:C2}", ZillowAddress.Zestimate - ZillowHelper.Instance.CurrentPrice);
            if (!ZillowAddress.IsZestimateInvalid)
            {
                adjustmentValue = string.Format("{0}", ZillowAddress.Zestimate);
            }
            // The UseZestimate setter already raises AdjustmentValue, UseZestimate and
            // CanChooseAddress; the raises below cover the plain properties.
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
            double adjustment;
            // A blank or unparseable value leaves adjustment at 0; parsing follows the current
            // culture, so "245000" gives 245000.
            double.TryParse(AdjustmentValue, out adjustment);
            ZillowAddress.Adjustment = adjustment;
            ZillowAddress.ScheduleOption = SelectedScheduleOption;
            // Of this page's commands, this is the only one that writes the address back to the
            // shared slot before closing; the close command sets the slot to null.
            ZillowHelper.Instance.ChoosenZillowAddress = ZillowAddress;
            this.parentWindow.Close();
        }

        private void OnStartOverCommand()
        {
            // Replaces the page in the same window; the shared slot was cleared in the
            // constructor, so this page leaves no chosen address behind for the search.
            this.parentWindow.Content = new AddressSearch(this.parentWindow);
        }

        private void OnTermsAndConditions()
        {
            // Process.Start with a web address opens it in the system's default handler.
            Process.Start("http://www.zillow.com/corp/Terms.htm");
        }

        private void OnZestimateCommand()
        {
            Process.Start("http://www.zillow.com/zestimate/");
        }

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
