/*
 * Moves queued changes into the target database. It dequeues them into batches, encodes the
 * batches in parallel, then saves each batch in order under the next change id inside the given
 * transaction and marks it as the timeline's last change. Returns the last id used and the count
 * of item-created changes.
 */
using Autofac;
using Oblatix.ManicTime.Shared.StartupServices;
using ManicTime.Client.Win.Migrator.Commands.Migrate;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Core;
using ManicTime.Client.Win.Migrator.Infrastructure;
using Shared.Storage.Databases;
using Shared.Storage.Timelines;
using Shared.Storage.Timelines.ChangeLogs;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate;

partial class MigrationStartupService : IStartupService
{
    private async Task<Tuple<int, int>> SaveChangeBatchesAsync(
        int startCount,
        ConcurrentQueue<Change> pendingChanges,
        int batchSize,
        bool drainAll,
        IDatabaseTransaction transaction,
        string timelineName,
        CancellationToken cancellationToken)
    {
        var nextChangeId = startCount;

        var batches = new List<Change[]>();

        var createdCount = 0;

        // Without drainAll, only full batches are taken, leaving a smaller remainder queued. With
        // drainAll, the queue empties, full batches first and then single changes: 250 pending
        // with batchSize 100 gives two batches of 100 and fifty of one.
        while (pendingChanges.Count >= (drainAll ? 1 : batchSize))
        {
            batches.Add(pendingChanges.DequeueRange(pendingChanges.Count >= batchSize ? batchSize : 1).ToArray());
        }

        // The index tagged before AsParallel lets OrderBy restore queue order, so change ids
        // follow the order the changes were dequeued.
        var encodedBatches = batches
            .Select((a, index) => new { Index = index, Changes = a })
            .AsParallel()
            .Select(a =>
                new { a.Index, a.Changes, Data = Change.Encode(a.Changes) })
            .OrderBy(a => a.Index)
            .ToArray();

        for (var i = 0; i < encodedBatches.Length; i++)
        {
            var batch = encodedBatches[i];

            // Incremented before saving, so the first batch gets startCount + 1; with no batches,
            // startCount is returned unchanged.
            nextChangeId++;

            await targetCoreDatabase.SaveChangesAsync(
                transaction,
                timelineName,
                nextChangeId,
                batch.Data,
                cancellationToken).ConfigureAwait(false);

            await targetCoreDatabase.UpdateLastChangeAsync(
                transaction,
                timelineName,
                batch.Changes.Last().Timestamp.Ticks,
                nextChangeId,
                cancellationToken).ConfigureAwait(false);

            createdCount += batch.Changes.Count(a => a.Type == Change.ChangeTypeEnum.ItemCreated);
        }

        return Tuple.Create(nextChangeId, createdCount);
    }
}
