namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics
{
    public class SourceDbStatistics
    {
        public int StatisticsId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Color is stored as a single integer value.
        /// </summary>
        public int Color { get; set; }
        public bool IsVisible { get; set; }
        public string StatisticsType { get; set; }
        /// <summary>
        /// Points at SourceDbStatisticsGroup.StatisticsGroupId; TimelineId may be null.
        /// </summary>
        public int StatisticsGroupId { get; set; }
        public int? TimelineId { get; set; }
    }
}
