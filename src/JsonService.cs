using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

/// <summary>
/// JSON settings for documents stored with camel-case property names.
/// </summary>
public static class JsonService
{
    public static JsonSerializerSettings CamelCaseSettings { get; } = new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() };
}
