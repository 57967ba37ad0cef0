/*
 * Converts the "last used" timer state read through SourceDatabaseReader into target-side objects:
 * the active tag controller name, the stopwatch tags and notes, the timer duration pairs, and the
 * pomodoro work and break tags. Each static method makes one reader call and passes the
 * cancellation token to it. Each returns null when the reader returns null, so callers must handle
 * a missing value for each piece separately.
 */
using System.Linq;
using System.Threading;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.ActiveTag;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.ActiveTag;

internal class LastTagMapper {
    /// <summary>
    /// Only the controller name is carried over to the target object.
    /// </summary>
    public static LastActiveTagController GetLastActiveTag(SourceDatabaseReader sourceDatabaseReader, CancellationToken ct) {
        SourceLastActiveTagController lastActiveTagController = sourceDatabaseReader.GetLastActiveTagController(ct);

        return lastActiveTagController != null ?
            new LastActiveTagController(lastActiveTagController.Name)
            : null;
    }

    /// <summary>
    /// Returns the last stopwatch tag with its tags and notes, or null when none was saved.
    /// </summary>
    public static LastStopwatchTag GetLastStopwatchTag(SourceDatabaseReader sourceDatabaseReader, CancellationToken ct) {
        SourceLastStopwatchTag lastStopwatchTag = sourceDatabaseReader.GetLastStopwatchTag(ct);

        return lastStopwatchTag != null ?
            new LastStopwatchTag(
                lastStopwatchTag.Tags,
                lastStopwatchTag.Notes)
            : null;
    }

    public static LastTimerDurations GetLastTimerDurations(SourceDatabaseReader sourceDatabaseReader, CancellationToken ct) {
        SourceLastTimerDurations lastTimerDurations = sourceDatabaseReader.GetLastTimerDurations(ct);

        return lastTimerDurations != null ?
            new LastTimerDurations(
                lastTimerDurations.DurationList
                    .Select(durationKeyValues => new LastDurationKeyValuePair(
                        durationKeyValues.Key,
                        durationKeyValues.Value))
                    .ToList())
            : null;
    }

    public static LastPomodoroTag GetLastPomodoroTag(SourceDatabaseReader sourceDatabaseReader, CancellationToken ct) {
        SourceLastPomodoroTag lastPomodoroTag = sourceDatabaseReader.GetLastPomodoroTag(ct);

        return lastPomodoroTag != null ?
            new LastPomodoroTag(
                new TagNoteCombination(
                    lastPomodoroTag.WorkTag?.Tags,
                    lastPomodoroTag.WorkTag?.Notes),
                new TagNoteCombination(
                    lastPomodoroTag.BreakTag?.Tags,
                    lastPomodoroTag.BreakTag?.Notes))
            : null;
    }
}
