/*
 * Holds the request body for the product information export. A single shared instance has its
 * bill-pay user name set before each export and is then serialized; this property is its only
 * public member, so it becomes the whole JSON object.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.InteropServices;
using System.Text;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;

namespace UseCases.FISService.RequestObjects
{
    class ProductInformation
    {
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string Section, string Key, string Value, string FilePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string Section, string Key, string Default, StringBuilder RetVal, int Size, string FilePath);

        private ProductInformation()
        {
            try            
            {                billpayUsername = "";            }
            catch (Exception ex)
            {                
                IErrorReport erepService = IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString());
                erepService.LogData("ProductInformation::ProductInformation - " + ex.Message, logType.Error);
            }

        }

        public void setBillPayUserName(string _billpayUsername)
        {
            billpayUsername = _billpayUsername;
        }

        private static readonly ProductInformation productInformation = new ProductInformation();

        public static ProductInformation Instance
        {
            get { return productInformation; }
        }

        /// <summary>
        /// The attribute fixes the JSON key as billpayUsername. The value starts as an empty string
        /// from the private constructor and keeps the last name set until the next call replaces
        /// it.
        /// </summary>
        [JsonProperty("billpayUsername")]
        public string billpayUsername { get; set; }
    }
}
