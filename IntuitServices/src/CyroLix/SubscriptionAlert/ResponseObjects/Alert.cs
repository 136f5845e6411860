/*
 * Describes the alerts JSON: the response's resources array becomes
 * SubscriptionAlertResponse.Alerts, with one Alert per entry. SubscriptionAlertClientService keeps
 * alerts by CreatedAt, chooses one by Type and shows its Message, and sends Id back when it
 * dismisses alerts.
 */
using Newtonsoft.Json;
namespace CyroLix.SubscriptionAlert.ResponseObjects
{
    public class SubscriptionAlertResponse
    {
        [JsonProperty("resources")]
        public Alert[] Alerts { get; set; }
    }
    public class Alert
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("createdAt")]
        public string CreatedAt { get; set; }

        [JsonProperty("modifiedAt")]
        public string ModifiedAt { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("group")]
        public string Group { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("isRead")]
        public string IsRead { get; set; }

        [JsonProperty("isDismissed")]
        public string IsDismissed { get; set; }
    }
}
