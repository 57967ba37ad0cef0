using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using FileLogger;
using Oblatix.ManicTime.Shared;
using Oblatix.ManicTime.Shared.StartupServices;
using ManicTime.Client.Win.Migrator.Commands.Migrate;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using Oblatix.ManicTime.Shared.Extensions;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate;

partial class MigrationStartupService : IStartupService
{
    private static IEnumerable<SourceTimeline> SortTimelines(IEnumerable<SourceTimeline> timelines)
    {
        // Orders by timeline type name first, then by parent id, so timelines of the same type are
        // grouped and processed in a stable parent order.
        return timelines.OrderBy(x => x.TypeName).ThenBy(x => x.ParentId);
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

        return StartupServiceStartResult.Succeeded;
    }

    private async Task InitializeAsync(CancellationToken cancellationToken)
    {
        using (Logger.BeginScope("UNREADABLE_SCOPE", null))
        {
            var settings = sourceReader.GetDatabaseSettings(cancellationToken);
            // Without readable old settings nothing is carried over, but startup still continues
            // with the later migration steps.
            if (settings == null)
            {
                Logger.Warning("UNREADABLE_MESSAGE");
                return;
            }

            // The user name is carried over only when it is set and either marked as not the
            // default, or the default flag is absent and it differs from the current Windows
            // account name.
            if (!string.IsNullOrEmpty(settings.InstanceName) &&
                (settings.IsDefaultInstanceName == false ||
                 (!settings.IsDefaultInstanceName.HasValue && !string.Equals(settings.InstanceName, WindowsIdentity.GetCurrent().Name))))
            {
                using (var settingsUpdater = await globalAppSettings.BeginUpdateAsync(cancellationToken).ConfigureAwait(false))
                {
                    settingsUpdater.SetValue("UNREADABLE_SETTING_KEY", settings.InstanceName);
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

    /// <summary>
    /// Fills the server map (source server id to its address) and the primary server, the first
    /// server by id, then writes the server settings.
    /// </summary>
    private async Task MigrateInfoAsync(MigrationInfo migrationInfo, CancellationToken cancellationToken)
    {
        var servers = sourceReader.GetServers(cancellationToken).OrderBy(s => s.ServerId).ToArray();
        foreach (var server in servers)
            migrationInfo.SourceServerIdToServerUriMap[server.ServerId] = server.Uri;
        migrationInfo.SetPrimaryServer(servers.FirstOrDefault()?.ServerId);

        var serverSettings = DynamicSettings.Empty;
        MigrateServerSettings(migrationInfo, ref serverSettings, cancellationToken);
        await settingsDatabase.SaveAsync(serverSettings, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Creates the storage timeline and the view timeline of every source timeline, in sorted
    /// order, so a server timeline finds the timelines created before it.
    /// </summary>
    private async Task LoadTimelinesAsync(MigrationInfo migrationInfo, CancellationToken cancellationToken)
    {
        using (var transaction = await sqlDatabase.BeginTransactionAsync(cancellationToken).ConfigureAwait(false))
        {
            foreach (var sourceTimeline in SortTimelines(sourceReader.GetTimelines(cancellationToken).ToArray()))
            {
                var timeline = await timelineService.CreateTimelineAsync(transaction, sourceTimeline.Key, sourceTimeline.GetSchemaNameByTimelineKey(), cancellationToken).ConfigureAwait(false);
                migrationInfo.Timelines.Add(Tuple.Create(sourceTimeline, timeline));

                // A timeline that is not to be migrated gets no view timeline.
                var viewTimeline = await targetCoreDatabase.CreateViewTimelineAsync(transaction, sourceTimeline, sourceTimeline.Key, migrationInfo, cancellationToken).ConfigureAwait(false);
                if (viewTimeline != null)
                    migrationInfo.SourceTimelineIdToTargetTimelineMap[sourceTimeline.TimelineId] = viewTimeline;
            }
            transaction.Commit();
        }
    }

    /// <summary>
    /// Migrates each timeline in its own transaction, with one batch per 500 activities, and
    /// saves the entity keys of its change log.
    /// </summary>
    private async Task ApplyMigrationAsync(MigrationInfo migrationInfo, CancellationToken cancellationToken)
    {
        var batchCounts = migrationInfo.Timelines
            .Select(t => (sourceReader.CountActivities(t.Item1.TimelineId, cancellationToken) + 499) / 500)
            .ToArray();
        var totalCount = batchCounts.Sum();
        // Source activity ids are mapped across all timelines, so related activities in later
        // timelines find their new ids.
        var activityIdMap = new Dictionary<int, int>();

        for (var i = 0; i < migrationInfo.Timelines.Count; i++)
        {
            using (var transaction = await sqlDatabase.BeginTransactionAsync(cancellationToken).ConfigureAwait(false))
            {
                var result = await MigrateTimelineAsync(migrationInfo.Timelines[i].Item2, transaction, migrationInfo.Timelines[i].Item1, activityIdMap, batchCounts[i], totalCount, cancellationToken).ConfigureAwait(false);
                if (result != null)
                    await changeLogEntityKeyIndex.SaveAsync(transaction, result.Item1.Name, result.Item2, cancellationToken).ConfigureAwait(false);
                transaction.Commit();
            }
        }
    }

    private async Task CompleteMigrationAsync(MigrationInfo migrationInfo, CancellationToken cancellationToken)
    {
        await Save(migrationInfo, cancellationToken).ConfigureAwait(false);
        progressReport.ReportCompleted();
    }

    private static void SetMigrationCompleted(bool completed)
    {
        MigrationResult.Completed = completed;
    }
}
