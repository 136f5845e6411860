/*
 * Builds the single request payload that describes this installation. It holds a Device with a MAC
 * address and an Application with the platform and the dotted version, serialized under the
 * deviceId and applicationId JSON names.
 */
using System;
using System.Linq;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Intuit.Dalvevik.Quicken.Interface.QuickenConfig;
using System.Net.NetworkInformation;

namespace UseCases.SubscriptionInfo.RequestObjects
{
    class ProductInformation
    {
        private static readonly ProductInformation productInformation = new ProductInformation();
        /// <summary>
        /// Runs once, on first use of the type; any failure is logged and leaves the fields not yet
        /// set null. The version is the GetQWVersion array joined with dots, so {1, 2, 3} becomes
        /// "1.2.3".
        /// </summary>
        private ProductInformation()
        {
            try
            {
                deviceid = new Device();
                deviceid.mac = macId();
                applicationId = new Application();
                IAuth authServices = IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth");
                int[] vers = authServices.GetQWVersion();
                applicationId.version = Convert.ToString((string.Join(".", vers.Select(i => i.ToString()).ToArray())));
                applicationId.platform = StringConstants.Windows;
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("ProductInformation::ProductInformation - " + ex.Message, logType.LogTypeError);
            }
        }
        /// <summary>
        /// Returns the physical address of the first interface, in enumeration order, whose status
        /// is Up, in the form PhysicalAddress.ToString gives. Returns an empty string when no
        /// interface is up.
        /// </summary>
        public string macId()
        {
            string macmac = "";
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus == OperationalStatus.Up)
                {
                    macmac += nic.GetPhysicalAddress().ToString();
                    break;
                }
            }

            return macmac;
        }

        public static ProductInformation Instance
        {
            get { return productInformation; }
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "deviceId")]
        public Device deviceid { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "applicationId")]
        public Application applicationId { get; set; }
    }
    public class Device
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "mac")]
        public string mac { get; set; }
}
    public class Application
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "platform")]
        public string platform { get; set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "version")]
        public string version { get; set; }
    }
}
