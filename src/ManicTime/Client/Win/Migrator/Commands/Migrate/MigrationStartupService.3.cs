using System;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using Oblatix.ManicTime.Shared;
using Oblatix.ManicTime.Shared.StartupServices;
using ManicTime.Client.Win.Migrator.Commands.Migrate;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate;

partial class MigrationStartupService : IStartupService
{
    private static System.Collections.Generic.IEnumerable<SourceTimeline> SortTimelines(System.Collections.Generic.IEnumerable<SourceTimeline> timelines)
    {
        // Orders by timeline type id first, then by parent id, so timelines of the same type are
        // grouped and processed in a stable parent order.
        return timelines.OrderBy(x => x.Type.Id).ThenBy(x => x.ParentId);
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
        return Task.FromResult(false);
    }

    public async Task<StartupServiceStartResult> StartAsync(CancellationToken cancellationToken)
    {
        // Migration info comes from the command-line arguments and is passed to every later step;
        // the steps run strictly in sequence, each awaited before the next.
        var migrationInfo = MigrationInfo.CreateFromArguments();

        await InitializeAsync(cancellationToken).ConfigureAwait(false);
        await MigrateInfoAsync(migrationInfo, cancellationToken).ConfigureAwait(false);
        await LoadTimelinesAsync(migrationInfo, cancellationToken).ConfigureAwait(false);
        await ApplyMigrationAsync(migrationInfo, cancellationToken).ConfigureAwait(false);
        await CompleteMigrationAsync(migrationInfo, cancellationToken).ConfigureAwait(false);

        SetMigrationCompleted(true);

        return default;
    }

    private async Task InitializeAsync(CancellationToken cancellationToken)
    {
        using (Logger.BeginScope("UNREADABLE_SCOPE", null))
        {
            var settings = sourceReader.ReadSettings(cancellationToken);
            // Without readable old settings nothing is carried over, but startup still continues
            // with the later migration steps.
            if (settings == null)
            {
                Logger.Warning("UNREADABLE_MESSAGE");
                return;
            }

            // The user name is carried over only when it is set and either marked as not the
            // default, or the default flag is absent and it equals the current Windows account
            // name.
            if (!string.IsNullOrEmpty(settings.UserName) &&
                (settings.IsDefaultUserName == false ||
                 (!settings.IsDefaultUserName.HasValue && string.Equals(settings.UserName, WindowsIdentity.GetCurrent().Name))))
            {
                using (var settingsUpdater = await globalAppSettings.BeginUpdateAsync(cancellationToken).ConfigureAwait(false))
                {
                    settingsUpdater.SetValue("UNREADABLE_SETTING_KEY", settings.UserName);
                    await settingsUpdater.SaveAsync(cancellationToken).ConfigureAwait(false);
                }
            }

            using (var transaction = await sqlDatabase.BeginTransactionAsync(cancellationToken).ConfigureAwait(false))
            {
                await targetCoreDatabase.SaveSourceSettingsAsync(transaction, settings.Values, cancellationToken).ConfigureAwait(false);
                // The old settings are only kept once the transaction commits; disposing it
                // without committing discards them.
                transaction.Commit();
            }
        }
    }
}
