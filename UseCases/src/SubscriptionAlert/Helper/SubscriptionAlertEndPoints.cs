/*
 * Holds the alert endpoint URL in a singleton created by a static field initializer when the type
 * is first used. The constructor appends the ProductInfoEndpoint setting to the base URL from
 * ConfigInfo. Any exception is logged at debug level and swallowed, which leaves
 * ProductInformationEndPoint null.
 */
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.QuickenConfig;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using System;

namespace UseCases.SubscriptionAlert.Helper
{
    /// <summary>
    ///  This class helps to get QCS base url.
    /// </summary>
    class SubscriptionAlertEndPoints
    {
        private SubscriptionAlertEndPoints()
        {
            try
            {
                var iAuth = IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth");
                var baseqcsUrl = ConfigInfo.Instance.GetQCSBaseURL();
                // With base URL B and the generated default setting, the result is B followed by
                // "/alert/alerts".
                this.ProductInformationEndPoint = baseqcsUrl + SubscriptionAlert.Default["ProductInfoEndpoint"];
            }
            catch(Exception ex)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData(@"SubscriptionAlertEndPoints::SubscriptionAlertEndPoints - Exception message" + ex.Message, logType.Debug);
            }
        }

        public static SubscriptionAlertEndPoints Instance
        {
            get { return subscriptionAlertEndPoints; }
        }

        public String SubscriptionAlertServiceBaseUrl
        {
            get;
            private set;
        }

        public String ProductInformationEndPoint
        {
            get;
            private set;
        }

        static readonly SubscriptionAlertEndPoints subscriptionAlertEndPoints = new SubscriptionAlertEndPoints();
    }
}
