namespace Oblatix.ManicTime.Shared.AppSettings
{
    /// <summary>
    /// Holds the current settings in memory; nothing is read from or written to disk.
    /// </summary>
    public class MemorySettingsSource
    {
        public MemorySettingsSource(DynamicSettings settings)
        {
            Settings = settings;
        }

        public DynamicSettings Settings { get; private set; }

        protected void SetSettings(DynamicSettings settings)
        {
            Settings = settings;
        }
    }
}
