namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.FreshBooks
{
    public class SourceFreshBooksDailyTimeEntryPerProjectDocument
    {
        /// <summary>
        /// Ids of time entries this plugin created, kept per day and project.
        /// </summary>
        public string[] PluginOwnedTimeEntryIds { get; set; }
        public string Index1 { get; set; }
        public string Index2 { get; set; }
    }
}
