using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.GarmevoConfig;
using Intuit.Dalvevik.Services.Authentication;
using Intuit.Dalvevik.Services.Mixpanel;
using System;
using Intuit.Dalvevik.Quicken.Interface.App;
using IAuth = Intuit.Dalvevik.Quicken.Interface.App.IAuth;
using IoC = Intuit.Dalvevik.Quicken.Interface.IoC;

namespace Intuit.Dalvevik.Services.CurrentSubscriptions.Helper
{
    /// <summary>
    /// This class holds Endpoints of webmethod required to this service
    /// Warning: Make sure No binary code or data which has endpoint info is in CSApp so anyone with binary code editor can't change it.
    /// </summary>
    class SubscriptionInfoEndPoints
    {
        /// <summary>
        /// Created eagerly. If building the URLs fails, both properties stay null.
        /// </summary>
        private static readonly SubscriptionInfoEndPoints subscrPoints = new SubscriptionInfoEndPoints();

        private SubscriptionInfoEndPoints()
        {
            try
            {
                var _PISAuth = IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth");
                SubscriptionServiceBaseUrl = ConfigInfo.Instance.GetQCSBaseURL();

                // The endpoint is the base URL followed by "/subscriptions".
                ProductInformationEndPoint = SubscriptionServiceBaseUrl + "/subscriptions";
            }
            catch (Exception e)
            {
                var errorReport = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                errorReport.LogData("SubscriptionInfoEndPoints::SubscriptionInfoEndPoints - Exception message" + e.Message);
            }
            
        }

        public static SubscriptionInfoEndPoints Instance
        {
            get
            {
                return subscrPoints;
            }
        }

        public string SubscriptionServiceBaseUrl { get; private set; }

        public string ProductInformationEndPoint { get; private set; }

    }
}
