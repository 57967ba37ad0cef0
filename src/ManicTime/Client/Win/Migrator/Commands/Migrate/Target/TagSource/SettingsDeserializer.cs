using System;
using Newtonsoft.Json;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagSource
{
    public static class SettingsDeserializer
    {
        /// <summary>
        /// Reads settings stored as JSON text into an instance of the given type.
        /// </summary>
        public static object Deserialize(string settings, Type type)
        {
            return JsonConvert.DeserializeObject(settings, type);
        }
    }
}
