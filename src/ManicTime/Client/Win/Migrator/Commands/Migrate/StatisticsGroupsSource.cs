/*
 * Converts source statistics groups into target DTOs, reading all statistics once and attaching
 * each to every group that shares its union key.
 */
using System.Linq;
using System.Threading;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Statistics;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate
{
    /// <summary>
    /// Builds the target statistics groups from the source groups, each with the statistics that
    /// point at it.
    /// </summary>
    internal static class StatisticsGroupsSource
    {
        public static StatisticsGroupDto[] Read(SourceDatabaseReader sourceReader, CancellationToken cancellationToken)
        {
            // Materialized once so each group's filter scans the same array instead of enumerating
            // the reader's result again.
            var statistics = sourceReader.GetStatistics(cancellationToken).ToArray();
            // A statistic whose key matches no group is dropped, and a group with no match gets an
            // empty array; only name, color, type and visibility carry over.
            return sourceReader.GetStatisticsGroups(cancellationToken)
                .Select(group => new StatisticsGroupDto(
                    group.Name,
                    group.StatisticsGroupType,
                    group.DisplayOrder,
                    group.GraphType,
                    group.GroupBy,
                    statistics
                        .Where(s => s.StatisticsUnionKey == group.StatisticsUnionKey)
                        .Select(s => StatisticsDto.CreateGroupStatisticsDto(null, s.Name, s.Color, null, s.StatisticsType, new StatisticsGroupKeyDto[0], new string[0], null, s.IsVisible))
                        .ToArray()))
                .ToArray();
        }
    }
}
