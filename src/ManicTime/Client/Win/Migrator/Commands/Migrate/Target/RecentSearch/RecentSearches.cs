/*
 * Keeps the given array as is, without copying it, so later changes to that array's elements show
 * through Searches.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.RecentSearch
{
    public class RecentSearches
    {
        public RecentSearches(RecentSearch[] searches)
        {
            Searches = searches;
        }

        public RecentSearch[] Searches { get; }
    }
}
