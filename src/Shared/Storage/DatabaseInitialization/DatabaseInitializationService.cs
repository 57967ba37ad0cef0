/*
 * A startup service that prepares storage. StartAsync first runs the table statements in one
 * committed transaction on the document database file. It then opens and closes a connection to
 * the activity stash so that its file exists. Because every statement uses "if not exists",
 * running it again on an existing file keeps all tables and rows. StopAsync has nothing to
 * release.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Oblatix.ManicTime.Shared.AppSettings;
using Oblatix.ManicTime.Shared.StartupServices;
using Shared.Storage.Databases;
using Shared.Storage.Sqlite.DocumentDb;

namespace Shared.Storage.DatabaseInitialization
{
    /// <summary>
    /// Creates the tables of the target file that are not there yet, and the activity stash
    /// database file. The change log tables of a timeline are made with the timeline.
    /// </summary>
    public class DatabaseInitializationService : IStartupService
    {
        /// <summary>
        /// Every statement goes out as one command text. The Documents key (Collection, Id) allows
        /// the same id in different collections, which matches the per-collection counters in
        /// Sequence. The Settings and SourceSettings primary keys are what make "insert or replace"
        /// overwrite a row with an equal key.
        /// </summary>
        private const string CreateTables =
            "create table if not exists Documents (Collection text not null, Id integer not null, Key text, Body text not null, Timestamp text, ModificationTimeUtc text, primary key (Collection, Id));" +
            "create table if not exists Sequence (Name text primary key, Value integer not null);" +
            "create table if not exists Timelines (Id integer primary key autoincrement, TimelineKey text not null unique, SchemaName text);" +
            "create table if not exists EntityKeyIndex (ChangeLogName text not null, EntityType text not null, EntityId integer not null, Key text, Timestamp text, primary key (ChangeLogName, EntityType, EntityId));" +
            "create table if not exists Settings (Key text primary key, Value text);" +
            "create table if not exists SourceSettings (Key text primary key, Value text);";

        private readonly SqliteDocumentDatabaseProvider documentDatabaseProvider;
        private readonly GlobalAppSettings appSettings;

        public DatabaseInitializationService(SqliteDocumentDatabaseProvider documentDatabaseProvider, GlobalAppSettings appSettings)
        {
            this.documentDatabaseProvider = documentDatabaseProvider;
            this.appSettings = appSettings;
        }

        public async Task<StartupServiceStartResult> StartAsync(CancellationToken cancellationToken)
        {
            using (var transaction = await documentDatabaseProvider.Database.BeginTransactionAsync(cancellationToken).ConfigureAwait(false))
            {
                // An empty parameter array is passed because none of the statements has a
                // placeholder.
                await transaction.WriteAsync(CreateTables, new DbQueryParameter[0], cancellationToken).ConfigureAwait(false);
                transaction.Commit();
            }

            // Opening the stash connection creates its file.
            using (var connection = new SqliteConnection(appSettings.Snapshot.Get<string>("ActivityStash/ConnectionString")))
            {
                // The file is only created if the stored connection string allows creation.
                // Microsoft.Data.Sqlite's default mode, ReadWriteCreate, does.
                connection.Open();
            }

            // Nothing is checked before returning. An exception from either database step
            // propagates instead of producing a Failed result.
            return StartupServiceStartResult.Succeeded;
        }

        public Task StopAsync(CancellationToken cancellationToken)
        {
            // An already completed task is returned, because nothing is held open between start
            // and stop.
            return Task.FromResult(true);
        }
    }
}
