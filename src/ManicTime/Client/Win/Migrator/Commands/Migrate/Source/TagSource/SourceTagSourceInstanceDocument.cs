namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.TagSource
{
    public class SourceTagSourceInstanceDocument
    {
        public string ServiceProviderId { get; set; }
        public string Name { get; set; }
        public string[] StartingTags { get; set; }
        public bool IsApprovedTagSource { get; set; }
        /// <summary>
        /// Raw settings text whose shape depends on ServiceProviderId; kept unparsed here.
        /// </summary>
        public string SerializedSettings { get; set; }
        /// <summary>
        /// Key that cache documents point at through TagSourceInstanceId.
        /// </summary>
        public int DocumentId { get; set; }
    }
}
