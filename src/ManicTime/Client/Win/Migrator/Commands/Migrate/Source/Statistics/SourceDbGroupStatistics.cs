/*
 * Plain row record of group statistics: id, operator, group keys, identity, group id, with
 * last-modified kept as a string rather than a date.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics
{
    public class SourceDbGroupStatistics
    {
        public int GroupStatisticsId { get; set; }
        public string Operator { get; set; }
        public string GroupKey { get; set; }
        public string GroupListKey { get; set; }
        public string Identity { get; set; }
        public int GroupId { get; set; }
        public string LastModified { get; set; }
    }
}
