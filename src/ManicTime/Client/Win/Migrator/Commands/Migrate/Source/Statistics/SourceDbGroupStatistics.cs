namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics
{
    public class SourceDbGroupStatistics
    {
        public int GroupStatisticsId { get; set; }
        /// <summary>
        /// Operator is kept as stored text, not mapped to an enum.
        /// </summary>
        public string Operator { get; set; }
    }
}
