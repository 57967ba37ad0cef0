/*
 * Plain row record of a statistics group: name, display order, type, grouping and an optional
 * graph type and timeline.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics
{
    public class SourceDbStatisticsGroup
    {
        public int StatisticsGroupId { get; set; }
        public string Name { get; set; }
        public int DisplayOrder { get; set; }
        public int StatisticsGroupType { get; set; }
        public int? GraphType { get; set; }
        public int GroupBy { get; set; }
        /// <summary>
        /// Timestamp held as a plain int.
        /// </summary>
        public int UpdatedTimestamp { get; set; }
        public int? TimelineId { get; set; }
        public string StatisticsUnionKey { get; set; }
    }
}
