using Newtonsoft.Json;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagSource
{
    /// <summary>
    /// Tag source settings are stored as JSON text.
    /// </summary>
    public static class SettingsSerializer
    {
        public static string Serialize(object settings, JsonSerializerSettings serializerSettings)
        {
            return JsonConvert.SerializeObject(settings, serializerSettings);
        }
    }
}
