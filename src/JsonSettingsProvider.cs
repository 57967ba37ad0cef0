using Newtonsoft.Json;

/// <summary>
/// The JSON settings shared by every reader and writer of stored documents.
/// </summary>
public static class JsonSettingsProvider
{
    public static JsonSerializerSettings Settings { get; } = new JsonSerializerSettings();
}
