/*
 * Holds, as one eagerly created instance, the receipt endpoint URL built from the configured
 * service base URL, and whether the running environment counts as production. The constructor
 * reads configuration once; an exception there is logged and may leave both URL properties null.
 */
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using CyroLix.SubscriptionInfo.Resource;
using Garmevo.Interface;
using Garmevo.Interface.GarmevoConfig;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using System;

namespace CyroLix.SubscriptionInfo.Helper
{
    internal class SubscriptionEndPoints
    {
        private static readonly SubscriptionEndPoints subscrPoints = new SubscriptionEndPoints();
        private bool isSignatureValid = false;
        private SubscriptionEndPoints()
        {
            try
            {
                IAuth iAuth = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
                SubscriptionServiceBaseUrl = ConfigInfo.Instance.GetQCSBaseURL();
                ProductInformationEndPoint = SubscriptionServiceBaseUrl + "/entitlements/receipt";

                // Only a non-production environment sets the flag; if configuration throws before
                // this check, the flag stays false and IsProduction reports true.
                if (ConfigInfo.Instance.GetGarmevoRunningEnvironment() != ConfigInfo.EnvironmentMode.ProdMode)
                {
                    isSignatureValid = true;
                }
            }

            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("SubscriptionEndPoints::SubscriptionEndPoints - Exception message" + ex.Message);
            }
        }

        #region public properties

        public static SubscriptionEndPoints Instance
        {
            get
            {
                return subscrPoints;
            }
        }

        public string SubscriptionServiceBaseUrl { get; private set; }

        public string ProductInformationEndPoint { get; private set; }

        /// <summary>
        /// Returns the inverse of the flag set in the constructor, so it is true in production
        /// mode.
        /// </summary>
        public bool IsProduction()
        {
            return !isSignatureValid;
        }
        #endregion public properties
    }
}
