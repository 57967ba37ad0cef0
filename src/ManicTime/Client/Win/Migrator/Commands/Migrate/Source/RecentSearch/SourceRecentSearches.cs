/*
 * Wraps a sequence of SourceRecentSearch records; the property stays null until something sets it.
 */
using System.Collections.Generic;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.RecentSearch
{
    public class SourceRecentSearches
    {
        public IEnumerable<SourceRecentSearch> Searches { get; set; }
    }
}
