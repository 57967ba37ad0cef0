/*
 * Converts the source database's recent searches into target RecentSearch entries, replacing each
 * search's timeline id with the target timeline key from the migration map. Searches whose
 * timeline has no mapping are dropped rather than failing the migration.
 */
using System.Linq;
using System.Threading;
using Oblatix.ManicTime.Shared.Helpers;
using ManicTime.Client.Win.Migrator.Commands.Migrate;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.RecentSearch;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.RecentSearch;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Transformations.Core;

internal class RecentSearchMigrator
{
    public static RecentSearches MigrateRecentSearches(SourceDatabaseReader sourceReader, MigrationInfo migrationInfo,
        CancellationToken cancellationToken)
    {
        SourceRecentSearches sourceRecentSearches = sourceReader.GetRecentSearches(cancellationToken);

        // A missing source set yields null, while an empty one yields an empty RecentSearches.
        if (sourceRecentSearches == null)
            return null;

        // Select is lazy, so the conversions run only when the ToArray below enumerates them. For
        // example, three searches where one timeline id is unmapped give two entries.
        var result = sourceRecentSearches.Searches.ToArray().Select(x => ConvertRecentSearch(x, migrationInfo));

        return new RecentSearches(result.Where(x => x != null).ToArray());
    }

    private static RecentSearch ConvertRecentSearch(SourceRecentSearch sourceRecentSearch,
        MigrationInfo migrationInfo)
    {
        // A timeline id absent from SourceTimelineIdToTargetTimelineMap yields null, which marks the search for removal.
        var viewTimeline = migrationInfo.SourceTimelineIdToTargetTimelineMap.GetValueOrDefault(sourceRecentSearch.TimelineId);

        if (viewTimeline != null)
        {
            return new RecentSearch(
                sourceRecentSearch.SearchText,
                viewTimeline.TimelineKey
                );
        }

        return null;
    }
}
