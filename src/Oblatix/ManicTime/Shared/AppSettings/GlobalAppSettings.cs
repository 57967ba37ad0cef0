/*
 * Every read builds a new snapshot from the source's current settings. Writes go through
 * BeginUpdateAsync, which takes a one-slot lock and returns an Updater that copies the current
 * settings, collects changes on its own copy and passes them to the settings updater on SaveAsync.
 * Disposing the Updater releases the lock.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Oblatix.ManicTime.Shared.AppSettings
{
    /// <summary>
    /// The application's settings, read from the settings source and written back through its
    /// updater. Reads as a snapshot itself, delegating to the current snapshot.
    /// </summary>
    public class GlobalAppSettings : IGlobalAppSettingsSnapshot
    {
        private readonly MemorySettingsSource source;
        private readonly IDynamicSettingsSourceUpdater updater;
        /// <summary>
        /// One slot, so each BeginUpdateAsync must be matched by exactly one Updater.Dispose, or
        /// later updates wait forever.
        /// </summary>
        private readonly SemaphoreSlim updateLock = new SemaphoreSlim(1, 1);

        public GlobalAppSettings(MemorySettingsSource source, IDynamicSettingsSourceUpdater updater)
        {
            this.source = source;
            this.updater = updater;
        }

        public IGlobalAppSettingsSnapshot Snapshot => Get();

        public IGlobalAppSettingsSnapshot Get()
        {
            return new GlobalAppSettingsSnapshot(source.Settings);
        }

        /// <summary>
        /// Each property takes its own snapshot, so a caller that needs several consistent values
        /// should read them from one Get() result.
        /// </summary>
        public string SourceDataFolder => Get().SourceDataFolder;

        public string TargetDataFolder => Get().TargetDataFolder;

        public ServerDataSettings ServerData => Get().ServerData;

        public T Get<T>(string name)
        {
            return Get().Get<T>(name);
        }

        /// <summary>
        /// Only one update runs at a time; the next waits until the updater is disposed.
        /// </summary>
        public async Task<Updater> BeginUpdateAsync(CancellationToken cancellationToken)
        {
            await updateLock.WaitAsync(cancellationToken).ConfigureAwait(false);
            return new Updater(this);
        }

        public class Updater : System.IDisposable
        {
            private readonly GlobalAppSettings owner;
            private DynamicSettings settings;

            internal Updater(GlobalAppSettings owner)
            {
                this.owner = owner;
                settings = owner.source.Settings;
            }

            public void SetValue(string name, object value)
            {
                // With returns a new instance, so the reassignment keeps the change, and the
                // source stays untouched until SaveAsync.
                settings = settings.With(name, value);
            }

            public Task SaveAsync(CancellationToken cancellationToken)
            {
                return owner.updater.UpdateAsync(settings, cancellationToken);
            }

            public void Dispose()
            {
                // Releases the lock without saving, so unsaved changes are dropped.
                owner.updateLock.Release();
            }
        }
    }
}
