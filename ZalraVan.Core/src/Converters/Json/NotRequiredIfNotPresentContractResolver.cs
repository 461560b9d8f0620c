using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace ZalraVan.Core.Converters.Json;

/// <summary>
/// Makes every property optional, so a property missing from the JSON keeps its default value.
/// </summary>
public class NotRequiredIfNotPresentContractResolver : DefaultContractResolver
{
    protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
    {
        var property = base.CreateProperty(member, memberSerialization);
        property.Required = Required.Default;
        return property;
    }
}
