using Oblatix.ManicTime.Shared.StartupServices;
using ManicTime.Client.Win.Migrator.Commands.Migrate;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.ActiveTag;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Core;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Labels;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.GoogleCalendar;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.Quicktasks;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Statistics;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Timesheets;
using ManicTime.Client.Win.Migrator.Infrastructure;
using Shared.Storage.Timesheets;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate;

internal partial class MigrationStartupService : IStartupService {
    /// <summary>
    /// Runs the migration steps one after another, each awaited before the next starts; an
    /// exception or cancellation in one step stops the rest, so later stores stay unwritten.
    /// </summary>
    private async Task Save(MigrationInfo migrationInfo, CancellationToken token) {
        // ConfigureAwait(false) lets the continuation run on any thread rather than the caller's
        // context.
        await SaveTimesheets(migrationInfo, token).ConfigureAwait(false);
        await SaveActiveTag(token).ConfigureAwait(false);
        await SaveStatisticsGroups(token).ConfigureAwait(false);
        await SaveTags(migrationInfo, token).ConfigureAwait(false);
        await SaveSettings(token).ConfigureAwait(false);
    }

    private async Task SaveStatisticsGroups(CancellationToken token) {
        using (Logger.TrackMethod()) {
            Logger.Info("Migrating statistics groups");

            // An empty array saves nothing and the step completes normally.
            var items = StatisticsGroupsSource.Read(sourceReader, token);
            for (var i = 0; i < items.Length; i++) {
                var item = items[i];
                await StatisticsGroupsTarget.Save(statisticsDatabase, item, token).ConfigureAwait(false);
            }
        }
    }

    private async Task SaveTimesheets(MigrationInfo migrationInfo, CancellationToken token) {
        using (Logger.TrackMethod()) {
            Logger.Info("Migrating timesheets");

            // Receives migrationInfo so the source read can depend on it, unlike the other readers
            // here.
            var timesheets = TimesheetsSource.Read(sourceReader, migrationInfo, token);
            // Items are saved one at a time in source order; a failure partway leaves the earlier
            // timesheets already saved in the target.
            for (var i = 0; i < timesheets.Length; i++) {
                var timesheet = timesheets[i];
                await TimesheetTarget.Save(timesheetDatabase, timesheet, token).ConfigureAwait(false);
            }
        }
    }

    private async Task SaveActiveTag(CancellationToken token) {
        using (Logger.TrackMethod()) {
            Logger.Info("Migrating active tags");

            // Each of the four reads below may return null, meaning nothing is stored for that
            // feature; the matching save is then skipped.
            var timesheetController = LastActiveTagController.Read(sourceReader, token);
            if (timesheetController != null) {
                // All four values go to the same lastActiveTagDatabase, through a different target
                // writer each.
                await LastActiveTagControllerTarget.Save(lastActiveTagDatabase, timesheetController, token)
                    .ConfigureAwait(false);
            }

            var stopwatchTimesheet = LastStopwatchTag.Read(sourceReader, token);
            if (stopwatchTimesheet != null) {
                await LastStopwatchTagTarget.Save(lastActiveTagDatabase, stopwatchTimesheet, token)
                    .ConfigureAwait(false);
            }

            var timerDuration = LastTimerDurations.Read(sourceReader, token);
            if (timerDuration != null) {
                await LastTimerDurationsTarget.Save(lastActiveTagDatabase, timerDuration, token)
                    .ConfigureAwait(false);
            }

            var pomodoroTag = LastPomodoroTag.Read(sourceReader, token);
            if (pomodoroTag != null) {
                await LastPomodoroTagTarget.Save(lastActiveTagDatabase, pomodoroTag, token)
                    .ConfigureAwait(false);
            }
        }
    }
}
