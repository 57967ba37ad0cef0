namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.PinnedTags
{
    /// <summary>
    /// The TagFilterJSONSettings setting.
    /// </summary>
    public class SourcePinnedTagsDocument
    {
        public SourcePinnedTagId[] TagIdsToPin { get; set; }
    }
}
