/*
 * Migrates one source timeline into a target change log inside the given transaction. Changes are
 * queued in a fixed order: schema changes, then folder changes, then activities read 500 at a
 * time. Each part continues the sequence and change id where the previous part ended. A shared
 * ChangeLogWriteContext holds the queue, and while the next activity batch is built, a background
 * import saves full batches from it, with at most one import running at a time. After the last
 * import a final save runs, and then the change log's sequence range, last change id and change
 * count are written.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Oblatix.ManicTime.Shared.Core;
using Oblatix.ManicTime.Shared.Extensions;
using Oblatix.ManicTime.Shared.Helpers;
using Oblatix.ManicTime.Shared.StartupServices;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using Shared.Storage;
using Shared.Storage.Databases;
using Shared.Storage.Databases.Sql.Timelines;
using Shared.Storage.Timelines.ChangeLogs;
using Shared.Storage.Timelines.ChangeLogs.Indexes.EntityKey;
using Shared.Storage.Timelines.ChangeLogs.Schema;
using Timeline = Shared.Storage.Timelines.Timeline;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate;

partial class MigrationStartupService : IStartupService
{
    /// <summary>
    /// Returns null when batchCount is zero, before the target change log is read. Otherwise it
    /// returns the updated change log and the entity keys collected from every queued change.
    /// </summary>
    async Task<Tuple<ChangeLog, EntityKeyItem[]>> MigrateTimelineAsync(Timeline timeline,
        IDatabaseTransaction transaction, SourceTimeline sourceTimeline,
        Dictionary<int, int> activityIdMap, int batchCount, int totalCount,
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
            context.args = args;
            MigratorLogger.Logger.Info("Migrating change log {0}", timeline.TimelineKey.Value.ToString());

            if (batchCount == 0)
                return null;

            // The child progress counts up to batchCount and carries this timeline's share of 100,
            // by integer division: 4 of 20 batches gives a weight of 20.
            context.progress = progressReport.CreateChild(batchCount, 100 * batchCount / totalCount);

            context.changeLog = await targetCoreDatabase.ReadChangeLogAsync(transaction, timeline.Id, cancellationToken).ConfigureAwait(false);

            // These maps are passed first to the schema reader and then to every activity batch,
            // so whatever they hold carries over across batches. Group keys compare
            // case-insensitively; group list keys do not.
            Dictionary<int, int> folderIdMap = new Dictionary<int, int>();
            Dictionary<int, int> groupIdMap = new Dictionary<int, int>();
            Dictionary<int, int> groupListIdMap = new Dictionary<int, int>();
            Dictionary<int, string> entityNameMap = new Dictionary<int, string>();
            context.changes = new ConcurrentQueue<Change>();
            Dictionary<string, int> groupKeyMap = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, int> groupListKeyMap = new Dictionary<string, int>();
            context.changeCount = 0;
            context.totalBytes = 0;
            context.entityKeys = new List<EntityKeyItem>();
            // Timelines of a schema other than the three core ones are migrated with the
            // application schema.
            ChangeLogSchema schema = new[] { ChangeLogSchemas.Document, ChangeLogSchemas.ComputerUsage, ChangeLogSchemas.Application }
                .FirstOrDefault(x => x.Name == sourceTimeline.GetSchemaNameByTimelineKey()) ?? ChangeLogSchemas.Application;
            context.schema = schema;
            Action<Change> addChange = context.EnqueueChange;

            Change[] schemaChanges = ReadChangeLogsBySchema(schema.Name, schema,
                folderIdMap, groupIdMap, entityNameMap, groupKeyMap, cancellationToken);
            // With no schema changes both sequences stay null and maxChangeId stays 0.
            RandomSequence startSequence = schemaChanges.FirstOrDefault()?.Sequence;
            RandomSequence endSequence = schemaChanges.LastOrDefault()?.Sequence;
            int maxChangeId = schemaChanges.Any() ? schemaChanges.Max(x => x.ChangeId) : 0;
            schemaChanges.Each(addChange);

            // The folder changes continue from the schema changes, so they receive
            // the current end sequence and highest change id.
            Change[] folderChanges = ReadChangeLogsByFolder(sourceTimeline.Key, sourceTimeline.TimelineId, folderIdMap,
                endSequence, maxChangeId, cancellationToken);
            // startSequence keeps the first non-null start seen. endSequence and maxChangeId move
            // forward only when folder changes exist.
            startSequence = startSequence ?? folderChanges.FirstOrDefault()?.Sequence;
            endSequence = folderChanges.LastOrDefault()?.Sequence ?? endSequence;
            maxChangeId = folderChanges.Any() ? folderChanges.Max(x => x.ChangeId) : maxChangeId;
            folderChanges.Each(addChange);

            // The read timing scope is closed at the top of each loop body and reopened at the
            // bottom, so it measures only the time spent pulling the next batch from the reader.
            IDisposable readScope = NLogPerformanceLogger.Time("Read changes");
            Task importTask = null;
            try
            {
                foreach (SourceActivity[] activities in sourceReader.ReadActivities(sourceTimeline.TimelineId, cancellationToken).Batch(500))
                {
                    readScope.Dispose();
                    readScope = null;

                    using (NLogPerformanceLogger.Time("Migrate activities"))
                    {
                        Change[] batchChanges = BuildChanges(sourceTimeline.Key, schema, activities,
                            folderIdMap, groupIdMap, groupListIdMap, entityNameMap, groupKeyMap, groupListKeyMap,
                            activityIdMap, endSequence, maxChangeId, cancellationToken);

                        // Each batch is built from the previous endSequence and maxChangeId, and
                        // both are then moved to this batch's last change.
                        startSequence = startSequence ?? batchChanges.First().Sequence;
                        endSequence = batchChanges.Last().Sequence;
                        maxChangeId = batchChanges.Max(x => x.ChangeId);
                        batchChanges.Each(addChange);
                    }

                    // Waiting only after this batch is queued lets the previous import overlap
                    // with building the batch, while still keeping at most one import on the queue
                    // at a time.
                    using (NLogPerformanceLogger.Time("Wait for import"))
                    {
                        if (importTask != null)
                            await importTask.ConfigureAwait(false);
                    }

                    // The token passed here only stops the task from starting once it is
                    // cancelled; the import itself reads the token from args.
                    importTask = Task.Run(() => context.ImportChangesAsync(), cancellationToken);
                    readScope = NLogPerformanceLogger.Time("Read changes");
                }
            }
            finally
            {
                // Closes the scope left open after the last batch, or when reading throws.
                readScope?.Dispose();
            }

            // The final save must not start until the last import is done, because both take
            // changes from the same queue and update changeCount.
            using (NLogPerformanceLogger.Time("Wait for import"))
            {
                if (importTask != null)
                    await importTask.ConfigureAwait(false);
            }

            using (NLogPerformanceLogger.Time("Save changes"))
            {
                // This is the last save, made once no import is running, so it passes true where
                // imports pass false. The returned first item replaces the running change count.
                Tuple<int, int> result = await SaveChangeBatchesAsync(context.changeCount, context.changes,
                    ChangeLogWriteContext.BatchSize, true, transaction, context.changeLog.ChangeLog.Name, cancellationToken).ConfigureAwait(false);
                context.changeCount = result.Item1;
            }

            // Completes the child progress whatever number of imports reported before.
            context.progress.Report(batchCount);

            // startSequence is still null only when no change at all was queued, and in that case
            // the change log row is left unchanged.
            if (startSequence != null)
            {
                SqlChangeLog updatedChangeLog = context.changeLog.ChangeLog
                    .WithSequences(startSequence, endSequence, null)
                    .WithLastChangeId(maxChangeId)
                    .ToSqlChangeLog(context.changeLog.Id);
                context.changeLog = await targetCoreDatabase.UpdateChangeLogAsync(transaction, updatedChangeLog, cancellationToken).ConfigureAwait(false);
            }

            // The count column is written only when something was saved. The table name is the
            // change log's name.
            if (context.changeCount > 0)
            {
                await targetCoreDatabase.ExecuteAsync(transaction,
                    "update " + context.changeLog.ChangeLog.Name + " set change_count = @changeCount",
                    context.changeCount, cancellationToken).ConfigureAwait(false);
            }

            return Tuple.Create(context.changeLog.ChangeLog, context.entityKeys.ToArray());
        }
    }

    /// <summary>
    /// Bundles the values the import needs when it runs through Task.Run; owner gives it access to
    /// SaveChangeBatchesAsync.
    /// </summary>
    private sealed class MigrationArgs
    {
        public IDatabaseTransaction transaction;
        public Timeline timeline;
        public CancellationToken cancelToken;
        public MigrationStartupService owner;
    }

    /// <summary>
    /// The state of one timeline's migration: changes wait in the queue until an import saves
    /// them, and each queued change adds its entity key.
    /// </summary>
    private sealed class ChangeLogWriteContext
    {
        /// <summary>
        /// Number of changes per saved batch, used by the imports and by the final save.
        /// </summary>
        public const int BatchSize = 500;

        public MigrationArgs args;
        public IProgress<int> progress;
        public SqlChangeLog changeLog;
        public ConcurrentQueue<Change> changes;
        /// <summary>
        /// Running count of saved changes. While an import runs, only that import writes it, and
        /// the migrating method reads it only after awaiting the import.
        /// </summary>
        public int changeCount;
        public long totalBytes;
        public List<EntityKeyItem> entityKeys;
        public ChangeLogSchema schema;
        /// <summary>
        /// Counts completed imports, so each import moves progress one step.
        /// </summary>
        private int importCount;

        /// <summary>
        /// Calls come one after another from the migrating method. A change whose entity key comes
        /// back null is still queued, but no key is recorded for it.
        /// </summary>
        public void EnqueueChange(Change change)
        {
            changes.Enqueue(change);
            var entityKey = CreateEntityKey(change, schema);
            if (entityKey != null)
                entityKeys.Add(entityKey);
        }

        /// <summary>
        /// Saves the full batches queued so far; fewer than a batch stay queued.
        /// </summary>
        public async Task ImportChangesAsync()
        {
            // Enqueues from the migrating method can run while this save runs, which
            // ConcurrentQueue allows.
            Tuple<int, int> result = await args.owner.SaveChangeBatchesAsync(changeCount, changes, BatchSize, false,
                args.transaction, changeLog.ChangeLog.Name, args.cancelToken).ConfigureAwait(false);
            changeCount = result.Item1;
            progress.Report(++importCount);
        }
    }
}
