/*
 * Saves a DynamicSettings object to the Settings table of the document database file. Each entry
 * of its Values becomes a row holding the key and the value serialized to JSON. All rows are
 * upserted in one transaction, so an existing key is replaced, and a failure before Commit keeps
 * none of the rows.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Oblatix.ManicTime.Shared;
using Shared.Storage.Databases;
using Shared.Storage.Sqlite.DocumentDb;

namespace Shared.Storage.AppSettings
{
    public interface ISettingsDatabase
    {
    }

    /// <summary>
    /// Settings are rows of the Settings table: the key and the value as JSON.
    /// </summary>
    public class SettingsDatabase : ISettingsDatabase
    {
        private static readonly DbTable SettingsTable = new DbTable("Settings", "Key", "Value");

        private readonly SqliteDocumentDatabaseProvider provider;

        public SettingsDatabase(SqliteDocumentDatabaseProvider provider)
        {
            this.provider = provider;
        }

        public async Task SaveAsync(DynamicSettings settings, CancellationToken cancellationToken)
        {
            using (var transaction = await provider.Database.BeginTransactionAsync(cancellationToken).ConfigureAwait(false))
            {
                var rows = settings.Values.Select(x => DbRow.Create(x.Key, JsonConvert.SerializeObject(x.Value))).ToArray();
                // Rows are only inserted or replaced, so keys already stored but absent from
                // settings keep their old values.
                await transaction.UpsertAsync(SettingsTable, rows, cancellationToken).ConfigureAwait(false);
                transaction.Commit();
            }
        }
    }
}
