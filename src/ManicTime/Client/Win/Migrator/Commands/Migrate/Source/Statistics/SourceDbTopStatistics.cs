/*
 * Plain row record of a top statistics entry: count, type, optional folder, item key, add date,
 * identity, group id and a text data hash.
 */
using System;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics
{
    public class SourceDbTopStatistics
    {
        public int TopStatisticsId { get; set; }
        public int TopCount { get; set; }
        public string TopType { get; set; }
        public int? FolderId { get; set; }
        public string ItemKey { get; set; }
        public int Type { get; set; }
        public DateTime AddDate { get; set; }
        public string Identity { get; set; }
        public int GroupId { get; set; }
        public int TextDataHash { get; set; }
        /// <summary>
        /// Last modified is held as a string, not a date.
        /// </summary>
        public string LastModified { get; set; }
        public DateTime? MergedRecordId { get; set; }
    }
}
