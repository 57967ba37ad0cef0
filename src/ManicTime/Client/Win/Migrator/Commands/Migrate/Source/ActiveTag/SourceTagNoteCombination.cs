namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.ActiveTag
{
    /// <summary>
    /// Tags with their notes, as stored in the source's JSON settings.
    /// </summary>
    public class SourceTagNoteCombination
    {
        public string[] Tags { get; set; }
        public string Notes { get; set; }
    }
}
