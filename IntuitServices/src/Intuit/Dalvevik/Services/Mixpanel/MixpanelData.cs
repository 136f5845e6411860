namespace Intuit.Dalvevik.Services.Mixpanel
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using Intuit.Dalvevik.Quicken.Interface;
    using Intuit.Dalvevik.Quicken.Interface.App;
    using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
    using Newtonsoft.Json.Linq;

    internal class Constants
    {
        ////Both dev env and prod env have a different token
        public static string MixPanelTokenValue
        {
            get
            {
                ////QC
                if (System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Minor != 0)
                {
                    return "<MIXPANEL_QC_TOKEN>";
                }

                ////Dev env
                return "<MIXPANEL_DEV_TOKEN>";
            }
        }

        public static string DataPlatformTokenValue
        {
            get
            {
                ////QDP
                if (System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Minor != 0)
                {
                    return "<DATA_PLATFORM_TOKEN>";
                }

                ////Dev env
                return "<DATA_PLATFORM_DEV_TOKEN>";
            }
        }
    }

    /// <summary>
    /// Mix panel data.
    /// </summary>
    [Serializable]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes", Justification = "Reviewed. Suppress Message seems suspicious.")]
    public class MixpanelData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MixpanelData"/> class.
        /// Create a mixpanelData object using alias as event name and passing the track data.
        /// </summary>
        /// <param name="eventName">Eventname.</param>
        /// <param name="trackData">track data.</param>
        /// <param name="forQdpOnly">if this is for qdp only or qdp and qc.</param>
        public MixpanelData(string eventName, object trackData, bool forQdpOnly = false)
        {
            // The event time is stored as UTC with no offset suffix, for example
            // "2020-01-02T03:04:05".
            this.EventTime = DateTime.UtcNow.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss");
            this.EventName = eventName;
            // When TrackData is set, GetEventProperties returns it instead of any properties added
            // later.
            TrackData = trackData;
            this.ForQdp = forQdpOnly;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MixpanelData"/> class.
        /// </summary>
        /// <param name="eventName">Eventname.</param>
        /// <param name="eventTime">Event time.</param>
        /// <param name="forQdpOnly">if this is for qdp only or qdp and qc.</param>
        public MixpanelData(string eventName, string eventTime, bool forQdpOnly = false)
        {
            this.EventTime = eventTime;
            this.ForQdp = forQdpOnly;
            // A JSON event name has the form {"Event":{"key":"value"}}. When there are several
            // top-level properties, the last one becomes EventName and all their properties are
            // merged.
            if (eventName.StartsWith("{"))
            {
                try
                {
                    JObject mixPanelConfigJson = JObject.Parse(eventName);
                    foreach (JProperty jpEventName in mixPanelConfigJson.Properties())
                    {
                        this.EventName = jpEventName.Name;
                        JObject eventJson = JObject.Parse(jpEventName.Value.ToString());
                        foreach (JProperty jpEventPropertyKeyValue in eventJson.Properties())
                        {
                            this.AddProperty(jpEventPropertyKeyValue.Name, jpEventPropertyKeyValue.Value.ToString());
                        }
                    }
                }
                catch
                {
                    // Any JSON parse error clears the event name, but properties already added
                    // before the failure are kept.
                    this.EventName = string.Empty;
                }
            }
            else if (eventName.Contains(";"))
            {
                // The semicolon form is "Event;key:value;key2:value2". Pairs without exactly one
                // colon are ignored.
                var mixPanelArray = eventName.Split(';');
                // Splitting on a contained ";" always yields at least two parts, so this check
                // always passes.
                if (mixPanelArray.Length >= 2)
                {
                    this.EventName = mixPanelArray[0];
                    for (var i = 1; i < mixPanelArray.Length; i++)
                    {
                        var arr = mixPanelArray[i].Split(':');
                        if (arr.Length == 2)
                        {
                            this.AddProperty(arr[0], arr[1]);
                        }
                    }
                }
            }
            else
            {
                this.EventName = eventName;
            }
        }

        /// <summary>
        /// Gets or sets event time.
        /// </summary>
        public string EventName { get; set; }

        /// <summary>
        /// Gets or sets event time.
        /// </summary>
        public string EventTime { get; set; }

        /// <summary>
        /// Gets or sets if this is for qdp or qdp and qc.
        /// </summary>
        public bool ForQdp { get; set; }

        private object TrackData { get; set; }

        private IDictionary<string, string> PropertyKeyValue { get; set; }

        /// <summary>
        /// Add property to the mixpanel data.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        /// <param name="propertyValue">Property value.</param>
        public void AddProperty(string propertyName, string propertyValue)
        {
            // The dictionary is created lazily, so GetEventProperties returns null when no
            // property and no TrackData were set.
            if (this.PropertyKeyValue == null)
            {
                this.PropertyKeyValue = new Dictionary<string, string>();
            }

            // A duplicate property name overwrites the earlier value instead of throwing.
            if (this.PropertyKeyValue.ContainsKey(propertyName))
            {
                this.PropertyKeyValue[propertyName] = propertyValue;
            }
            else
            {
                this.PropertyKeyValue.Add(new KeyValuePair<string, string>(propertyName, propertyValue));
            }
        }

        /// <summary>
        /// Add a property of any type; it is kept as its JSON text (true, 3, [1,2], ["a","b"]),
        /// a string as it is.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        /// <param name="propertyValue">Property value.</param>
        public void AddProperty(string propertyName, object propertyValue)
        {
            this.AddProperty(propertyName, propertyValue == null ? null : propertyValue as string ?? Newtonsoft.Json.JsonConvert.SerializeObject(propertyValue));
        }

        /// <summary>
        /// Get the event properties.
        /// </summary>
        /// <returns>Return event properties.</returns>
        public object GetEventProperties()
        {
            return TrackData != null ? TrackData : this.PropertyKeyValue;
        }
    }

    /// <summary>
    /// Contains the fields API responses parameters.
    /// </summary>
    public class UserGeoDetailsByIpAddress
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserGeoDetailsByIpAddress"/> class.
        /// </summary>
        public UserGeoDetailsByIpAddress()
        {
            this.IsDataValid = false;
        }

        /// <summary>
        /// Gets or sets a value indicating whether data is valid.
        /// </summary>
        public bool IsDataValid { get; set; }

        /// <summary>
        /// Gets or sets Region name to which user's public IP belongs to.
        /// </summary>
        public string RegionName { get; set; }

        /// <summary>
        /// Gets or sets City name to which user's public IP belongs to.
        /// </summary>
        public string City { get; set; }

        /// <summary>
        /// Gets or sets Country name to which user's public IP belongs to.
        /// </summary>
        public string Country { get; set; }

        private string GetWebResponse(string url)
        {
            System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
            // The response object itself is not disposed; only the stream reader is closed.
            System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)request.GetResponse();

            System.IO.StreamReader sr = new System.IO.StreamReader(response.GetResponseStream());
            string webResponse = sr.ReadToEnd();

            sr.Close();
            sr.Dispose();

            return webResponse;
        }

        public void PopulateRegionInfo()
        {
            // The lookup is a blocking synchronous call, and any network or parse error propagates
            // to the caller.
            string webResponse = this.GetWebResponse("http://ip-api.com/xml/");
            using (System.IO.TextReader sr = new System.IO.StringReader(webResponse))
            using (DataSet readXmlStringDataSet = new DataSet())
            {
                readXmlStringDataSet.ReadXml(sr);

                // Fields are read by column position in the first table row. Positions 1, 4 and 5
                // must match the column order of the service's XML.
                this.Country = readXmlStringDataSet.Tables[0].Rows[0][1].ToString();
                this.RegionName = readXmlStringDataSet.Tables[0].Rows[0][4].ToString();
                this.City = readXmlStringDataSet.Tables[0].Rows[0][5].ToString();
                // IsDataValid becomes true only after all three fields are read without an
                // exception.
                this.IsDataValid = true;
            }
        }
    }
}
