using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using EvmeFen.Zillow.Views;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using EvmeFen.Zillow.RestClient;
using System.Threading;

namespace EvmeFen.Zillow
{
    /// <summary>
    /// Zillow Helper connects the modal window and json, and its action calls with quicken
    /// </summary>
    public class ZillowHelper
    {
        #region member variables
        
        /// <summary>
        /// The zillow helper instance
        /// </summary>
        private static readonly ZillowHelper zillowHelperInstance = new ZillowHelper();

        #endregion

        #region properties

        /// <summary>
        /// Replaced at the start of each flow and read back after the dialog closes.
        /// </summary>
        public ZillowAddress ChoosenZillowAddress { get; set; }

        public double CurrentPrice { get; set; }

        /// <summary>
        /// Gets the instance of the zillow helper singleton
        /// </summary>
        public static ZillowHelper Instance
        {
            get { return zillowHelperInstance; }
        }

        #endregion

        #region constructor

        /// <summary>
        /// Prevents a default instance of the ZillowHelper class from being created.
        /// </summary>
        private ZillowHelper()
        {
            CurrentPrice = 0;
            ChoosenZillowAddress = new ZillowAddress();
        }
        #endregion

        #region methods

        /// <summary>
        /// to begin zillow flow with preset address.
        /// </summary>
        /// <param name="houseInfoJson"></param>
        /// <param name="currentPrice"></param>
        /// <returns></returns>
        public string StartZillowFlow(string houseInfoJson, double currentPrice)
        {
            // WPF windows must be created on an STA thread.
            Thread.CurrentThread.SetApartmentState(ApartmentState.STA);
            // Null or empty input starts from a blank address.
            ChoosenZillowAddress = !string.IsNullOrEmpty(houseInfoJson) ? JsonConvert.DeserializeObject<ZillowAddress>(houseInfoJson) : new ZillowAddress();
            CurrentPrice = currentPrice;
            // false opens the address search first instead of the summary.
            var searchWindow = new ZillowModalWindow(false);
            // Blocks until the dialog closes. The result reflects whatever ChoosenZillowAddress
            // holds at that point.
            ShowDialog(searchWindow);
            // A null address returns an empty string, not the JSON "null".
            return ChoosenZillowAddress != null ? JsonConvert.SerializeObject(ChoosenZillowAddress) : "";
        }

        /// <summary>
        /// Gets the zillow zestimate.
        /// </summary>
        /// <param name="houseInfoJson">The house information json.</param>
        /// <param name="currentPrice">The current price.</param>
        /// <returns></returns>
        public string GetZillowZestimate(string houseInfoJson, double currentPrice)
        {
            Thread.CurrentThread.SetApartmentState(ApartmentState.STA);
            ChoosenZillowAddress = !string.IsNullOrEmpty(houseInfoJson) ? JsonConvert.DeserializeObject<ZillowAddress>(houseInfoJson) : new ZillowAddress();
            CurrentPrice = currentPrice;

            //just run ZEstimate process without asset claim dialog
            var searchWindow = new ZillowModalWindow(true);
            ShowDialog(searchWindow);

            return ChoosenZillowAddress != null ? JsonConvert.SerializeObject(ChoosenZillowAddress) : "";
        }


        /// <summary>
        /// Gets the zillow address URL.
        /// </summary>
        /// <param name="houseInfoJson">The house information json.</param>
        /// <returns></returns>
        public string GetZillowClaimUrl(string houseInfoJson)
        {
            // Empty input or any failure during lookup returns an empty string, and exceptions are
            // only logged.
            if (!string.IsNullOrEmpty(houseInfoJson))
            {
                try
                {
                    var choosenZillowAddress = JsonConvert.DeserializeObject<ZillowAddress>(houseInfoJson);
                    var zillowRestClient = new ZillowRestClient();
                    return zillowRestClient.GetZillowUrl(choosenZillowAddress);
                }
                catch (Exception ex)
                {
                    IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData(ex.ToString(), logType.FILE);
                }
            }
            return "";
        }


        /// <summary>
        /// Deletes the zillow data.
        /// </summary>
        /// <param name="zillowPid">The zillow pid.</param>
        /// <returns></returns>
        public bool DeleteZillowData(string zillowPid)
        {
            var zillowRestClient = new ZillowRestClient();
            return zillowRestClient.DeleteZillowData(zillowPid);
        }

        /// <summary>
        /// Track an event.
        /// </summary>
        /// <param name="eventData">The event data.</param>
        public void TrackEvent(string eventData)
        {
            try
            {
                // Failures are logged with the exception message only, and the caller never sees
                // them.
                IoC.Resolve<IBehaviorTracker>("Intuit.Dalvevik.Quicken.Interface.App.IBehaviorTracker").TrackNoPreferenceEvent(eventData);
            }
            catch (Exception e)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("Utility::TrackEvent - " + e.Message, logType.FILE);
            }
        }

        /// <summary>
        /// Show a model dialog proper to the quicken.
        /// </summary>
        /// <param name="windowToShow"> Window to show</param>
        private void ShowDialog(Window windowToShow)
        {
            // No ModalDialogHelper.SetParent here, because ZillowModalWindow sets its own parent
            // in its constructor.
            IQWAppManager qwApp = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");

            qwApp.SetManagedChildWindow(new WindowInteropHelper(windowToShow).EnsureHandle());

            qwApp.DimWindow(false);

            // Blocks until the window closes, then removes the dimming and clears the child-window
            // registration.
            windowToShow.ShowDialog();

            qwApp.DimWindow(true);

            qwApp.SetManagedChildWindow(IntPtr.Zero);
        }
        #endregion
    }
}
