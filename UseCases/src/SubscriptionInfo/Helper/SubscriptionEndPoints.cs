/*
 * Holds the subscription service endpoints in a singleton created on first use of the type. The
 * base URL comes from configuration, and the product-information endpoint appends the
 * ProductInfoEndpoint setting, which defaults to "/entitlements/receipt". It also tells callers
 * whether to treat the environment as production.
 */
using System;
using System.Security.Cryptography;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Intuit.Dalvevik.Quicken.Interface.QuickenConfig;
using Intuit.Dalvevik.Quicken.Interface.IniReader;
using UseCases.SubscriptionInfo.Resource;

namespace UseCases.SubscriptionInfo.Helper
{
    class SubscriptionEndPoints
    {
        private static readonly SubscriptionEndPoints subscrPoints = new SubscriptionEndPoints();
        private bool isSignatureValid;
        /// <summary>
        /// Runs once. If anything throws, the error is logged, both URLs stay null and
        /// isSignatureValid stays false, so IsProduction then returns true.
        /// </summary>
        private SubscriptionEndPoints()
        {
            try
            {
                IAuth authServices = IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth");
                SubscriptionServiceBaseUrl = ConfigInfo.Instance.GetQCSBaseURL();
                ProductInformationEndPoint = SubscriptionServiceBaseUrl + Subscription.Default["ProductInfoEndpoint"];
                // True only when the configured ini file name is exactly "BullseyeURL.ini";
                // IsProduction returns the opposite.
                isSignatureValid = SubscriptionResource.BullsEyeIniFileName == "BullseyeURL.ini";
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("SubscriptionEndPoints::SubscriptionEndPoints - Exception message" + ex.Message, logType.LogTypeError);
            }
        }

        public static SubscriptionEndPoints Instance
        {
            get { return subscrPoints; }
        }

        public string SubscriptionServiceBaseUrl
        {
            get;
            private set;
        }

        public string ProductInformationEndPoint
        {
            get;
            private set;
        }

        public bool IsProduction()
        {
            return !isSignatureValid;
        }
        
    }
}
