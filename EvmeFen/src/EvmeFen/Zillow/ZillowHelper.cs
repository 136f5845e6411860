/*
 * Process-wide singleton that serves as the entry point to the Zillow feature and holds the state
 * shared by its pages. StartZillowFlow and GetZillowZestimate each load a ZillowAddress from JSON
 * into ChoosenZillowAddress, record the current price and show the modal window, as the full
 * search flow or the summary only. After the dialog call returns, they give back the address as
 * JSON. They return an empty string if a page cleared the address or an exception was logged. The
 * address is set before the window is created because its pages read and replace it. The remaining
 * methods are thin wrappers over the REST client and the behavior tracker.
 */
using Newtonsoft.Json;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.Common.Utility;
using EvmeFen.Zillow.RestClient;
using EvmeFen.Zillow.Views;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using System;

namespace EvmeFen.Zillow
{
    public class ZillowHelper
    {
        /// <summary>
        /// Created eagerly as a static field. The private constructor keeps this the only instance.
        /// </summary>
        private static readonly ZillowHelper zillowHelperInstance = new ZillowHelper();
        
        public static ZillowHelper Instance
        {
            get
            {
                return zillowHelperInstance;
            }
        }

        private ZillowHelper()
        {
            CurrentPrice = 0;
            ChoosenZillowAddress = new ZillowAddress();
        }

        public ZillowAddress ChoosenZillowAddress { get; set; }

        public double CurrentPrice { get; set; }

        public string StartZillowFlow(string houseInfoJson, double currentPrice)
        {
            try
            {
                // Null or empty input gives a blank address, so the dialog starts with a non-null
                // address in that case.
                ChoosenZillowAddress = !string.IsNullOrEmpty(houseInfoJson) ? JsonConvert.DeserializeObject<ZillowAddress>(houseInfoJson) : new ZillowAddress();
                CurrentPrice = currentPrice;
                UtilityClass.ShowDialog(new ZillowModalWindow(false));
                // Read after the dialog returns, so it reflects whatever the pages left. The
                // results page's Cancel sets it to null, which makes this return an empty string.
                return ChoosenZillowAddress == null ? "" : JsonConvert.SerializeObject(ChoosenZillowAddress);
            }
            catch (Exception ex)
            {
                IErrorReport errorReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                errorReport.LogData("Zillow::StartZillowFlow - Exception message " + UtilityClass.FlattenException(ex), logType.Diagnostic);
            }

            return string.Empty;
        }

        public string GetZillowZestimate(string houseInfoJson, double currentPrice)
        {
            try
            {
                // Same preparation as StartZillowFlow; only the window mode passed below differs.
                ChoosenZillowAddress = !string.IsNullOrEmpty(houseInfoJson) ? JsonConvert.DeserializeObject<ZillowAddress>(houseInfoJson) : new ZillowAddress();
                CurrentPrice = currentPrice;
                UtilityClass.ShowDialog(new ZillowModalWindow(true));
                return ChoosenZillowAddress == null ? "" : JsonConvert.SerializeObject(ChoosenZillowAddress);
            }
            catch (Exception ex)
            {
                IErrorReport errorReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                errorReport.LogData("Zillow::GetZillowZestimate - Exception message " + UtilityClass.FlattenException(ex), logType.Diagnostic);
            }

            return string.Empty;
        }

        public string GetZillowClaimUrl(string houseInfoJson)
        {
            // Empty input skips the REST call. Any failure is logged in full and also yields an
            // empty string.
            if (!string.IsNullOrEmpty(houseInfoJson))
            {
                try
                {
                    ZillowAddress zillowAddress = JsonConvert.DeserializeObject<ZillowAddress>(houseInfoJson);
                    ZillowRestClient restClient = new ZillowRestClient();
                    return restClient.GetZillowUrl(zillowAddress);
                }
                catch (Exception e)
                {
                    IErrorReport errorReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                    errorReport.LogData(e.ToString(), logType.Diagnostic);
                }
            }

            return "";
        }

        public bool DeleteZillowData(string zillowPid)
        {
            ZillowRestClient restClient = new ZillowRestClient();
            // Unlike the other entry points, this method does not catch exceptions from the
            // client, so they reach the caller.
            return restClient.DeleteZillowData(zillowPid);
        }

        public void TrackEvent(string eventData)
        {
            try
            {
                // A tracking failure is logged and swallowed, so callers such as the view-models
                // carry on unaffected.
                IBehaviorTracker behaviorTracker = IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
                behaviorTracker.TrackNoPreferenceEvent(eventData);
            }
            catch (Exception ex)
            {
                IErrorReport errorReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                errorReport.LogData("Utility::TrackEvent - " + ex.Message, logType.Diagnostic);
            }
        }
    }
}
