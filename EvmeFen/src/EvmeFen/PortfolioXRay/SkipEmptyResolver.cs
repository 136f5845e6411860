/*
 * Makes Json.NET skip any property whose value is null, an empty or whitespace-only string, or an
 * ICollection with no items.
 */
using Newtonsoft.Json.Serialization;
using System.Collections;
using System.Reflection;

namespace EvmeFen.PortfolioXRay
{
    public class SkipEmptyResolver : DefaultContractResolver
    {
        protected override JsonProperty CreateProperty(MemberInfo member, Newtonsoft.Json.MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            // Replaces ShouldSerialize, so the check runs for each instance at write time; for
            // example, a Name of " " or an empty list is omitted.
            property.ShouldSerialize =
                instance =>
                {
                    var propertyValue = property.ValueProvider.GetValue(instance);

                    if (propertyValue == null)
                        return false;

                    if (propertyValue is string s && string.IsNullOrWhiteSpace(s))
                        return false;

                    if (propertyValue is ICollection c && c.Count == 0)
                        return false;

                    return true;
                };
            return property;
        }
    }
}
