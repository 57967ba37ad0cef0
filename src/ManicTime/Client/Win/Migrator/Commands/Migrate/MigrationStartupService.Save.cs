/*
 * Copies the data that sourceReader reads from the old store into the new target databases, one
 * area at a time: timesheets, last-used tag state, statistics groups, tags and settings. Save
 * awaits each step before starting the next, so nothing is written in parallel. Every step opens a
 * tracked logging scope and logs its start. Only SaveTags carries state from one stage to the
 * next, through a map of old to new instance ids.
 */
using Oblatix.ManicTime.Shared.StartupServices;
using ManicTime.Client.Win.Migrator.Commands.Migrate;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.ActiveTag;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Core;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagSource;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.GoogleCalendar;
using Oblatix.ManicTime.Shared;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Statistics;
using System.Collections.Generic;
using ManicTime.Client.Win.Migrator.Infrastructure;
using Shared.Storage.Timesheets;
using System;
using System.Threading;
using System.Threading.Tasks;
using FileLogger;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate;

internal partial class MigrationStartupService : IStartupService {
    /// <summary>
    /// The steps run strictly in this order. An exception or cancellation in one step ends Save
    /// there, so the later areas are not written. ConfigureAwait(false) means the continuations do
    /// not return to the caller's context.
    /// </summary>
    private async Task Save(MigrationInfo migrationInfo, CancellationToken token) {
        await SaveTimesheets(migrationInfo, token).ConfigureAwait(false);
        await SaveActiveTag(token).ConfigureAwait(false);
        await SaveStatisticsGroups(token).ConfigureAwait(false);
        await SaveTags(migrationInfo, token).ConfigureAwait(false);
        await SaveSettings(token).ConfigureAwait(false);
    }

    private async Task SaveStatisticsGroups(CancellationToken token) {
        using (Logger.TrackMethod()) {
            Logger.Info("Migrating statistics groups");

            // The whole array is read before any write. Items are then saved one by one, and each
            // save finishes before the next starts. An empty array writes nothing.
            var items = StatisticsGroupsSource.Read(sourceReader, token);
            for (var i = 0; i < items.Length; i++) {
                await statisticsDatabase.SaveAsync(items[i], token).ConfigureAwait(false);
            }
        }
    }

    private async Task SaveTimesheets(MigrationInfo migrationInfo, CancellationToken token) {
        using (Logger.TrackMethod()) {
            Logger.Info("Migrating timesheets");

            // Timesheets are converted in full first, then saved one at a time in array order,
            // with the token passed to every save.
            var timesheets = TimesheetConverter.ConvertTimesheets(sourceReader, migrationInfo, token);
            for (var i = 0; i < timesheets.Length; i++) {
                await timesheetDatabase.SaveAsync(timesheets[i], token).ConfigureAwait(false);
            }
        }
    }

    private async Task SaveActiveTag(CancellationToken token) {
        using (Logger.TrackMethod()) {
            Logger.Info("Migrating active tags");

            // Each of the four pieces of state is optional. A null result means there is nothing
            // to migrate, so that update is skipped and the target keeps whatever value it had.
            var lastActiveTagController = LastTagMapper.GetLastActiveTag(sourceReader, token);
            if (lastActiveTagController != null) {
                await lastActiveTagDatabase.UpdateLastActiveTagControllerAsync(lastActiveTagController, token)
                    .ConfigureAwait(false);
            }

            var stopwatchTag = LastTagMapper.GetLastStopwatchTag(sourceReader, token);
            if (stopwatchTag != null) {
                await lastActiveTagDatabase.UpdateLastStopwatchTagAsync(stopwatchTag, token)
                    .ConfigureAwait(false);
            }

            var timerDurations = LastTagMapper.GetLastTimerDurations(sourceReader, token);
            if (timerDurations != null) {
                await lastActiveTagDatabase.UpdateLastTimerDurationsAsync(timerDurations, token)
                    .ConfigureAwait(false);
            }

            var pomodoroTag = LastTagMapper.GetLastPomodoroTag(sourceReader, token);
            if (pomodoroTag != null) {
                await lastActiveTagDatabase.UpdateLastPomodoroTagAsync(pomodoroTag, token)
                    .ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Saves the tag source instances, then the caches of the saved instances, then the recent
    /// searches, which need the migrated timelines.
    /// </summary>
    private async Task SaveTags(MigrationInfo migrationInfo, CancellationToken token) {
        using (Logger.TrackMethod()) {
            Logger.Info("Migrating tags");

            // New instance id by old instance id, so each cache goes to its migrated instance.
            var instanceIds = new Dictionary<int, int>();
            foreach (var document in TagSourceHelper.CreateTagSourceInstanceDocuments(sourceReader, migrationInfo, token)) {
                var saved = await tagSourceInstanceDatabase.SaveAsync(document.Item2, token).ConfigureAwait(false);
                // The id that SaveAsync returns replaces the old one. For example, if old instance
                // 7 is saved as 12, the cache for 7 is later written under 12. Add throws on a
                // repeated old id, which would stop the migration.
                instanceIds.Add(document.Item1, saved.TagSourceInstanceId);
            }

            // Cache documents are created only after every instance has been saved, so the map
            // passed in is complete.
            foreach (var cache in TagSourceHelper.CreateTagSourceInstanceCacheDocuments(sourceReader, instanceIds, token)) {
                await tagCombinationListDatabase.SaveTagCombinationListAsync(cache, token).ConfigureAwait(false);
            }

            // Null means the source has no recent searches, and nothing is saved.
            var recentSearches = RecentSearchMigrator.MigrateRecentSearches(sourceReader, migrationInfo, token);
            if (recentSearches != null) {
                await recentSearchesDatabase.SaveAsync(recentSearches, token).ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Writes the old settings, tag shortcuts and pinned tags as one settings update, then the
    /// export settings when the source has them.
    /// </summary>
    private async Task SaveSettings(CancellationToken token) {
        using (Logger.TrackMethod()) {
            Logger.Info("Migrating settings");

            // Each loader gets the settings by ref, so it can replace the value with one that
            // includes its additions, and the next loader builds on that. All three contributions
            // reach the database in a single SaveAsync.
            var settings = DynamicSettings.Empty;
            LoadSourceSettings(ref settings, token);
            LoadTagShortcuts(ref settings, token);
            LoadPinnedTags(ref settings, token);
            await settingsDatabase.SaveAsync(settings, token).ConfigureAwait(false);

            // The QuickBooks settings go to their own database, separate from the combined update
            // above. They are skipped when the migrator returns null.
            var quickBooksSettings = QuickBooksSettingsMigrator.Migrate(sourceReader, token);
            if (quickBooksSettings != null) {
                await quickBooksSettingsDatabase.SaveAsync(quickBooksSettings, token).ConfigureAwait(false);
            }
        }
    }
}
