using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;

namespace Garmevo.Interface.App
{
    /// <summary>
    /// The user attributes read from and written to the identity service's attribute API
    /// (AuthenticationServices.GetAttribute / UpdateAttribute): a list of name and value pairs,
    /// each under the offering's namespace.
    /// </summary>
    [DataContract]
    public class UserAttribute
    {
        [DataMember(Name = "attributes")]
        public UserAttributeItem[] Attributes { get; set; }

        public string Serialize()
        {
            using (var stream = new MemoryStream())
            {
                new DataContractJsonSerializer(typeof(UserAttribute)).WriteObject(stream, this);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
    }

    /// <summary>
    /// One attribute: its name (attr_name), value, and namespace (attr_namespace, the offering id).
    /// </summary>
    [DataContract]
    public class UserAttributeItem
    {
        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "value")]
        public string Value { get; set; }

        [DataMember(Name = "namespace")]
        public string Namespace { get; set; }
    }
}
