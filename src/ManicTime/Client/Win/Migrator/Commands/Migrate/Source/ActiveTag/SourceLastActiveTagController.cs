namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.ActiveTag
{
    /// <summary>
    /// The LastActiveTagJSONData setting: the name of the last active tag.
    /// </summary>
    public class SourceLastActiveTagController
    {
        public string Name { get; set; }
    }
}
