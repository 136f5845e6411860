// Stands in for the Mixpanel client library 023's MixpanelHelper uses (MixpanelClient,
// MixpanelMessage): it builds track messages from an event, its time, the super properties and the
// event properties, and posts them as JSON to the data platform URL the program gives it while that
// publish setting is on. Mixpanel's own service is not stood in: nothing is sent there.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Mixpanel
{
    /// <summary>One event as it is sent: {"event": name, "properties": {...}}.</summary>
    public class MixpanelMessage
    {
        public MixpanelMessage(JObject data)
        {
            Data = data;
        }

        public JObject Data { get; private set; }
    }

    public class MixpanelClient
    {
        private readonly string token;
        private readonly string dataPlatformToken;
        private readonly string dataPlatformUrl;
        private bool useDataPlatform;
        private JObject superProperties = new JObject();

        public MixpanelClient(string token, string dataPlatformToken, string dataPlatformBaseUrl, bool useMixpanel, bool useDataPlatform)
        {
            this.token = token;
            this.dataPlatformToken = dataPlatformToken;
            this.dataPlatformUrl = dataPlatformBaseUrl;
            SetPublishSettings(useMixpanel, useDataPlatform);
        }

        public void SetPublishSettings(bool useMixpanel, bool useDataPlatform)
        {
            this.useDataPlatform = useDataPlatform;
        }

        /// <summary>Properties added to every message built after this call.</summary>
        public void SetSuperProperties(object properties)
        {
            superProperties = properties == null ? new JObject() : JObject.FromObject(properties);
        }

        /// <summary>
        /// eventTime is UTC, "yyyy-MM-ddTHH:mm:ss"; it is sent as seconds since the Unix epoch.
        /// Event properties win over super properties of the same name.
        /// </summary>
        public MixpanelMessage GetTrackMessage(string eventName, string eventTime, object properties)
        {
            var props = new JObject(superProperties);
            if (properties != null)
            {
                props.Merge(JObject.FromObject(properties));
            }
            props["token"] = token;
            DateTime time = DateTime.ParseExact(eventTime, "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
            props["time"] = (long)(time - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            return new MixpanelMessage(new JObject { { "event", eventName }, { "properties", props } });
        }

        public bool Track(string eventName, string eventTime, object properties)
        {
            return Send(new[] { GetTrackMessage(eventName, eventTime, properties) }, false);
        }

        /// <summary>
        /// Posts the messages to the data platform while its setting is on (qdpOnly keeps them from
        /// Mixpanel, which gets nothing here). True when the data platform took them.
        /// </summary>
        public bool Send(IEnumerable<MixpanelMessage> messages, bool qdpOnly)
        {
            List<MixpanelMessage> list = messages.ToList();
            if (list.Count == 0)
            {
                return true;
            }

            if (!useDataPlatform || String.IsNullOrEmpty(dataPlatformUrl))
            {
                return false;
            }

            var batch = new JArray(list.Select(m =>
            {
                var copy = (JObject)m.Data.DeepClone();
                copy["properties"]["token"] = dataPlatformToken;
                return copy;
            }));
            return Post(new Uri(dataPlatformUrl), batch);
        }

        /// <summary>Sets the person's profile properties in Mixpanel, which is not stood in: nothing is sent.</summary>
        public bool PeopleSet(string distinctId, object properties)
        {
            return false;
        }

        private static bool Post(Uri url, JToken body)
        {
            try
            {
                using (var client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    client.UploadData(url, "POST", Encoding.UTF8.GetBytes(body.ToString(Newtonsoft.Json.Formatting.None)));
                }
                return true;
            }
            catch (WebException)
            {
                return false;
            }
        }
    }
}
