/*
 * Stores tag source instances in a document database collection during migration. The constructor
 * registers how TagSourceInstanceDocument maps to storage: collection name, id, unique Name,
 * timestamp and modification time. It also registers how stored documents are rebuilt on read. The
 * document type exposes id, update time and timestamp as read-only, so only its full constructor
 * sets them, and the read transformer calls it with values from storage metadata.
 */
using System;
using System.Dynamic;
using System.Threading;
using System.Threading.Tasks;
using Shared.Storage.DocumentDb;


namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagSource
{
    public class TagSourceInstanceDatabase : ITagSourceInstanceDatabase
    {
        private readonly DocumentDatabase documentDatabase;

        public TagSourceInstanceDatabase(DocumentDatabase documentDatabase)
        {
            this.documentDatabase = documentDatabase;
            DocumentConfiguration<TagSourceInstanceDocument> configuration = DocumentConfiguration.Create<TagSourceInstanceDocument>().Name(StringLookup.Get(24890));
            configuration = configuration.WithIdProperty(d => d.TagSourceInstanceId);
            // The unique key is the name text unchanged, and UniqueKeyHelper.UniquifyString is
            // supplied as the third argument.
            configuration = configuration.WithPropertyUnique(
                d => d.Name,
                key => key,
                key => UniqueKeyHelper.UniquifyString(key));
            configuration = configuration.WithTimestampProperty(d => d.Timestamp);
            // Modification time comes from the storage metadata rather than from the document's
            // UpdatedUtcTime field.
            configuration = configuration.OverrideModificationTimeWith(metadata => metadata.ModificationTimeUtc);
            // On read, id, modification time and timestamp come from metadata, and the rest comes
            // from the stored body. Disabled and Remote are not passed to the constructor, so
            // documents read back always report both as false, whatever was saved.
            this.documentDatabase.Configure<TagSourceInstanceDocument>(configuration.DataTransformer(
                forRead:
                (d, metadata) => new TagSourceInstanceDocument(
                    metadata.DocumentId,
                    d.ServiceProviderId,
                    d.Name,
                    d.StartingTags,
                    d.IsApprovedTagSource,
                    d.Settings,
                    metadata.ModificationTimeUtc,
                    metadata.Timestamp)));
        }

        /// <summary>
        /// Always calls CreateAsync, as this class has no update path. The result is whatever the
        /// database returns, not necessarily the object passed in.
        /// </summary>
        public async Task<TagSourceInstanceDocument> SaveAsync(TagSourceInstanceDocument tagSourceInstance, CancellationToken cancellationToken)
        {
            return await documentDatabase.CreateAsync<TagSourceInstanceDocument>(tagSourceInstance, cancellationToken).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Mutable fields have setters so storage and the migration can fill them. The id, update time
    /// and timestamp are readonly.
    /// </summary>
    public class TagSourceInstanceDocument
    {
        private readonly int tagSourceInstanceId;
        private string serviceProviderId;
        private string name;
        private string[] startingTags;
        private bool isApprovedTagSource;
        private ExpandoObject settings;
        private bool disabled;
        private bool remote;
        private readonly DateTime updatedUtcTime;
        private readonly string timestamp;
        public int TagSourceInstanceId
        {
            get
            {
                return tagSourceInstanceId;
            }
        }

        public string ServiceProviderId
        {
            get
            {
                return serviceProviderId;
            }
            set
            {
                serviceProviderId = value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public string[] StartingTags
        {
            get
            {
                return startingTags;
            }
            set
            {
                startingTags = value;
            }
        }

        public bool IsApprovedTagSource
        {
            get
            {
                return isApprovedTagSource;
            }
            set
            {
                isApprovedTagSource = value;
            }
        }

        public ExpandoObject Settings
        {
            get
            {
                return settings;
            }
            set
            {
                settings = value;
            }
        }

        public bool Disabled
        {
            get
            {
                return disabled;
            }
            set
            {
                disabled = value;
            }
        }

        public bool Remote
        {
            get
            {
                return remote;
            }
            set
            {
                remote = value;
            }
        }

        public DateTime UpdatedUtcTime
        {
            get
            {
                return updatedUtcTime;
            }
        }

        public string Timestamp
        {
            get
            {
                return timestamp;
            }
        }

        /// <summary>
        /// Leaves the id at 0, the timestamp null and UpdatedUtcTime at default(DateTime), because
        /// only the other constructor can set those readonly fields.
        /// </summary>
        public TagSourceInstanceDocument()
        {
        }

        /// <summary>
        /// Readonly fields are assigned directly and the rest go through their setters. Disabled
        /// and Remote have no parameter, so they stay false.
        /// </summary>
        public TagSourceInstanceDocument(int tagSourceInstanceId, string serviceProviderId, string name, string[] startingTags, bool isApprovedTagSource, ExpandoObject settings, DateTime updatedUtcTime, string timestamp)
        {
            this.tagSourceInstanceId = tagSourceInstanceId;
            ServiceProviderId = serviceProviderId;
            Name = name;
            StartingTags = startingTags;
            IsApprovedTagSource = isApprovedTagSource;
            Settings = settings;
            this.updatedUtcTime = updatedUtcTime;
            this.timestamp = timestamp;
        }
    }
}
