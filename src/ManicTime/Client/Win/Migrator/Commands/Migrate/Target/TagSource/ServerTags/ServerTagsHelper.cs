using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.TagSource;
using Newtonsoft.Json;
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagSource.ServerTags
{
    /// <summary>
    /// Converts a server-tag source instance to the target settings layout.
    /// </summary>
    public static class ServerTagsHelper
    { 
        public static SourceTagSourceInstanceDocument MigrateDocument(SourceTagSourceInstanceDocument document, MigrationInfo migrationInfo)
        {
            SourceServerTagSourceSettings sourceServerTagSourceSettings = 
                (SourceServerTagSourceSettings)SettingsDeserializer.Deserialize(document.SerializedSettings, typeof(SourceServerTagSourceSettings));

            // A null result means the instance is dropped. Only sources whose settings server id
            // equals the migration's primary source server id are kept.
            if (migrationInfo.PrimarySourceServerId != sourceServerTagSourceSettings.ServerId)
            {
                return null;
            }

            // The new settings are built from an empty string, so nothing from the old settings is
            // carried over.
            ServerTagSourceSettings serverTagSourceSettings = new ServerTagSourceSettings(string.Empty);
            document.SerializedSettings = SettingsSerializer.Serialize(serverTagSourceSettings, JsonSettingsProvider.Settings);

            return document;
        }
    }
}
