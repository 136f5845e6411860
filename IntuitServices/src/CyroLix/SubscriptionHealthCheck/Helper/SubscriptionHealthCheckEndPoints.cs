/*
 * Holds the health-check service URLs in one shared instance, built once by the static field
 * initializer. The base URL comes from configuration, and the subscriptions-and-payment path is
 * appended to it. SubscriptionHealthCheckClientService reads ProductInformationEndPoint from
 * Instance for each health-check request.
 */
using Garmevo.Interface;
using Garmevo.Interface.App;
using Garmevo.Interface.ErrorReport;
using Garmevo.Interface.GarmevoConfig;
using CyroLix.Authentication;
using System;

namespace CyroLix.SubscriptionHealthCheck.Helper
{
    internal class SubscriptionHealthCheckEndPoints
    {
        // Member variables
        private static readonly SubscriptionHealthCheckEndPoints subscrPoints = new SubscriptionHealthCheckEndPoints();

        // Default Constructor
        private SubscriptionHealthCheckEndPoints()
        {
            // If resolution or configuration throws, the error is logged and both URLs stay null.
            // Because they are set only here, every later request then gets a null endpoint.
            try
            {
                // IAuth service object
                IAuth auth = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
                SubscriptionServiceBaseUrl = ConfigInfo.Instance.GetQCSBaseURL();
                ProductInformationEndPoint = SubscriptionServiceBaseUrl + "/subscriptions/subscriptions-and-payment";
            }
            catch (Exception e)
            {
                IErrorReport logger = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                logger.LogData("SubscriptionHealthCheckEndPoints::SubscriptionHealthCheckEndPoints - "
                + "Exception message" + e.Message, logType.MAJOR_ERROR);
            }
        }

        /// <summary>
        /// Singleton class instance accessor
        /// </summary>
        public static SubscriptionHealthCheckEndPoints Instance
        {
            get
            {
                // Returns the same instance on every call.
                return subscrPoints;
            }
        }

        public string SubscriptionServiceBaseUrl { get; private set; }
        public string ProductInformationEndPoint { get; private set; }
    }
}
