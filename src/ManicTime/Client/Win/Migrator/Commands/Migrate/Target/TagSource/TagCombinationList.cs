/*
 * Defines the data shape of a tag combination list and writes it to a document database. The
 * database class configures the given DocumentDatabase for TagCombinationListDto in its
 * constructor, naming the id, unique and timestamp properties. Each save then hands the whole DTO
 * to UpdateAsync. The list DTO has settable properties, while each combination is fixed at
 * construction.
 */
using System.Threading;
using System.Threading.Tasks;
using Shared.Storage.DocumentDb;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagSource
{
    /// <summary>
    /// All four values are plain settable properties with no validation, so TagCombinations stays
    /// null until something assigns it.
    /// </summary>
    public class TagCombinationListDto
    {
        int _tagCombinationListId;
        string _timestamp;
        string _cacheTimestamp;

        TagCombinationDto[] _tagCombinations;

        public int TagCombinationListId
        {
            get { return _tagCombinationListId; }
            set { _tagCombinationListId = value; }
        }

        public string Timestamp
        {
            get { return _timestamp; }
            set { _timestamp = value; }
        }

        public string CacheTimestamp
        {
            get { return _cacheTimestamp; }
            set { _cacheTimestamp = value; }
        }

        public TagCombinationDto[] TagCombinations
        {
            get { return _tagCombinations; }
            set { _tagCombinations = value; }
        }
    }

    /// <summary>
    /// Keeps the passed tags array by reference, so later changes to that array show through Tags,
    /// but neither field can be reassigned after construction.
    /// </summary>
    public class TagCombinationDto
    {
        readonly string[] _tags;
        readonly string _notes;

        public string[] Tags
        {
            get { return _tags; }
        }

        public string Notes
        {
            get { return _notes; }
        }

        public TagCombinationDto(string[] tags, string notes)
        {
            _tags = tags;
            _notes = notes;
        }
    }

    public class TagCombinationListDatabase : ITagCombinationListDatabase
    {
        readonly DocumentDatabase _documentDatabase;

        public TagCombinationListDatabase(DocumentDatabase documentDatabase)
        {
            _documentDatabase = documentDatabase;

            // Configuration runs on every construction, so it is always in place before
            // SaveTagCombinationListAsync can be called. CacheTimestamp is registered as unique,
            // with its key passed through UniqueKeyHelper.UniquifyString, and the modification
            // time is taken from the metadata Timestamp.
            _documentDatabase.Configure(
                DocumentConfiguration.Create<TagCombinationListDto>()
                    .WithIdProperty(x => x.TagCombinationListId)
                    .WithPropertyUnique(x => x.CacheTimestamp, x => x, x => UniqueKeyHelper.UniquifyString(x))
                    .WithTimestampProperty(x => x.Timestamp)
                    .OverrideModificationTimeWith(metadata => metadata.Timestamp)
                    );
        }

        /// <summary>
        /// Stores the document under the id it holds (its tag source's id); returns the DTO as the
        /// store reports it after the write.
        /// </summary>
        public async Task<TagCombinationListDto> SaveTagCombinationListAsync(TagCombinationListDto tagCombinationListDto,
        CancellationToken cancellationToken)
        {
            return await _documentDatabase
                .UpdateAsync(tagCombinationListDto, cancellationToken)
                .ConfigureAwait(false);
        }
    }
}
