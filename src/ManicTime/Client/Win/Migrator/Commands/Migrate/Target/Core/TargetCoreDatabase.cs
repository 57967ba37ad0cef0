/*
 * Writes migrated data into the target database, with every operation running inside a transaction
 * the caller supplies. Change logs, the environment document and view timelines go through the
 * document database. Content rows, change rows, sequence values and source settings are written
 * straight into tables. The constructor registers how view timelines get their id and timestamp,
 * which must happen before any view timeline is created. UpdateLastChangeAsync writes a change row
 * first and then records the same id as the timeline's sequence value.
 */
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins;
using ManicTime.Client.Win.Migrator.Infrastructure;
using Newtonsoft.Json;
using Shared.Storage.DocumentDb;
using Shared.Storage.Databases;
using Shared.Storage.Databases.Sql.Timelines;
using Shared.Storage.Databases.Sql.Timelines.Dto;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Core
{
    public partial class TargetCoreDatabase : ITargetCoreDatabase
    {
        /// <summary>
        /// Document store for change logs, the environment document and view timelines, configured
        /// once in the constructor.
        /// </summary>
        private readonly SqlDocumentDatabase sqlDocumentDatabase;
        /// <summary>
        /// Maps a change log key to that timeline's content table for upserts.
        /// </summary>
        private readonly ISqlTimelineDatabaseProvider sqlTimelineDatabaseProvider;

        public TargetCoreDatabase(SqlDocumentDatabase sqlDocumentDatabase, ISqlTimelineDatabaseProvider sqlTimelineDatabaseProvider)
        {
            this.sqlDocumentDatabase = sqlDocumentDatabase;
            this.sqlTimelineDatabaseProvider = sqlTimelineDatabaseProvider;
            // A created view timeline gets its document id and timestamp.
            sqlDocumentDatabase.Configure(DocumentConfiguration.Create<ViewTimeline>()
                .WithIdProperty(x => x.TimelineId)
                .WithTimestampProperty(x => x.Timestamp));
        }

        /// <summary>
        /// Source settings JSON, read from the source database.
        /// </summary>
        public const string SelectLastPomodoroTagJson = "SELECT TOP(1) ValueString from 'CollectorSetting' WHERE Business = 0 AND SettingKey = 'LastPomodoroTagJSONData'";
        /// <summary>
        /// Reads at most one row: the stored value for the recent searches setting key, from the
        /// same settings table as the pomodoro query above.
        /// </summary>
        public const string SelectRecentSearchesJson = "SELECT TOP(1) ValueString from 'CollectorSetting' WHERE Business = 0 AND SettingKey = 'RecentSearchesJSONData'";

        /// <summary>
        /// Turns the numeric timeline id into its change log table name and looks that name up as a
        /// document key, so the result is null when no such log exists.
        /// </summary>
        public Task<SqlChangeLog> ReadChangeLogAsync(IDatabaseTransaction transaction, int timelineId, CancellationToken cancellationToken)
        {
            return GetChangeLogAsync(transaction, SqlTimelineTableNames.GetChangeLogTableName(timelineId), cancellationToken);
        }

        public Task ExecuteAsync(IDatabaseTransaction transaction, string sql, int changeCount, CancellationToken cancellationToken)
        {
            return transaction.WriteAsync(sql, new[] { DbQueryParameter.Create("changeCount", changeCount) }, cancellationToken);
        }

        /// <summary>
        /// The change's content is the row of the change id.
        /// </summary>
        public Task SaveChangesAsync(IDatabaseTransaction transaction, string timelineName, int changeId, byte[] data, CancellationToken cancellationToken)
        {
            // The timeline name is the change log key that selects the table, and the write is an
            // upsert, so saving the same change id twice replaces the earlier content.
            return CreateContentRowAsync(transaction, timelineName, changeId, data, cancellationToken);
        }

        /// <summary>
        /// Appends the change row of the change id and keeps the id as the change log's last one.
        /// </summary>
        public async Task UpdateLastChangeAsync(IDatabaseTransaction transaction, string timelineName, long ticks, int changeId, CancellationToken cancellationToken)
        {
            // The change id serves as both Sequence and ContentId, so change row 42 points at
            // content row 42.
            await CreateChangeRowAsync(transaction, timelineName, changeId, changeId, cancellationToken).ConfigureAwait(false);
            // The sequence is named after the timeline, so its value records the last change id
            // written, e.g. 42 after the call above.
            await SetSequenceAsync(transaction, timelineName, changeId, cancellationToken).ConfigureAwait(false);
        }

        public async Task SaveSourceSettingsAsync(IDatabaseTransaction transaction, IReadOnlyDictionary<string, string> values, CancellationToken cancellationToken)
        {
            // Each pair is a separate statement; an existing key has its value overwritten, and an
            // empty dictionary writes nothing.
            foreach (var value in values)
            {
                await transaction.WriteAsync("insert or replace into SourceSettings (Key, Value) values (@Key, @Value)", new[]
                {
                    DbQueryParameter.Create("Key", value.Key),
                    DbQueryParameter.Create("Value", value.Value),
                }, cancellationToken).ConfigureAwait(false);
            }
        }

        public async Task<SqlChangeLog> GetChangeLogAsync(IDatabaseTransaction transaction, string changeLogKey, CancellationToken cancellationToken)
        {
            var documents = await this.sqlDocumentDatabase.GetAsync<ChangeLogDto>(transaction, DocumentQuery.All.WithKeys(changeLogKey), cancellationToken)
                .ConfigureAwait(false);
            // SingleOrDefault gives null when no document has the key and throws if more than one
            // does.
            return documents.SingleOrDefault();
        }

        public async Task<SqlChangeLog> UpdateChangeLogAsync(IDatabaseTransaction transaction, SqlChangeLog changeLog, CancellationToken cancellationToken)
        {
            // Returns the change log as the document database hands it back after the update.
            return await this.sqlDocumentDatabase.UpdateAsync<ChangeLogDto>(transaction, changeLog, cancellationToken)
                .ConfigureAwait(false);
        }

        public Task CreateEnvironmentDocumentAsync(IDatabaseTransaction transaction, string environmentId, CancellationToken cancellationToken)
        {
            // Only First is set; the environment id is the document's sole content.
            var document = new TextPair
            {
                First = environmentId,
            };

            return this.sqlDocumentDatabase.CreateAsync(transaction, document, cancellationToken);
        }

        public Task<ViewTimeline> CreateViewTimelineAsync(IDatabaseTransaction transaction, SourceTimeline sourceTimeline, string timelineKey, MigrationInfo migrationInfo, CancellationToken cancellationToken)
        {
            // The plugin helper decides whether this timeline is migrated at all and supplies the
            // key, address, schema and properties.
            if (!TimelinePluginsHelper.MigrateTargetValues(sourceTimeline, timelineKey, migrationInfo, out var viewTimelineKey, out var sourceAddress, out var schemaName, out var timelineData))
            {
                // Nothing is written; callers must expect a null view timeline.
                return Task.FromResult<ViewTimeline>(null);
            }

            var viewTimeline = new ViewTimeline()
            {
                TimelineKey = viewTimelineKey,
                SourceAddress = sourceAddress,
                DisplayName = sourceTimeline.DisplayName,
                SchemaName = schemaName,
                SourceType = string.IsNullOrEmpty(sourceTimeline.SourceTypeName) ? null : sourceTimeline.SourceTypeName,
                DisplayOrder = sourceTimeline.DisplayOrder,
                UpdateInterval = sourceTimeline.UpdateInterval,
                BaseSchemaName = schemaName,
                UpdatedUtcTime = DateTime.UtcNow,
                Properties = timelineData
            };
            // The id and timestamp are filled in according to the configuration registered in the
            // constructor.
            return this.sqlDocumentDatabase.CreateAsync(transaction, viewTimeline, cancellationToken);
        }

        public Task CreateContentRowAsync(IDatabaseTransaction transaction, string changeLogKey, int contentId, byte[] content, CancellationToken cancellationToken)
        {
            var table = sqlTimelineDatabaseProvider.GetTimelineTable(changeLogKey);
            // An upsert keyed by contentId, unlike the plain insert used for change rows.
            return transaction.UpsertAsync(table, new[]
            {
                DbRow.Create(
                    contentId,
                    content)
            }, cancellationToken);
        }

        public Task CreateChangeRowAsync(IDatabaseTransaction transaction, string changeLogKey, int lastSequence, int contentId, CancellationToken cancellationToken)
        {
            // The table name is built from the key and placed in the text because table names
            // can't be bound; the values are bound as parameters.
            var query = $"insert into {SqlTimelineTableNames.GetChangesTableName(changeLogKey)} (Sequence, ContentId) values (@Sequence, @ContentId)";
            return transaction.WriteAsync(query, new DbQueryParameter[]
            {
                DbQueryParameter.Create("Sequence", lastSequence),
                DbQueryParameter.Create("contentId", contentId),
            }, cancellationToken);
        }

        public async Task SetSequenceAsync(IDatabaseTransaction transaction, string name, int value, CancellationToken cancellationToken)
        {
            // Update first and insert only when no row matched. For example, the first call with
            // "T1" and 42 updates nothing and inserts (T1, 42), and a later call with 50 updates
            // that row and returns.
            var updateQuery = $"update Sequence set Value = @Value where Name = @Name";
            var updatedRows = await transaction.WriteAsync(updateQuery, new DbQueryParameter[]
            {
                DbQueryParameter.Create("Name", name),
                DbQueryParameter.Create("Value", value),
            }, cancellationToken).ConfigureAwait(false);
            // A nonzero count means the name already existed, so inserting would duplicate it.
            if (updatedRows != 0)
                return;

            var insertQuery = $"insert into Sequence (Name, Value) values (@Name, @Value)";
            await transaction.WriteAsync(insertQuery, new DbQueryParameter[]
            {
                DbQueryParameter.Create("Name", name),
                DbQueryParameter.Create("Value", value),
            }, cancellationToken).ConfigureAwait(false);
        }
    }
}
