/*
 * Builds a single request body describing this device and application. The private constructor
 * runs once, when the static instance is created. It fills in the first active network adapter's
 * MAC, the dotted application version and the Windows platform. The JsonProperty names shape the
 * object for Newtonsoft.Json as deviceId and applicationId objects.
 */
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net.NetworkInformation;


namespace Intuit.Dalvevik.Services.SubscriptionInfo.RequestObjects
{
    internal class ProductInformation
    {
        /// <summary>
        /// This instance is created once per app domain. If the constructor throws, the error is
        /// only logged, and the fields set before the failure are all the instance holds.
        /// </summary>
        private static readonly ProductInformation productInformation = new ProductInformation();

        /// <summary>
        /// Constructor
        /// </summary>
        private ProductInformation()
        {
            try
            {
                //get the device id
                deviceid = new Device();
                deviceid.mac = macId();
                //set application information
                applicationId = new Application();
                int[] quickenVersion = IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth").GetQWVersion();
                // The version parts are joined with dots, so {1, 2, 3} becomes "1.2.3".
                applicationId.version = Convert.ToString(string.Join(".", quickenVersion.Select(i => i.ToString()).ToArray()));
                applicationId.platform = StringConstants.Windows;
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("ProductInformation::ProductInformation - " + ex.Message, logType.Normal);
            }
        }

        /// <summary>
        /// Takes the first interface reporting Up, in enumeration order, and returns its physical
        /// address as hex digits with no separators. If no interface is up, it returns an empty
        /// string.
        /// </summary>
        public string macId()
        {
            string macAddress = "";
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus == OperationalStatus.Up)
                {
                    macAddress += nic.GetPhysicalAddress().ToString();
                    break;
                }
            }
            return macAddress;
        }

        /// <summary>
        /// Property Instance (Singletone Instance value of this class)
        /// </summary>
        public static ProductInformation Instance { get { return productInformation; } }

        /// <summary>
        /// These are serialised under the names deviceId and applicationId.
        /// </summary>
        [JsonProperty("deviceId")]
        public Device deviceid { get; set; }
        [JsonProperty("applicationId")]
        public Application applicationId { get; set; }

    }

    public class Device
    {
        [JsonProperty("mac")]
        public string mac { get; set; }
    }

    public class Application
    {
        [JsonProperty("platform")]
        public string platform { get; set; }

        [JsonProperty("version")]
        public string version { get; set; }
    }
}
