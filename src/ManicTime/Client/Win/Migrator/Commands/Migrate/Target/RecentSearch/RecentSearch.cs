/*
 * An immutable pairing of search text with a timeline key. Both are set only in the constructor
 * and may be null.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.RecentSearch
{
    public class RecentSearch
    {
        public RecentSearch(string searchText, string timelineKey)
        {
            SearchText = searchText;
            TimelineKey = timelineKey;
        }

        public string SearchText { get; }
        public string TimelineKey { get; }
    }
}
