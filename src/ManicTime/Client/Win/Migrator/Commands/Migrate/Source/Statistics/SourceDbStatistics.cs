/*
 * Plain row record of one statistics entry: display name, color, visibility and type, its
 * statistics group and optional timeline, plugin references and a creation time.
 */
using System;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics
{
    public class SourceDbStatistics
    {
        public int StatisticsId { get; set; }
        public string Name { get; set; }
        public int Color { get; set; }
        public bool IsVisible { get; set; }
        public string StatisticsType { get; set; }
        /// <summary>
        /// Non-nullable, unlike TimelineId, so every row carries a statistics group id value.
        /// </summary>
        public int StatisticsGroupId { get; set; }
        public int? TimelineId { get; set; }
        public string StatisticsUnionKey { get; set; }
        public string ItemKey { get; set; }
        public int Year { get; set; }
        public int Version { get; set; }
        public string Identity { get; set; }
        public long PluginGroupDescriptionId { get; set; }
        public string AnchorData { get; set; }
        public long GroupDescriptionId { get; set; }
        public bool Enabled { get; set; }
        /// <summary>
        /// Plugin parameters are kept as an unparsed string.
        /// </summary>
        public string PluginParameters { get; set; }
        public long PluginId { get; set; }
        public DateTime Created { get; set; }
    }
}
