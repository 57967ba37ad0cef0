/*
 * Immutable holders for the server data folder path and its connection password, built by
 * GlobalAppSettingsSnapshot.ServerData. Either value may be null, because the snapshot builds them
 * when only one of the two is set.
 */
namespace Oblatix.ManicTime.Shared.AppSettings
{
    public class ServerDataSettings
    {
        public ServerDataSettings(string folderPath, ServerConnectionSettings serverConnectionSettings)
        {
            FolderPath = folderPath;
            ServerConnectionSettings = serverConnectionSettings;
        }

        public string FolderPath { get; }

        public ServerConnectionSettings ServerConnectionSettings { get; }
    }

    public class ServerConnectionSettings
    {
        public ServerConnectionSettings(string password)
        {
            Password = password;
        }

        public string Password { get; }
    }
}
