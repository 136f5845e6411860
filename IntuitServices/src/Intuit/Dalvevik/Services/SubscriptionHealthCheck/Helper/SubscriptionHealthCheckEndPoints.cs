using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.GarmevoConfig;
using System;


namespace Intuit.Dalvevik.Services.SubscriptionHealthCheck.Helper
{
    /// <summary>
    /// This class will contain the end points to make http(s) calls
    /// </summary>
    internal class SubscriptionHealthCheckEndPoints
    {
        /// <summary>
        /// Created once per process; if construction throws, the error is logged and the end point
        /// stays null, so every later request goes to a null address.
        /// </summary>
        private static readonly SubscriptionHealthCheckEndPoints subscrPoints = new SubscriptionHealthCheckEndPoints();

        /// <summary>
        /// Constructor
        /// </summary>
        private SubscriptionHealthCheckEndPoints()
        {
            try
            {
                // authServices is resolved here but never used further in this constructor.
                IAuth authServices = IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth");
                SubscriptionServiceBaseUrl = ConfigInfo.Instance.GetQCSBaseURL();
                // The path is appended directly to the base URL, so the base URL must not end with
                // a slash.
                ProductInformationEndPoint = SubscriptionServiceBaseUrl + "/subscriptions/subscriptions-and-payment";
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("SubscriptionHealthCheckEndPoints::SubscriptionHealthCheckEndPoints - Exception message" + ex.Message, logType.Normal);
            }
        }

        /// <summary>
        /// Property Instance (Singletone Instance value of this class)
        /// </summary>
        public static SubscriptionHealthCheckEndPoints Instance { get { return subscrPoints; } }

        /// <summary>
        /// Property Subscription Service Base URL
        /// </summary>
        public string SubscriptionServiceBaseUrl { get; private set; }

        /// <summary>
        /// Property ProductInformationEndPoint End point of the product information service
        /// </summary>
        public string ProductInformationEndPoint { get; private set; }
    }
}
