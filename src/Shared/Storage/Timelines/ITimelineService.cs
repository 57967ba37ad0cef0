/*
 * Finds or creates a timeline row inside the caller's transaction. When the lookup by key finds a
 * row, the timeline is returned without touching its change log. Otherwise the row is inserted,
 * its new id is read back, three tables named from that id are created, and a change log document
 * with the same name is stored. The transaction must be a SqliteDatabaseTransaction, because the
 * raw commands need its CreateCommand; any other type makes the cast throw.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Shared.Storage.Databases;
using Shared.Storage.Databases.Sql.Timelines;
using Shared.Storage.Databases.Sql.Timelines.Dto;
using Shared.Storage.DocumentDb;
using Shared.Storage.Sqlite;

namespace Shared.Storage.Timelines
{
    public interface ITimelineService
    {
        /// <summary>
        /// Returns the timeline with the key, creating it and its empty change log first if
        /// there is none.
        /// </summary>
        Task<Timeline> CreateTimelineAsync(IDatabaseTransaction transaction, string timelineKey, string schemaName, CancellationToken cancellationToken);
    }

    public class TimelineService : ITimelineService
    {
        private readonly SqlDocumentDatabase sqlDocumentDatabase;

        public TimelineService(SqlDocumentDatabase sqlDocumentDatabase)
        {
            this.sqlDocumentDatabase = sqlDocumentDatabase;
        }

        public async Task<Timeline> CreateTimelineAsync(IDatabaseTransaction transaction, string timelineKey, string schemaName, CancellationToken cancellationToken)
        {
            var keyParameter = new[] { DbQueryParameter.Create("TimelineKey", timelineKey) };
            using (var command = ((SqliteDatabaseTransaction)transaction).CreateCommand("select Id, SchemaName from Timelines where TimelineKey = @TimelineKey", keyParameter))
            using (var reader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false))
            {
                // An existing timeline comes back with its stored schema name, or null if that
                // column is null; the schemaName argument is then ignored, even when it differs.
                if (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
                    return new Timeline(reader.GetInt32(0), new TimelineKey(timelineKey), reader.IsDBNull(1) ? null : reader.GetString(1));
            }

            await transaction.WriteAsync("insert into Timelines (TimelineKey, SchemaName) values (@TimelineKey, @SchemaName)", new[]
            {
                DbQueryParameter.Create("TimelineKey", timelineKey),
                DbQueryParameter.Create("SchemaName", schemaName),
            }, cancellationToken).ConfigureAwait(false);
            int id;
            // last_insert_rowid is read with a command of the same transaction right after the
            // insert, so it gives the id of the new Timelines row, from which every table name
            // below is derived.
            using (var command = ((SqliteDatabaseTransaction)transaction).CreateCommand("select last_insert_rowid()"))
            {
                id = Convert.ToInt32(await command.ExecuteScalarAsync(cancellationToken).ConfigureAwait(false));
            }

            var changeLogName = SqlTimelineTableNames.GetChangeLogTableName(id);
            // The log table starts with one row holding change_count 0; the changes and content
            // table names are derived from the log's name, so all three tables belong to this
            // timeline id.
            await transaction.WriteAsync(
                $"create table {changeLogName} (change_count integer not null); insert into {changeLogName} (change_count) values (0); " +
                $"create table {SqlTimelineTableNames.GetChangesTableName(changeLogName)} (Sequence integer not null, ContentId integer not null); " +
                $"create table {SqlTimelineTableNames.GetContentTableName(changeLogName)} (ContentId integer primary key, Content blob not null);",
                new DbQueryParameter[0], cancellationToken).ConfigureAwait(false);
            // The ChangeLogDto document is written through the same transaction as the row and the
            // tables.
            await sqlDocumentDatabase.CreateAsync(transaction, new ChangeLogDto { Name = changeLogName }, cancellationToken).ConfigureAwait(false);
            return new Timeline(id, new TimelineKey(timelineKey), schemaName);
        }
    }
}
