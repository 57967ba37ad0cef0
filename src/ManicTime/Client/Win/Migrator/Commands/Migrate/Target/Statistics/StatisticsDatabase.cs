/*
 * Keeps statistics groups in a document database. The constructor registers the "StatisticsGroups"
 * collection with a unique id index, a normalized name search index, two sort indexes and a read
 * transformer that copies each stored document's id, timestamp and modification time into the
 * loaded group. SaveAsync creates a group whose id is 0 and updates any other. The DTOs are
 * immutable, so Update and SetMetadata return new instances that callers must keep. StatisticsDto
 * has two factories, one for group statistics and one for top statistics, and each leaves the
 * other kind's fields null.
 */
using Oblatix.ManicTime.Shared.Extensions;
using Newtonsoft.Json;
using Shared.Storage.DocumentDb;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Statistics
{
    public class StatisticsDatabase : IStatisticsDatabase
    {
        private readonly DocumentDatabase documentDatabase;

        public StatisticsDatabase(DocumentDatabase documentDatabase)
        {
            this.documentDatabase = documentDatabase;

            // The collection is configured in the constructor, so it is set up before SaveAsync
            // can run on this instance.
            this.documentDatabase
                .Configure(DocumentConfiguration.Create<StatisticsGroupDto>()
                    .Name("StatisticsGroups")
                    .AddUniqueIndex(x => x.StatisticsGroupId)
                    .AddSearchIndex(x => x.Name, x => x.Trim().Normalize().ToLowerInvariant())
                    .AddSortIndex(x => x.UpdatedUtcTime, false)
                    .AddSortIndex(x => x.Timestamp)
                    .DataTransformer(
                        forRead: (x, metadata) => x.SetMetadata(
                            metadata.DocumentId,
                            metadata.Timestamp,
                            metadata.ModificationTimeUtc)));
        }

        public async Task<StatisticsGroupDto> SaveAsync(StatisticsGroupDto statisticsGroup, CancellationToken cancellationToken)
        {
            // An id of 0 marks a group that has not been stored, as built by the short
            // StatisticsGroupDto constructor. The database's returned instance is passed back, and
            // callers should use it instead of the argument.
            if (statisticsGroup.StatisticsGroupId == 0)
            {
                return await documentDatabase.CreateAsync(statisticsGroup, cancellationToken).ConfigureAwait(false);
            }

            return await documentDatabase.UpdateAsync(statisticsGroup, cancellationToken).ConfigureAwait(false);
        }
    }

    public class StatisticsDto
    {
        [JsonConstructor]
        public StatisticsDto(
            string key,
            string name,
            int color,
            string schemaName,
            string statisticsType,
            int? topCount,
            int? topType,
            StatisticsGroupKeyDto[] groupKeys,
            string[] folderKeys,
            string folderKey,
            string @operator,
            bool? isVisible)
        {
            Key = key;
            Name = name;
            Color = color;
            SchemaName = schemaName;
            StatisticsType = statisticsType;
            TopCount = topCount;
            TopType = topType;
            GroupKeys = groupKeys;
            FolderKeys = folderKeys;
            FolderKey = folderKey;
            Operator = @operator;
            IsVisible = isVisible;
        }

        /// <summary>
        /// Group statistics leave TopCount, TopType and FolderKey null, and IsVisible is always
        /// given a value.
        /// </summary>
        public static StatisticsDto CreateGroupStatisticsDto(
            string key,
            string name,
            int color,
            string schemaName,
            string statisticsType,
            StatisticsGroupKeyDto[] groupKeys,
            string[] folderKeys,
            string @operator,
            bool isVisible)
        {
            return new StatisticsDto(key, name, color, schemaName, statisticsType, null, null, groupKeys, folderKeys, null, @operator, isVisible);
        }

        /// <summary>
        /// Top statistics leave Key, GroupKeys, FolderKeys, Operator and IsVisible null. They take
        /// a single FolderKey instead of a list.
        /// </summary>
        public static StatisticsDto CreateTopStatisticsDto(
            string name,
            int color,
            string schemaName,
            string statisticsType,
            int topCount,
            int topType,
            string folderKey)
        {
            return new StatisticsDto(null, name, color, schemaName, statisticsType, topCount, topType, null, null, folderKey, null, null);
        }

        public string Key { get; }
        public string Name { get; }
        public int Color { get; }
        public string SchemaName { get; }
        public string StatisticsType { get; }
        public int? TopCount { get; }
        public int? TopType { get; }
        /// <summary>
        /// The arrays passed to the constructor are assigned as given, so changes to them by the
        /// caller show through these lists.
        /// </summary>
        public IReadOnlyList<StatisticsGroupKeyDto> GroupKeys { get; }
        public IReadOnlyList<string> FolderKeys { get; }
        public string FolderKey { get; }
        public string Operator { get; }
        public bool? IsVisible { get; }
    }

    public class StatisticsGroupDto
    {
        [JsonConstructor]
        public StatisticsGroupDto(
            int statisticsGroupId,
            string name,
            int statisticsGroupType,
            int displayOrder,
            int? chartType,
            int? groupBy,
            string timestamp,
            DateTime updatedUtcTime,
            IReadOnlyList<StatisticsDto> statistics)
        {
            StatisticsGroupId = statisticsGroupId;
            Name = name;
            StatisticsGroupType = statisticsGroupType;
            DisplayOrder = displayOrder;
            ChartType = chartType;
            GroupBy = groupBy;
            Timestamp = timestamp;
            UpdatedUtcTime = updatedUtcTime;
            Statistics = statistics;
        }

        /// <summary>
        /// Used for new groups. It sets the id to 0, a null timestamp and a default DateTime, and
        /// the 0 id makes SaveAsync choose create.
        /// </summary>
        public StatisticsGroupDto(
            string name,
            int statisticsGroupType,
            int displayOrder,
            int? chartType,
            int? groupBy,
            IReadOnlyList<StatisticsDto> statistics)
            : this(0, name, statisticsGroupType, displayOrder, chartType, groupBy, null, default, statistics)
        {
        }

        /// <summary>
        /// Replaces every content field but keeps StatisticsGroupId, Timestamp and UpdatedUtcTime,
        /// so a later SaveAsync updates the same document.
        /// </summary>
        public StatisticsGroupDto Update(
            string name,
            int statisticsGroupType,
            int displayOrder,
            int? chartType,
            int? groupBy,
            IReadOnlyList<StatisticsDto> statistics)
        {
            return new StatisticsGroupDto(
                StatisticsGroupId,
                name,
                statisticsGroupType,
                displayOrder,
                chartType,
                groupBy,
                Timestamp,
                UpdatedUtcTime,
                statistics);
        }

        /// <summary>
        /// Called by the read transformer to attach database metadata. All content fields carry
        /// over unchanged.
        /// </summary>
        public StatisticsGroupDto SetMetadata(int statisticsGroupId, string timestamp, DateTime updatedUtcTime)
        {
            return new StatisticsGroupDto(
                statisticsGroupId,
                Name,
                StatisticsGroupType,
                DisplayOrder,
                ChartType,
                GroupBy,
                timestamp,
                updatedUtcTime,
                Statistics);
        }

        public int StatisticsGroupId { get; }
        public string Name { get; }
        public int DisplayOrder { get; }
        public int StatisticsGroupType { get; }
        public int? ChartType { get; }
        public int? GroupBy { get; }
        public string Timestamp { get; }
        public DateTime UpdatedUtcTime { get; }
        public IReadOnlyList<StatisticsDto> Statistics { get; }
    }

    public class StatisticsGroupKeyDto
    {
        public StatisticsGroupKeyDto(
            string key,
            int reportGroupType)
        {
            Key = key;
            ReportGroupType = reportGroupType;
        }

        public string Key { get; }
        public int ReportGroupType { get; }
    }
}
