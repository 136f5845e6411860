/*
 * Carries user details and a current password, and turns them into a JSON string with
 * DataContractJsonSerializer.
 */
using Garmevo.Interface.App;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;

namespace CyroLix.Authentication
{
    [DataContract()]
    public class UserInfo
    {
        [DataMember(Name = "user")]
        public SignUpRequest UserDetails { get; set; }
        [DataMember(Name = "currentPassword")]
        public String CurrentPassword { get; set; }

        /// <summary>
        /// Without a DataMember attribute on a DataContract type, this property is left out of the
        /// JSON.
        /// </summary>
        public string NewUsername
        {
            get; set;
        }

        public String Serialize()
        {
            var ms = new MemoryStream();
            // When UserDetails is null and CurrentPassword is null or empty, nothing is written
            // and Serialize returns an empty string.
            if (UserDetails != null || !String.IsNullOrEmpty(CurrentPassword))
            {
                var serializer = new DataContractJsonSerializer(typeof(UserInfo));
                serializer.WriteObject(ms, this);
            }
            var json = ms.ToArray();
            ms.Close();
            // The serializer writes UTF-8 by default, so the bytes decode back as UTF-8.
            return Encoding.UTF8.GetString(json, 0, json.Length);
        }
    }
}
