/*
 * Opens the market value accrual info popup from a JSON string and keeps at most one open through
 * a static reference. Any previous popup is closed, then the new one is placed at the payload's X
 * and Y and shown. A Closed handler clears the reference only while it still points at that
 * window. Any exception in the try block, such as malformed JSON, is logged instead of thrown.
 */
using Newtonsoft.Json;
using Garmevo.Capabilities.Helper;
using EvmeFen.MarketValueAccrualInfo.Models;
using EvmeFen.MarketValueAccrualInfo.Views;
using Garmevo.Interface;
using EvmeFen.Common.Utility;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using System;

namespace EvmeFen.MarketValueAccrualInfo.Helpers
{
    public class MarketValueAccrualInfoHelper
    {
        private static MarketValueAccrualInfoPopup popupWindow { get; set; }

        public static void ShowMarketValueAccrualInfoPopup(string popupInfo)
        {
            try
            {
                var data = JsonConvert.DeserializeObject<MarketValueAccrualInfoData>(popupInfo);
                // A JSON null payload gives null data, and the method returns before closing any
                // popup already open.
                if (data == null) return;

                popupWindow?.Close();

                var window = new MarketValueAccrualInfoPopup(data);
                window.Closed += (object sender, EventArgs e) =>
                {
                    // The identity check stops an older window's Closed event from clearing the
                    // reference to a newer popup.
                    if (popupWindow == window)
                        popupWindow = null;
                };
                popupWindow = window;
                window.Top = data.YPosition;
                window.Left = data.XPosition;
                UtilityClass.Show(window);
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport")
                    .LogData($"Exception in MarketValueAccrualInfoHelper::ShowMarketValueAccrualInfoPopup - {ex.Message}");
            }
        }
    }
}
