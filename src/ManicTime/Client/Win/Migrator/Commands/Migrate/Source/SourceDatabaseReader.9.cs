using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Server;
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using ManicTime.Client.Win.Migrator.Infrastructure;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.TagSource;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.TagShortcuts;
using Newtonsoft.Json;
using System.Threading;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Core;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    public partial class SourceDatabaseReader
    {
        /// <summary>
        /// Yields documents lazily with yield return: nothing runs, not even the cancellation
        /// check, until the caller starts enumerating, and the connection stays open until
        /// enumeration ends or the enumerator is disposed.
        /// </summary>
        public IEnumerable<SourceTagSourceInstanceDocument> GetTagSourceInstanceDocuments(CancellationToken cancellationToken)
        {
            // Checked once before opening the connection; later cancellation is only seen through
            // the token passed to the connection factory.
            cancellationToken.ThrowIfCancellationRequested();
            using (DisposableFactory.duj(StringLookup.daq(29157), null))
            using (SqlCeConnection connection = ConnectionFactory.gnc(this, cancellationToken))
            {
                string query = StringLookup.daq(29145);
                foreach (object[] row in CommandBuilder.gpg(connection, query, Array.Empty<KeyValuePair<string, object>>()))
                {
                    // Column 0 holds the JSON body and column 1 a separate value applied after
                    // deserialization, so the query must return them in that order.
                    SourceTagSourceInstanceDocument document = JsonConvert.DeserializeObject<SourceTagSourceInstanceDocument>(
                        JsonTextSource.gpo(row[0], null), JsonSettingsProvider.dqx());
                    SingletonHolder052.gza(document, ValueReader.gpm(row[1]));
                    yield return document;
                }
            }
        }

        /// <summary>
        /// Same lazy pattern as the instance reader; stopping enumeration early closes the
        /// connection.
        /// </summary>
        public IEnumerable<SourceTagSourceInstanceCacheDocument> GetTagSourceInstanceCacheDocuments(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            using (DisposableFactory.duj(StringLookup.daq(28818), null))
            using (SqlCeConnection connection = ConnectionFactory.gnc(this, cancellationToken))
            {
                string query = StringLookup.daq(29055);
                foreach (object[] row in CommandBuilder.gpg(connection, query, Array.Empty<KeyValuePair<string, object>>()))
                {
                    SourceTagSourceInstanceCacheDocument document = JsonConvert.DeserializeObject<SourceTagSourceInstanceCacheDocument>(
                        JsonTextSource2.djz(row[0]), JsonSettingsProvider.dqx());
                    SingletonHolder058.gzm(document, ValueReader.gpm(row[1]));
                    yield return document;
                }
            }
        }
    }
}
