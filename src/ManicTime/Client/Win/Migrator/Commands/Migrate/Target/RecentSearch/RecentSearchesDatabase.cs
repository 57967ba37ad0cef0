/*
 * Stores recent searches through a document database. SaveAsync hands the object and the
 * cancellation token straight to CreateAsync and returns that task. The interface declares no
 * members, so a caller that holds only IRecentSearchesDatabase cannot reach SaveAsync.
 */
using System.Threading;
using System.Threading.Tasks;
using Shared.Storage.DocumentDb;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.RecentSearch
{
    public interface IRecentSearchesDatabase
    {
    }

    /// <summary>
    /// The recent searches are one document of the RecentSearches collection.
    /// </summary>
    public class RecentSearchesDatabase : IRecentSearchesDatabase
    {
        private readonly DocumentDatabase documentDatabase;

        public RecentSearchesDatabase(DocumentDatabase documentDatabase)
        {
            this.documentDatabase = documentDatabase;
        }

        public Task<RecentSearches> SaveAsync(RecentSearches recentSearches, CancellationToken cancellationToken)
        {
            return documentDatabase.CreateAsync(recentSearches, cancellationToken);
        }
    }
}
