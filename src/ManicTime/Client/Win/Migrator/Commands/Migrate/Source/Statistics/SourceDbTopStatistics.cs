namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics
{
    public class SourceDbTopStatistics
    {
        public int TopStatisticsId { get; set; }
        public int TopCount { get; set; }
        public string TopType { get; set; }
        /// <summary>
        /// Null FolderId means the top list is not tied to a folder.
        /// </summary>
        public int? FolderId { get; set; }
    }
}
