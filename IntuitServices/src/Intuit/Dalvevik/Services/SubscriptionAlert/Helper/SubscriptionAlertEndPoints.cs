/////////////////////////////////////////////////////////////////////////////////
//
// <summary>
// This file defines the web method end points.
// </summary>
/////////////////////////////////////////////////////////////////////////////////
namespace Intuit.Dalvevik.Services.SubscriptionAlert.Helper
{
    using System;
    using Intuit.Dalvevik.Quicken.Interface;
    using Intuit.Dalvevik.Quicken.Interface.App;
    using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
    using Garmevo.Interface.GarmevoConfig;

    /// <summary>
    /// Defines endpoints
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP2118:NoFilesWithoutAttribute", Justification = "Reviewed. Suppression is OK here.")]
    class SubscriptionAlertEndPoints
    {
        /// <summary>
        /// Private variabe to hold class instance.
        /// </summary>
        private static readonly SubscriptionAlertEndPoints subscriptionAlertEndPoints = new SubscriptionAlertEndPoints();

        /// <summary>
        /// Ensures that the class cannot be instantiated from anywhere but the Instance property.
        /// </summary>
        private SubscriptionAlertEndPoints()
        {
            // A failure here is only logged and leaves both endpoint properties null. This object
            // is created once and never retried.
            try
            {
                IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth");

                string baseUrl = ConfigInfo.Instance.GetQCSBaseURL();

                // Both endpoints are built from the same QCS base URL.
                ProductInformationEndPoint = baseUrl + @"/alert/alerts";
                SubscriptionEndPoints = baseUrl + @"/subscriptions";
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString()).LogData(string.Format("SubscriptionAlertEndPoints::SubscriptionAlertEndPoints - Exception message{0}", ex.Message), logType.Always);
            }
        }

        /// <summary>
        /// Gets the instance of subscriptionAlertEndPoints.
        /// </summary>
        public static SubscriptionAlertEndPoints Instance
        {
            get
            {
                // Static readonly initialization creates this once per AppDomain, in a thread-safe
                // way.
                return subscriptionAlertEndPoints;
            }
        }

        /// <summary>
        /// Gets or sets productInformation endpoint.
        /// </summary>
        public string ProductInformationEndPoint { get; private set; }

        /// <summary>
        /// Gets or sets subscription endpoint for ps.
        /// </summary>
        public string SubscriptionEndPoints { get; private set; }
    }
}
