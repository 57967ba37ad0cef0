/*
 * Reads migration source data from a SQL Server Compact database: three settings stored as single
 * JSON values, three tables streamed row by row into document objects, and a sequence counter.
 * Every public method opens its own connection through OpenConnection and disposes it before
 * returning or when enumeration stops. The cancellation token is checked before opening and again
 * just before the query runs. The JSON getters deserialize with camel-case settings and return
 * null when the scalar comes back null. The table readers are iterators, so nothing is opened
 * until a caller starts enumerating, and the connection stays open until that enumeration finishes
 * or is disposed.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Threading;
using FileLogger;
using Oblatix.ManicTime.Shared.Database;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.ActiveTag;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.FreshBooks;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.QuickBooksExport;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.RecentSearch;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Server;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.TagSource;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Core;
using Newtonsoft.Json;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    public partial class SourceDatabaseReader
    {
        /// <summary>
        /// Reads one JSON scalar through the shared SelectLastPomodoroTagJson query text and
        /// deserializes it; a null scalar gives a null result instead of an exception.
        /// </summary>
        public SourceLastPomodoroTag GetLastPomodoroTag(CancellationToken cancellationToken)
        {
            using (Logger.Performance("GetLastPomodoroTag"))
            {
                SourceLastPomodoroTag result = null;
                string sql = TargetCoreDatabase.SelectLastPomodoroTagJson;
                string json;
                // The connection is disposed before the JSON is parsed, so a deserialization error
                // surfaces only after the database has been released.
                using (var connection = OpenConnection(cancellationToken))
                {
                    // OpenConnection already checked the token, but opening can take a while, so
                    // it is checked again before the query runs.
                    cancellationToken.ThrowIfCancellationRequested();
                    json = connection.ExecuteScalar<string>(sql);
                }
                if (null != json)
                {
                    result = JsonConvert.DeserializeObject<SourceLastPomodoroTag>(json, JsonService.CamelCaseSettings);
                }
                return result;
            }
        }

        /// <summary>
        /// Follows the same read-scalar-then-deserialize steps as GetLastPomodoroTag, with a
        /// different query and result type.
        /// </summary>
        public SourceRecentSearches GetRecentSearches(CancellationToken cancellationToken)
        {
            using (Logger.Performance("GetRecentSearches"))
            {
                SourceRecentSearches result = null;
                string sql = TargetCoreDatabase.SelectRecentSearchesJson;
                string json;
                using (var connection = OpenConnection(cancellationToken))
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    json = connection.ExecuteScalar<string>(sql);
                }
                if (null != json)
                {
                    result = JsonConvert.DeserializeObject<SourceRecentSearches>(json, JsonService.CamelCaseSettings);
                }
                return result;
            }
        }

        /// <summary>
        /// Same pattern as the other JSON getters, but the query text is written here instead of
        /// coming from TargetCoreDatabase.
        /// </summary>
        public SourceQuickBooksExportSettings GetQuickBooksExportSettings(CancellationToken cancellationToken)
        {
            using (Logger.Performance("GetQuickBooksExportSettings"))
            {
                SourceQuickBooksExportSettings result = null;
                // The query has no WHERE clause, so the table is treated as holding one settings
                // value.
                const string sql = "SELECT Value FROM QUICK_BOOKS_CONNECTION_SETTINGS";
                string json;
                using (var connection = OpenConnection(cancellationToken))
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    json = connection.ExecuteScalar<string>(sql);
                }
                if (null != json)
                {
                    result = JsonConvert.DeserializeObject<SourceQuickBooksExportSettings>(json, JsonService.CamelCaseSettings);
                }
                return result; 
            }
        }

        /// <summary>
        /// Runs as an iterator: the connection, command and reader are created on the first
        /// MoveNext. Each new enumeration of the returned sequence opens a fresh connection and
        /// rereads the table.
        /// </summary>
        public IEnumerable<SourceTagSourceInstanceDocument> GetTagSourceInstanceDocuments(CancellationToken cancellationToken)
        {
            // ManualEventDuration is selected as a constant NULL so that the by-name lookup below
            // finds the column. Every document is therefore built from whatever GetDoubleOrNull
            // returns for a null value.
            const string sql =
                "SELECT " +
                " Data," +
                " ParameterData, " +
                " Status, " +
                " StatusTime, " +
                " LastUpdatedTime, " +
                " LastAvailableTime, " +
                " LastSuccessTime, " +
                " FetchedFromTimestamp, " +
                " FetchedToTimestamp, " +
                " OccupiedFromTimestamp, " +
                " OccupiedToTimestamp, " +
                " DateTimeFromTimestamp, " +
                " DateTimeToTimestamp, " +
                " NULL AS ManualEventDuration " +
                "FROM " +
                " TagSourceInstance";
            using (var connection = OpenConnection(cancellationToken))
            using (var command = connection.CreateCommand(sql))
            {
                // Cancellation is checked once before the reader executes, not between rows, so a
                // long read runs to the end once started.
                cancellationToken.ThrowIfCancellationRequested();
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Ordinals are looked up by column name on every row. Data, ParameterData
                        // and Status are read without a null check, while the timestamp columns go
                        // through the OrNull helpers.
                        yield return new SourceTagSourceInstanceDocument(
                            data: reader.GetString(reader.GetOrdinal("Data")),
                            parameterData: reader.GetString(reader.GetOrdinal("ParameterData")),
                            status: reader.GetInt32(reader.GetOrdinal("Status")),
                            statusTime: reader.GetDateTimeOrNull(reader.GetOrdinal("StatusTime")),
                            lastUpdatedTime: reader.GetDateTimeOrNull(reader.GetOrdinal("LastUpdatedTime")),
                            lastAvailableTime: reader.GetDateTimeOrNull(reader.GetOrdinal("LastAvailableTime")),
                            lastSuccessTime: reader.GetDateTimeOrNull(reader.GetOrdinal("LastSuccessTime")),
                            fetchedFromTimestamp: reader.GetDateTimeOrNull(reader.GetOrdinal("FetchedFromTimestamp")),
                            fetchedToTimestamp: reader.GetDateTimeOrNull(reader.GetOrdinal("FetchedToTimestamp")),
                            occupiedFromTimestamp: reader.GetDateTimeOrNull(reader.GetOrdinal("OccupiedFromTimestamp")),
                            occupiedToTimestamp: reader.GetDateTimeOrNull(reader.GetOrdinal("OccupiedToTimestamp")),
                            dateTimeFromTimestamp: reader.GetDateTimeOrNull(reader.GetOrdinal("DateTimeFromTimestamp")),
                            dateTimeToTimestamp: reader.GetDateTimeOrNull(reader.GetOrdinal("DateTimeToTimestamp")),
                            manualEventDuration: reader.GetDoubleOrNull(reader.GetOrdinal("ManualEventDuration"))
                        );
                    }
                }
            }
        }

        /// <summary>
        /// Streams the TagSourceInstanceCache table with the same lazy,
        /// one-connection-per-enumeration pattern as GetTagSourceInstanceDocuments.
        /// </summary>
        public IEnumerable<SourceTagSourceInstanceCacheDocument> GetTagSourceInstanceCacheDocuments(CancellationToken cancellationToken)
        {
            const string sql =
                "SELECT " +
                " StatusTime, " +
                " LastAvailableTime, " +
                " LastUpdatedTime, " +
                " LastSuccessTime, " +
                " Data " +
                "FROM " +
                " TagSourceInstanceCache";
            using (var connection = OpenConnection(cancellationToken))
            using (var command = connection.CreateCommand(sql))
            {
                cancellationToken.ThrowIfCancellationRequested();
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Only Data is read without a null check; the four times may be null.
                        yield return new SourceTagSourceInstanceCacheDocument(
                            statusTime: reader.GetDateTimeOrNull(reader.GetOrdinal("StatusTime")), 
                            lastAvailableTime: reader.GetDateTimeOrNull(reader.GetOrdinal("LastAvailableTime")),
                            lastUpdatedTime: reader.GetDateTimeOrNull(reader.GetOrdinal("LastUpdatedTime")), 
                            lastSuccessTime: reader.GetDateTimeOrNull(reader.GetOrdinal("LastSuccessTime")), 
                            data: reader.GetString(reader.GetOrdinal("Data"))
                        );
                    }
                }
            }
        }

        /// <summary>
        /// Streams the FreshBooks per-project daily totals with the same lazy iterator pattern as
        /// the tag source readers.
        /// </summary>
        public IEnumerable<SourceFreshBooksDailyTimeEntryPerProjectDocument> GetFreshBooksDailyTimeEntryPerProjectDocuments(CancellationToken cancellationToken)
        {
            const string sql =
                "SELECT " +
                " Date," +
                " DailyDurationSpentOnTimeEntriesAssignedToProject " +
                "FROM " +
                " Plugin_FreshBooks_DailyTimeEntryPerProjectEntry";
            using (var connection = OpenConnection(cancellationToken))
            using (var command = connection.CreateCommand(sql))
            {
                cancellationToken.ThrowIfCancellationRequested();
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Both columns are read with the plain getters, with no OrNull variant as
                        // used elsewhere in this reader.
                        yield return new SourceFreshBooksDailyTimeEntryPerProjectDocument(
                            date: reader.GetDate(reader.GetOrdinal("Date")),
                            dailyDurationSpentOnTimeEntriesAssignedToProject: reader.GetDouble(reader.GetOrdinal("DailyDurationSpentOnTimeEntriesAssignedToProject")) 
                        );
                    }
                }
            }
        }

        /// <summary>
        /// Returns the highest value stored under the given sequence name. For example, rows with
        /// values 5 and 9 give 9, and a name with no rows gives 0 rather than null because of
        /// COALESCE.
        /// </summary>
        public int? GetSequenceValue(string sequenceName, CancellationToken cancellationToken)
        {
            using (Logger.Performance($"GetSequenceValue('{sequenceName}')"))
            {
                // The interpolated string has no placeholders; the name reaches the query only
                // through the @sequence_name parameter.
                var sql = $"SELECT COALESCE(MAX(value), 0) FROM sequence_table WHERE sequence_name = @sequence_name";
                using (var connection = OpenConnection(cancellationToken))
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    return connection.ExecuteScalar<int?>(sql, new KeyValuePair<string, object>("@sequence_name", sequenceName));
                }
            }
        }

        /// <summary>
        /// Creates and opens a new connection from the class's connectionString and hands ownership
        /// to the caller, who must dispose it.
        /// </summary>
        private SqlCeConnection OpenConnection(CancellationToken cancellationToken)
        {
            using (Logger.Performance("GetOpenConnection"))
            {
                // Checked before the connection object is created, so an already cancelled token
                // allocates nothing.
                cancellationToken.ThrowIfCancellationRequested();
                var connection = new SqlCeConnection(connectionString);
                try
                {
                    connection.Open();
                }
                catch
                {
                    // If Open throws, the half-built connection is disposed here because the
                    // caller never receives it.
                    connection.Dispose();
                    // A bare throw rethrows the original exception and keeps its stack trace.
                    throw;
                }
                return connection;
            }
        }
    }
}
