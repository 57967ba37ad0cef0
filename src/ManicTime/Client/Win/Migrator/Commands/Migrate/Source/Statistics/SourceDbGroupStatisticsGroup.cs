/*
 * Plain row record of one group within group statistics, tied to its parent by GroupStatisticsId.
 */
using System;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics
{
    public class SourceDbGroupStatisticsGroup
    {
        public int GroupStatisticsGroupId { get; set; }
        public int GroupStatisticsId { get; set; }
        /// <summary>
        /// Group and folder ids are nullable, so a row may carry either, both or neither.
        /// </summary>
        public int? GroupId { get; set; }
        public int? FolderId { get; set; }
        public string Name { get; set; }
        public string GroupKey { get; set; }
        public string GroupListKey { get; set; }
        public string Identity { get; set; }
        public long DescriptionId { get; set; }
        public DateTime Created { get; set; }
        public DateTime Modified { get; set; }
    }
}
