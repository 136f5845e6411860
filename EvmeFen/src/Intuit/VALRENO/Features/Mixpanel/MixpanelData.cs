/*
 * Holds one analytics event: a name plus its properties, either as an object the caller supplies
 * or as a string dictionary built from a packed event string. MixpanelHelper passes the name and
 * GetEventProperties to the Mixpanel client, or writes them as one line of its cache file.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Intuit.VALRENO.Features.Mixpanel
{
    [Serializable]
    public class MixpanelData
    {
        /// <summary>
        /// Keeps trackData as given; GetEventProperties returns it ahead of any properties later
        /// added through AddProperty.
        /// </summary>
        public MixpanelData(string eventName, object trackData)
        {
            EventName = eventName;
            TrackData = trackData;
        }

        /// <summary>
        /// Parses a packed string in one of two forms. JSON such as {"Opened":{"Source":"Menu"}}
        /// gives EventName "Opened" and Source=Menu; "Opened;Source:Menu;Bad" gives the same
        /// result, and "Bad" is skipped because it does not split into exactly two parts on ':'.
        /// Any other string becomes the name. eventName must not be null, since StartsWith would
        /// throw.
        /// </summary>
        public MixpanelData(string eventName)
        {
            if (eventName.StartsWith("{"))
            {
                try
                {
                    var jsonObject = JObject.Parse(eventName);
                    foreach (var property in jsonObject.Properties())
                    {
                        EventName = property.Name;
                        var value = JObject.Parse(property.Value.ToString());
                        foreach (var subProperty in value.Properties())
                        {
                            AddProperty(subProperty.Name, subProperty.Value.ToString());
                        }
                    }
                }
                catch
                {
                    // Malformed JSON, or a top-level value that is not an object, leaves an empty
                    // name; properties added before the failure stay.
                    EventName = string.Empty;
                }
            }
            else if (eventName.Contains(";"))
            {
                var eventProps = eventName.Split(';');
                if (eventProps.Length >= 2)
                {
                    EventName = eventProps[0];

                    for (int i = 1; i < eventProps.Length; i++)
                    {
                        var properties = eventProps[i].Split(':');
                        if (properties.Length == 2)
                        {
                            AddProperty(properties[0], properties[1]);
                        }
                    }
                    return;
                }
            }
            else
            {
                EventName = eventName;
            }
        }

        public string EventName { get; set; }

        private object TrackData { get; set; }

        private IDictionary<string, string> PropertyKeyValue { get; set; }

        /// <summary>
        /// Creates the dictionary on first use; a repeated name overwrites the earlier value.
        /// </summary>
        public void AddProperty(string propertyName, string propertyValue)
        {
            if (PropertyKeyValue == null)
            {
                PropertyKeyValue = new Dictionary<string, string>();
            }

            if (PropertyKeyValue.ContainsKey(propertyName))
            {
                PropertyKeyValue[propertyName] = propertyValue;
            }
            else
            {
                PropertyKeyValue.Add(new KeyValuePair<string, string>(propertyName, propertyValue));
            }
        }

        /// <summary>
        /// Returns null when neither track data nor any property was supplied.
        /// </summary>
        public object GetEventProperties()
        {
            return TrackData ?? PropertyKeyValue;
        }
    }
}
