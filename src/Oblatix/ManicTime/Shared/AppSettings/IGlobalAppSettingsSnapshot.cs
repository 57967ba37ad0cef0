namespace Oblatix.ManicTime.Shared.AppSettings
{
    public interface IGlobalAppSettingsSnapshot
    {
        string SourceDataFolder { get; }

        string TargetDataFolder { get; }

        /// <summary>
        /// Null when neither the server folder path nor the password is set.
        /// </summary>
        ServerDataSettings ServerData { get; }

        /// <summary>
        /// The value stored under the name, or the default of T when there is none.
        /// </summary>
        T Get<T>(string name);
    }
}
