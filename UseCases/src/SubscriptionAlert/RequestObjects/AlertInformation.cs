/*
 * JSON request shape held in one process-wide instance, whose list Json.NET writes under
 * "resources"; setResources replaces that list, so later readers see only the last one set.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UseCases.SubscriptionAlert.RequestObjects
{
    public class AlertInformation
    {
        private AlertInformation()
        {   }

        public static AlertInformation Instance
        {
            get { return alertInformation; }
        }
        public void setResources(List<resource> lst)
        {
            resources = lst;
        }

        [JsonProperty("resources")]
        public List<resource> resources { get; set; }

        static readonly AlertInformation alertInformation = new AlertInformation();
    }


    public class resource
    {
        [JsonProperty("id")]
        public string id { get; set; }

        [JsonProperty("isDismissed")]
        public string isDismissed { get; set; }

    }
}
