/*
 * Writes entity keys of a change log into the EntityKeyIndex table inside the caller's
 * transaction. Each item becomes one row, in the column order of the table definition, and all
 * rows are upserted in a single call.
 */
using System.Threading;
using System.Threading.Tasks;
using Shared.Storage.Databases;

namespace Shared.Storage.Timelines.ChangeLogs.Indexes.EntityKey
{
    public interface IChangeLogEntityKeyIndexDatabase
    {
        Task SaveAsync(IDatabaseTransaction transaction, string changeLogName, EntityKeyItem[] items, CancellationToken cancellationToken);
    }

    /// <summary>
    /// Keeps entity keys in the EntityKeyIndex table, one row per change log and entity.
    /// </summary>
    public class ChangeLogEntityKeyIndexDatabase : IChangeLogEntityKeyIndexDatabase
    {
        private static readonly DbTable EntityKeyIndexTable = new DbTable("EntityKeyIndex", "ChangeLogName", "EntityType", "EntityId", "Key", "Timestamp");

        public Task SaveAsync(IDatabaseTransaction transaction, string changeLogName, EntityKeyItem[] items, CancellationToken cancellationToken)
        {
            var rows = new DbRow[items.Length];
            for (var i = 0; i < items.Length; i++)
                rows[i] = DbRow.Create(changeLogName, items[i].EntityType.ToString(), items[i].EntityId, items[i].Key, items[i].Timestamp);
            return transaction.UpsertAsync(EntityKeyIndexTable, rows, cancellationToken);
        }
    }
}
