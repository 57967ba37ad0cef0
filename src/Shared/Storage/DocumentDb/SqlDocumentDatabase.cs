/*
 * Adds reading inside a caller's transaction to the document database. GetAsync selects the rows
 * of the type's collection, optionally only those with given keys, deserializes each body and
 * applies the configuration with the row's metadata. The constructor registers the change log
 * configuration, so ChangeLogDto documents go to the "ChangeLogs" collection with their Name as
 * the key.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Shared.Storage.Databases;
using Shared.Storage.Databases.Sql.Timelines.Dto;
using Shared.Storage.Sqlite;
using Shared.Storage.Sqlite.DocumentDb;
using Shared.Storage.Sqlite.Sequences;

namespace Shared.Storage.DocumentDb
{
    /// <summary>
    /// The document database read and written inside the caller's transaction. Change logs are
    /// a collection of their own, keyed by name.
    /// </summary>
    public class SqlDocumentDatabase : DocumentDatabase
    {
        public SqlDocumentDatabase(SqliteDocumentDatabaseProvider provider, SqliteSequence sequence)
            : base(provider, sequence)
        {
            // The key function returns Name unchanged, so a query WithKeys(name) finds the change
            // log with that name.
            Configure(DocumentConfiguration.Create<ChangeLogDto>()
                .Name("ChangeLogs")
                .WithIdProperty(x => x.Id)
                .WithPropertyUnique(x => x.Name, x => x, x => x));
        }

        public async Task<IEnumerable<T>> GetAsync<T>(IDatabaseTransaction transaction, DocumentQuery query, CancellationToken cancellationToken)
        {
            var configuration = GetConfiguration<T>();
            var parameters = new List<DbQueryParameter> { DbQueryParameter.Create("Collection", configuration.CollectionName) };
            var sql = "select Id, Body, Timestamp, ModificationTimeUtc from Documents where Collection = @Collection";
            if (query.Keys != null)
            {
                // Each key gets its own numbered parameter, so the values never enter the SQL
                // text. For example, keys "a" and "b" add " and Key in (@Key0, @Key1)", bound to
                // "a" and "b".
                parameters.AddRange(query.Keys.Select((key, i) => DbQueryParameter.Create("Key" + i, key)));
                sql += " and Key in (" + string.Join(", ", query.Keys.Select((key, i) => "@Key" + i)) + ")";
            }

            var documents = new List<T>();
            // The cast requires a SqliteDatabaseTransaction. Any other implementation throws
            // InvalidCastException.
            using (var command = ((SqliteDatabaseTransaction)transaction).CreateCommand(sql, parameters.ToArray()))
            using (var reader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false))
            {
                while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
                {
                    // Columns are read by their position in the select: Id, Body, Timestamp,
                    // ModificationTimeUtc. A null timestamp stays null.
                    var metadata = new DocumentMetadata(reader.GetInt32(0), reader.IsDBNull(2) ? null : reader.GetString(2), reader.GetDateTime(3));
                    documents.Add(configuration.Apply(JsonConvert.DeserializeObject<T>(reader.GetString(1)), metadata));
                }
            }
            // All rows are read before returning, so the list remains valid after the reader and
            // command are disposed.
            return documents;
        }
    }
}
