/*
 * Holds a user record that Newtonsoft.Json maps to and from JSON, binding each property to the key
 * named in its attribute, except TargetUrl.
 */
using System;
using Newtonsoft.Json;

namespace Intuit.Dalvevik.Services.Authentication
{
    public class QcsUserId
    {

        [JsonProperty("userId")]
        public String userID { get; set; }

        [JsonProperty("intuitUserSid")]
        public Object intuitUserSid { get; set; }

        [JsonProperty("migrated")]
        public bool UserMigrated { get; set; }

        [JsonProperty("defaultChannel")]
        public String DefaultOptChannel { get; set; }

        /// <summary>
        /// Skipped in both serialization and deserialization, so it stays null after reading JSON
        /// until code sets it.
        /// </summary>
        [JsonIgnore]
        public String TargetUrl { get; set; }
    }
}
