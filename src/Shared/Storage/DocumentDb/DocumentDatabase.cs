using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Shared.Storage.Databases;
using Shared.Storage.Sqlite.DocumentDb;
using Shared.Storage.Sqlite.Sequences;

namespace Shared.Storage.DocumentDb
{
    /// <summary>
    /// Documents are rows of the Documents table: collection, id, key, JSON body, timestamp and
    /// modification time. The methods without a transaction run in one of their own on the
    /// provider's file.
    /// </summary>
    public class DocumentDatabase
    {
        /// <summary>
        /// The column order here fixes the value order of each DbRow that WriteAsync builds.
        /// </summary>
        private static readonly DbTable DocumentsTable = new DbTable("Documents", "Collection", "Id", "Key", "Body", "Timestamp", "ModificationTimeUtc");

        private readonly SqliteDocumentDatabaseProvider provider;
        private readonly SqliteSequence sequence;
        /// <summary>
        /// Keyed by document type. Each value is a DocumentConfiguration&lt;T&gt; of that same
        /// type, which GetConfiguration casts back. Calling Configure again for a type replaces the
        /// earlier entry.
        /// </summary>
        private readonly Dictionary<Type, object> configurations = new Dictionary<Type, object>();

        public DocumentDatabase(SqliteDocumentDatabaseProvider provider, SqliteSequence sequence)
        {
            this.provider = provider;
            this.sequence = sequence;
        }

        public void Configure<T>(DocumentConfiguration<T> configuration)
        {
            configurations[typeof(T)] = configuration;
        }

        /// <summary>
        /// If an exception is thrown before Commit, the transaction is disposed uncommitted and
        /// rolls back. Neither the sequence increment nor the row is then kept.
        /// </summary>
        public async Task<T> CreateAsync<T>(T document, CancellationToken cancellationToken)
        {
            using (var transaction = await provider.Database.BeginTransactionAsync(cancellationToken).ConfigureAwait(false))
            {
                var result = await CreateAsync(transaction, document, cancellationToken).ConfigureAwait(false);
                transaction.Commit();
                return result;
            }
        }

        public async Task<T> UpdateAsync<T>(T document, CancellationToken cancellationToken)
        {
            using (var transaction = await provider.Database.BeginTransactionAsync(cancellationToken).ConfigureAwait(false))
            {
                var result = await UpdateAsync(transaction, document, cancellationToken).ConfigureAwait(false);
                transaction.Commit();
                return result;
            }
        }

        /// <summary>
        /// Stores the document under the next id of its collection and returns it as the store
        /// hands it back.
        /// </summary>
        public async Task<T> CreateAsync<T>(IDatabaseTransaction transaction, T document, CancellationToken cancellationToken)
        {
            var configuration = GetConfiguration<T>();
            // Ids are counted per collection. The first document in "ChangeLogs" gets 1 and the
            // next gets 2, whatever ids other collections have reached.
            var id = await sequence.NextAsync(transaction, configuration.CollectionName, cancellationToken).ConfigureAwait(false);
            return await WriteAsync(transaction, configuration, id, document, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Replaces the document with the id its id property holds.
        /// </summary>
        public Task<T> UpdateAsync<T>(IDatabaseTransaction transaction, T document, CancellationToken cancellationToken)
        {
            var configuration = GetConfiguration<T>();
            // Precondition: the type needs a configured id property. Otherwise IdProperty is null
            // and this call throws. The row with that collection and id is replaced, or inserted
            // if it does not exist.
            return WriteAsync(transaction, configuration, (int)configuration.IdProperty.GetValue(document), document, cancellationToken);
        }

        protected DocumentConfiguration<T> GetConfiguration<T>()
        {
            // An unconfigured type gets a fresh default configuration: the collection is named
            // after the type, and there is no id, key or timestamp property. Such documents are
            // stored with a null key.
            return configurations.TryGetValue(typeof(T), out var configuration) ? (DocumentConfiguration<T>)configuration : DocumentConfiguration.Create<T>();
        }

        private static async Task<T> WriteAsync<T>(IDatabaseTransaction transaction, DocumentConfiguration<T> configuration, int id, T document, CancellationToken cancellationToken)
        {
            var now = DateTime.UtcNow;
            // The timestamp is the UTC tick count (100 ns units) written with invariant digits.
            // The same instant fills the modification time.
            var metadata = new DocumentMetadata(id, now.Ticks.ToString(CultureInfo.InvariantCulture), now);
            // The caller gets back the result of Apply, which may be a different object if a read
            // transform is set. The JSON, however, is made from the original document, after Apply
            // has written the id and timestamp into its settable properties.
            var result = configuration.Apply(document, metadata);
            // The key comes from the key getter, or is null when there is none. The modification
            // time comes from the override when one is set and it returns non-null; otherwise the
            // metadata time is used.
            await transaction.UpsertAsync(DocumentsTable, new[]
            {
                DbRow.Create(
                    configuration.CollectionName,
                    id,
                    configuration.KeyGetter?.Invoke(document),
                    JsonConvert.SerializeObject(document),
                    metadata.Timestamp,
                    configuration.ModificationTime?.Invoke(metadata) ?? metadata.ModificationTimeUtc)
            }, cancellationToken).ConfigureAwait(false);
            return result;
        }
    }
}
