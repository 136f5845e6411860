using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Intuit.Dalvevik.Quicken.Interface.IniReader;
using Intuit.Dalvevik.Quicken.Interface.QuickenConfig;
using System;


namespace Intuit.Dalvevik.Services.SubscriptionInfo.Helper
{
    /// <summary>
    /// This class will contain the end points to make http(s) calls
    /// </summary>
    internal class SubscriptionEndPoints
    {
        /// <summary>
        /// Created once on first use of the type; a failure in the constructor is logged and leaves
        /// the URLs null for the life of the process.
        /// </summary>
        private static readonly SubscriptionEndPoints subscrPoints = new SubscriptionEndPoints();
        private bool isSignatureValid = false;

        /// <summary>
        /// Constructor
        /// </summary>
        private SubscriptionEndPoints()
        {
            try
            {
                IAuth authServices = IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth");

                SubscriptionServiceBaseUrl = ConfigInfo.Instance.GetQCSBaseURL();

                ProductInformationEndPoint = SubscriptionServiceBaseUrl + "/entitlements/receipt";
                // Any environment other than Production sets the flag, so IsProduction() returns
                // false for QA and other test setups.
                if (ConfigInfo.Instance.GetQuickenRunningEnvironment() != ConfigInfo.EnvironmentMode.Production)
                {
                    isSignatureValid = true;
                }
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("SubscriptionEndPoints::SubscriptionEndPoints - Exception message" + ex.Message, logType.Normal);
            }
        }

        /// <summary>
        /// Property Instance (Singletone Instance value of this class)
        /// </summary>
        public static SubscriptionEndPoints Instance { get { return subscrPoints; } }

        /// <summary>
        /// Property Subscription Service Base URL
        /// </summary>
        public string SubscriptionServiceBaseUrl { get; private set; }

        /// <summary>
        /// Property ProductInformationEndPoint End point of the product information service
        /// </summary>
        public string ProductInformationEndPoint { get; private set; }

        /// <summary>
        /// To know whether the digital signature is verified or not and thus tells to use QA or Prod Platform Svc URL
        /// </summary>
        public bool IsProduction()
        {
            // Returns true when the flag was never set, including when the constructor threw
            // before reaching the environment check.
            return !isSignatureValid;
        }
    }



    /// <summary>
    /// This class will give ability to override subscription info
    /// 
    /// This class is only enabled for internal builds
    /// </summary>
    public class SubscriptionOverride
    {
        /// <summary>
        /// Overrides are allowed only when the assembly version has Minor or Build equal to zero
        /// and an Override.ini file sits in the application folder.
        /// </summary>
        public static bool CanOverride()
        {
            Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

            // Both Minor and Build must be non-zero to refuse; for example 1.0.5 and 1.2.0 pass
            // this check, while 1.2.5 does not.
            if (version.Minor != 0 && version.Build != 0)
                return false;

            if (System.IO.File.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\Override.ini"))
            {
                return true;
            }
            return false;
        }

        public static string GetSkuName()
        {
            IniParser parser = new IniParser(AppDomain.CurrentDomain.BaseDirectory + "\\Override.ini");

            // Falls back to "US_QUICKEN_HABRPM" when the SkuName key or the Subscription section
            // is absent.
            string skuName = parser.Read("SkuName", "Subscription", "US_QUICKEN_HABRPM");
            return skuName;
        }
    }

}
