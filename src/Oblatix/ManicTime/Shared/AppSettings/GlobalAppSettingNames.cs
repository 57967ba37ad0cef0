/*
 * Names used as keys into the dynamic settings values. GlobalAppSettingsSnapshot reads the two
 * folder names directly and reads the two dotted ServerData names together to build ServerData.
 */
namespace Oblatix.ManicTime.Shared.AppSettings
{
    public static class GlobalAppSettingNames
    {
        public const string SourceDataFolder = "SourceDataFolder";
        public const string TargetDataFolder = "TargetDataFolder";
        public const string DataDir = "DataDir";
        public const string ServerDataFolderPath = "ServerData.FolderPath";
        public const string ServerDataPassword = "ServerData.ServerConnectionSettings.Password";
        public const string TagShortcuts = "TagShortcuts";
        public const string PinnedTags = "PinnedTags";
    }
}
