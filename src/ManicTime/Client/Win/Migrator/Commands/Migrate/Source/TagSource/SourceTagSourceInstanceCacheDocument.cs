namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.TagSource
{
    public class SourceTagSourceInstanceCacheDocument
    {
        public SourceTagSourceItem[] Tags { get; set; }
        /// <summary>
        /// Timestamp is kept as text, exactly as stored.
        /// </summary>
        public string Timestamp { get; set; }
        /// <summary>
        /// Matches SourceTagSourceInstanceDocument.DocumentId of the owning tag source.
        /// </summary>
        public int TagSourceInstanceId { get; set; }
    }
}
