namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.PinnedTags
{
    /// <summary>
    /// One entry of TagIdsToPin: the pinned tags, their notes, whether they are billable, and
    /// the pin's position.
    /// </summary>
    public class SourcePinnedTagId
    {
        public string[] Tags { get; set; }
        public string Notes { get; set; }
        public bool IsBillable { get; set; }
        public int Index { get; set; }
    }
}
