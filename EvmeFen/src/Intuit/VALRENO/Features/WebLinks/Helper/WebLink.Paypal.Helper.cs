/*
 * Opens PayPal web-links dialogs through a single shared instance. LaunchPaypalSetupDialog parses
 * JSON into the shared WebLinksInfo, shows the setup page, then serializes that same field back,
 * so whatever sits in WebLinksInfoObj when the dialog returns is what the caller gets.
 */
using System;
using EvmeFen.Common.Utility;
using EvmeFen.WebLinks.Model;
using EvmeFen.WebLinks.Views;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using ErrorReport = Garmevo.Interface.ServiceNames;

namespace EvmeFen.WebLinks.Helper
{
    //singleton
    public class PaypalHelper
    {
        private static readonly PaypalHelper paypalHelperInstance = new PaypalHelper();
        WebLinksInfo _webLinksInfo;

        private PaypalHelper()
        {
        }

        public static PaypalHelper Instance
        {
            get
            {
                return paypalHelperInstance;
            }
        }

        public void LaunchWebLinksBanner(System.Drawing.Rectangle parentControlRect)
        {
            // Puts the banner's left edge 125 units left of the parent's middle and its top 300
            // units above the parent's top; for a parent spanning 100 to 500 horizontally, Left is
            // 100 + 200 - 125 = 175.
            UtilityClass.ShowDialog(new WebLinksBanner()
            {
                Left = parentControlRect.Left + ((parentControlRect.Right - parentControlRect.Left) / 2) - 125,
                Top = parentControlRect.Top - 300
            });
        }

        public string LaunchPaypalSetupDialog(string webLinksInfo)
        {
            // Parsing sits outside the try, so bad JSON reaches the caller instead of being
            // logged.
            _webLinksInfo = ReflectionUtils.JsonDeserializer<WebLinksInfo>(webLinksInfo);            
            try
            {                
                UtilityClass.ShowDialog(new WebLinksPage());
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>(ErrorReport.IErrorReport).LogData(string.Format("PaypalHelper.LaunchPaypalSetupDialog : {0}", ex.Message), logType.eError);
            }
            // Runs even when showing the page threw, so the caller still gets the parsed input
            // back.
            return ReflectionUtils.JsonSerializer<WebLinksInfo>(_webLinksInfo);
        }

        public WebLinksInfo WebLinksInfoObj
        {
            get { return _webLinksInfo; }
            set { _webLinksInfo = value; }
        }
    }
}
