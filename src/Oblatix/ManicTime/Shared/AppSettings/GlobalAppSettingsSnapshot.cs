/*
 * Gives typed read access to one DynamicSettings instance, looking values up by the names in
 * GlobalAppSettingNames. Every property goes through Get. DynamicSettings never changes its
 * dictionary, so the values seen here stay fixed.
 */
namespace Oblatix.ManicTime.Shared.AppSettings
{
    public class GlobalAppSettingsSnapshot : IGlobalAppSettingsSnapshot
    {
        private readonly DynamicSettings settings;

        public GlobalAppSettingsSnapshot(DynamicSettings settings)
        {
            this.settings = settings;
        }

        public string SourceDataFolder => Get<string>(GlobalAppSettingNames.SourceDataFolder);

        public string TargetDataFolder => Get<string>(GlobalAppSettingNames.TargetDataFolder);

        public ServerDataSettings ServerData
        {
            get
            {
                var folderPath = Get<string>(GlobalAppSettingNames.ServerDataFolderPath);
                var password = Get<string>(GlobalAppSettingNames.ServerDataPassword);
                // Settings are built when either value is present. For example, a password with no
                // folder path still gives settings whose FolderPath is null.
                if (folderPath == null && password == null)
                    return null;
                return new ServerDataSettings(folderPath, new ServerConnectionSettings(password));
            }
        }

        public T Get<T>(string name)
        {
            // The cast unboxes or casts the reference and does not convert, so a stored int read
            // as long throws InvalidCastException.
            return settings.Values.TryGetValue(name, out var value) ? (T)value : default(T);
        }
    }
}
