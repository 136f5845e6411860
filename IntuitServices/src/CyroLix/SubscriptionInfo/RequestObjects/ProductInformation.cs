/*
 * Builds the request body posted to the receipt endpoint: a device entry with a MAC address, and
 * an application entry with platform and dotted version. The body is a single instance that
 * Newtonsoft.Json serializes under the property names deviceId and applicationId. Device and
 * Application are also reused to deserialize the same objects when the server echoes them in the
 * receipt.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using Newtonsoft.Json;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using CyroLix.SubscriptionInfo.Resource;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;

namespace CyroLix.SubscriptionInfo.RequestObjects
{
    internal class ProductInformation
    {
        private static readonly ProductInformation productInformation = new ProductInformation();
        /// <summary>
        /// Runs once, during type initialization. An exception is logged and keeps whatever fields
        /// were already set, so the serialized body can carry a null entry.
        /// </summary>
        private ProductInformation()
        {
            try
            {
                deviceid = new Device();
                deviceid.mac = macId();

                applicationId = new Application();
                int[] appVersion = Garmevo.Interface.IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth").GetQWVersion();                

                // Joins the version parts with dots; for example, parts 26, 1 and 3 give "26.1.3".
                applicationId.version = Convert.ToString(string.Join(".", appVersion.Select(i => i.ToString()).ToArray()));

                applicationId.platform = StringConstants.Windows;

            }
            catch (Exception e)
            {
                Garmevo.Interface.IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("ProductInformation::ProductInformation - " + e.Message);
            }
        }

        /// <summary>
        /// Returns the address of the first interface in enumeration order whose status is Up.
        /// PhysicalAddress.ToString writes it as hex digits without separators. The result is an
        /// empty string when no interface is up.
        /// </summary>
        public string macId()
        {
            string macAddresses = "";
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus == OperationalStatus.Up)
                {
                    macAddresses += nic.GetPhysicalAddress().ToString();
                    break;
                }
            }
            return macAddresses;
        }
        #region public methods
        /// <summary>
        /// Gets Singleton Instance to ProductInformation Class
        /// </summary>
        public static ProductInformation Instance
        {
            get
            {
                return productInformation;
            }
        }

        /// <summary>
        /// Gets and Sets Device Id
        /// </summary>
        [JsonProperty("deviceId")]
        public Device deviceid { get; set; }

        /// <summary>
        /// Gets and Sets Application Id
        /// </summary>
        [JsonProperty("applicationId")]
        public Application applicationId { get; set; }
        #endregion public methods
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
