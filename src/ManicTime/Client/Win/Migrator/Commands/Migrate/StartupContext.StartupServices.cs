using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Oblatix.ManicTime.Shared.Core;
using Oblatix.ManicTime.Shared.Helpers;
using Oblatix.ManicTime.Shared.StartupServices;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using Shared.Storage;
using Shared.Storage.Databases;
using Shared.Storage.Databases.Sql.Timelines;
using Shared.Storage.Timelines.ChangeLogs;
using Shared.Storage.Timelines.ChangeLogs.Indexes.EntityKey;
using Timeline = Shared.Storage.Timelines.Timeline;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate;

partial class MigrationStartupService : IStartupService
{
    async Task<Tuple<ChangeLog, EntityKeyItem[]>> MigrateTimelineAsync(Timeline timeline,
        IDatabaseTransaction transaction, SourceTimeline sourceTimeline,
        Dictionary<int, int> changeIdMap, int batchCount, int totalCount,
        CancellationToken cancellationToken)
    {
        MigrationArgs args = new MigrationArgs
        {
            transaction = transaction,
            timeline = timeline,
            cancelToken = cancellationToken,
            owner = this
        };

        using (NLogPerformanceLogger.Time("Migrate timelines"))
        {
            ChangeLogWriteContext context = new ChangeLogWriteContext();
            context.context = args;
            MigratorLogger.Logger.Info("Migrating change log {0}", timeline.TimelineKey.Value.ToString());

            // A timeline with no batches returns null before the change log is read, so callers
            // must handle a null result.
            if (batchCount == 0)
                return null;

            // The child's share of the overall progress is proportional to this timeline's
            // batches, e.g. 5 of 20 batches gives 25.
            context.progress = progressReport.CreateChild(batchCount, 100 * batchCount / totalCount);

            SqlChangeLog sqlChangeLog = await targetCoreDatabase.ReadChangeLogAsync(transaction, timeline.Id, cancellationToken).ConfigureAwait(false);
            context.changeLog = sqlChangeLog;

            Dictionary<int, int> activityIdMap = new Dictionary<int, int>();
            Dictionary<int, int> activityIdMap2 = new Dictionary<int, int>();
            Dictionary<int, int> entityIdMap = new Dictionary<int, int>();
            Dictionary<int, string> entityNameMap = new Dictionary<int, string>();
            context.changes = new List<Change>();
            // Entity keys are matched case-insensitively.
            Dictionary<string, int> entityKeyMap = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, int> entityKeyIndex = new Dictionary<string, int>();
            context.changeCount = 0;
            context.totalBytes = 0;
            context.entityKeys = new List<EntityKeyItem>();
            Action<Change> addChange = context.EnqueueChange;

            Change[] tagTaggings = GetTagTaggingChanges(sourceTimeline.Key, timeline.TimelineKey,
                activityIdMap, activityIdMap2, entityNameMap, entityKeyMap, cancellationToken);
            RandomSequence startSequence = tagTaggings.FirstOrDefault()?.Sequence;
            RandomSequence endSequence = tagTaggings.LastOrDefault()?.Sequence;
            int maxChangeId = tagTaggings.Any() ? tagTaggings.Max(x => x.ChangeId) : 0;
            tagTaggings.Each(addChange);

            // The activity-tagging changes continue from the tag-tagging changes, so they receive
            // the current end sequence and highest change id.
            Change[] activityTaggings = GetActivityTaggingChanges(sourceTimeline.Key, sourceTimeline.Id, activityIdMap,
                endSequence, maxChangeId, cancellationToken);
            startSequence = startSequence ?? activityTaggings.FirstOrDefault()?.Sequence;
            endSequence = activityTaggings.LastOrDefault()?.Sequence ?? endSequence;
            maxChangeId = activityTaggings.Any() ? activityTaggings.Max(x => x.ChangeId) : maxChangeId;
            activityTaggings.Each(addChange);

            IDisposable readScope = NLogPerformanceLogger.Time("Read changes");
            Task importTask = null;
            try
            {
                // Activities are read in batches of 500; each batch's changes are built while the
                // previous batch's import is still running in the background.
                foreach (SourceActivity[] activities in sourceReader.ReadActivities(sourceTimeline.Id, cancellationToken).Batch(500))
                {
                    // The "Read changes" timer covers only the wait for the next batch, so it is
                    // stopped here and restarted once the import task has been started.
                    readScope.Dispose();
                    readScope = null;

                    using (NLogPerformanceLogger.Time("Migrate activities"))
                    {
                        Change[] dayChanges = GetActivityChanges(sourceTimeline.Key, timeline.TimelineKey, activities,
                            activityIdMap, activityIdMap2, entityIdMap, entityNameMap, entityKeyMap, entityKeyIndex,
                            changeIdMap, endSequence, maxChangeId, cancellationToken);

                        // The start sequence is taken from the first change produced by any
                        // source; later batches only move the end sequence forward.
                        startSequence = startSequence ?? dayChanges.First().Sequence;
                        endSequence = dayChanges.Last().Sequence;
                        maxChangeId = dayChanges.Max(x => x.ChangeId);
                        dayChanges.Each(addChange);
                    }

                    using (NLogPerformanceLogger.Time("Wait for import"))
                    {
                        // Awaiting the previous import before starting the next keeps at most one
                        // import running, so imports never overlap on the shared context and
                        // transaction.
                        if (importTask != null)
                            await importTask.ConfigureAwait(false);
                    }

                    // The import runs on the thread pool so that reading and converting the next
                    // batch proceeds in parallel with it.
                    importTask = Task.Run(() => context.ImportChangesAsync(), cancellationToken);
                    readScope = NLogPerformanceLogger.Time("Read changes");
                }
            }
            finally
            {
                // The timer is null only between its dispose and its restart, so this closes
                // whichever read scope is still open, including when the loop throws.
                readScope?.Dispose();
            }

            // The last batch's import is still running after the loop ends and must finish before
            // the remaining changes are saved.
            using (NLogPerformanceLogger.Time("Wait for import"))
            {
                if (importTask != null)
                    await importTask.ConfigureAwait(false);
            }

            using (NLogPerformanceLogger.Time("Save changes"))
            {
                Tuple<int, int> result = await SaveChangesAsync(transaction, context.changes, context.changeCount,
                    context.changeLog.Id, context.changeLog.ChangeLog.Name, true, cancellationToken).ConfigureAwait(false);
                context.changeCount = result.Item1;
            }

            context.progress.Report(batchCount);

            // The sequences and last change id are updated only when at least one change was
            // produced; otherwise the start sequence stays null.
            if (startSequence != null)
            {
                SqlChangeLog updatedChangeLog = context.changeLog.ChangeLog
                    .WithSequences(startSequence, endSequence, null)
                    .WithLastChangeId(maxChangeId)
                    .ToSqlChangeLog(context.changeLog.Id);
                context.changeLog = await targetCoreDatabase.UpdateChangeLogAsync(transaction, updatedChangeLog, cancellationToken).ConfigureAwait(false);
            }

            // The change count is written only when changes were saved, so an empty timeline
            // leaves the table untouched.
            if (context.changeCount > 0)
            {
                await targetCoreDatabase.ExecuteAsync(transaction,
                    "update " + context.changeLog.ChangeLog.Name + " set change_count = @changeCount",
                    context.changeCount, cancellationToken).ConfigureAwait(false);
            }

            return Tuple.Create(context.changeLog.ChangeLog, context.entityKeys.ToArray());
        }
    }
}
