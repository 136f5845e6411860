using System;
using System.IO;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using System.Xml;
using System.Xml.Serialization;
namespace Garmevo.Interface.Net
{
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://Garmevo.Map.Net/Endpoint.xsd")]
	public class SoapHttpBindingType
	{
		private int timeoutField;

		private bool timeoutFieldSpecified;

		private string soapClientTypeField;

		/// <remarks/>
		public int Timeout
		{
			get
			{
				return this.timeoutField;
			}
			set
			{
				this.timeoutField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute]
		public bool TimeoutSpecified
		{
			get
			{
				return this.timeoutFieldSpecified;
			}
			set
			{
				this.timeoutFieldSpecified = value;
			}
		}

		/// <remarks/>
		public string SoapClientType
		{
			get
			{
				return this.soapClientTypeField;
			}
			set
			{
				this.soapClientTypeField = value;
			}
		}
	}
    public static class EndpointBuilder
    {
        public static string SetTestConfigFile { get; set; }

        private static IErrorReport GetErrorReport
        {
            get { return IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport"); }
        }

        public static Endpoint EndpointFromConfig(string configEntry)
        {
            Endpoint e = null;
            try
            {
                e = EndpointFromString(GetEndpointFromXml(configEntry));
            }
            catch (Exception)
            {
                GetErrorReport.LogData("EndpointBuilder.EndpointFromConfig - Could not build endpoint: " + configEntry + " from config: ", logType.Error);
            }
            return e;
        }

        public static Endpoint EndpointFromString(string endpointXml)
        {
            Endpoint e = null;
            try
            {
                e = BuildEndpoint(endpointXml);
                if (!ValidateEndpoint(e))
                {
                    e = null;
                    GetErrorReport.LogData("EndpointBuilder.EndpointFromString(): Invalid endpoint", logType.Error);
                }
                if (e != null && e.BasicHttpBinding != null && !string.IsNullOrEmpty(e.BasicHttpBinding.TimeoutKey))
                {
                    e.BasicHttpBinding.Timeout = 30000;
                }
            }
            catch (Exception ex)
            {
                GetErrorReport.LogData(ex.Message, logType.Error);
                GetErrorReport.LogData("EndpointBuilder.EndpointFromString - Could not build endpoint: Xml:", logType.Error);
            }
            return e;
        }

        /// <summary>
        /// Generates a default GET endpoint if there is something wrong with the url.config.
        /// </summary>
        /// <param name="configEntry"></param>
        /// <returns></returns>
        public static Endpoint EndpointFromConfigDefault(string configEntry)
        {
            Endpoint defEndpoint = EndpointFromConfig(configEntry);
            if(defEndpoint == null)
            {
                defEndpoint = new Endpoint();
                defEndpoint.Address = "";
                defEndpoint.BasicHttpBinding = new BasicHttpBindingType() { Method = "GET" };
            }
            return defEndpoint;
        }
        #region internal methods

        private static Endpoint BuildEndpoint(string endpointXml)
        {
            XmlSerializer ser = new XmlSerializer(typeof(Endpoint));
            TextReader reader = new StringReader(endpointXml);
            Endpoint e = (Endpoint)ser.Deserialize(reader);
            reader.Close();

            return e;
        }

        internal static bool ValidateEndpoint(Endpoint endpoint)
        {
            if (endpoint == null)
                return false;
            if (string.IsNullOrEmpty(endpoint.Address))
                return false;
            if (endpoint.BasicHttpBinding == null && endpoint.SoapHttpBinding == null)
                return false;
            if (endpoint.BasicHttpBinding != null)
            {
                if (string.IsNullOrEmpty(endpoint.BasicHttpBinding.Method))
                    return false;
            }
            else if (endpoint.SoapHttpBinding != null)
            {
                if (string.IsNullOrEmpty(endpoint.SoapHttpBinding.SoapClientType))
                    return false;
            }
            return true;
        }

        private static string GetEndpointFromXml(string configEntry)
        {
            string responseString = string.Empty;

            string file = string.IsNullOrEmpty(SetTestConfigFile) ? "url.config" : SetTestConfigFile;

            try
            {
                var xUrl = new XmlDocument();
                xUrl.Load(file);

                XmlNode productUrl = xUrl.SelectSingleNode("/Root/ProductUrl");
                if (productUrl != null)
                {
                    XmlNodeList entries = productUrl.SelectNodes("entry");
                    if (entries != null)
                    {
                        foreach (XmlNode node in entries)
                        {
                            if (node.Attributes != null && node.Attributes.GetNamedItem("key").Value.ToLower() == configEntry.ToLower())
                            {
                                responseString = node.InnerXml;
                                break;
                            }
                        }
                    }
                }
            }
            catch (XmlException xe)
            {
                GetErrorReport.LogData("url.config error: " + xe.Message, logType.Error);
            }
            catch (IOException ioe)
            {
                GetErrorReport.LogData(ioe.Message, logType.Error);
            }

            return responseString;
        }
        #endregion
    }
}
