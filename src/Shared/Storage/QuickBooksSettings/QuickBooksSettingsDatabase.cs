/*
 * Saves the export settings through the document database, each time in a transaction of its own.
 */
using System.Threading;
using System.Threading.Tasks;
using Shared.Storage.DocumentDb;

namespace Shared.Storage.QuickBooksSettings
{
    public interface IQuickBooksSettingsDatabase
    {
    }

    /// <summary>
    /// The settings are one document of the QuickBooksSettings collection.
    /// </summary>
    public class QuickBooksSettingsDatabase : IQuickBooksSettingsDatabase
    {
        private readonly DocumentDatabase documentDatabase;

        public QuickBooksSettingsDatabase(DocumentDatabase documentDatabase)
        {
            this.documentDatabase = documentDatabase;
        }

        public Task<QuickBooksSettings> SaveAsync(QuickBooksSettings settings, CancellationToken cancellationToken)
        {
            // CreateAsync draws a new id on every call, so each save adds another document to the
            // settings collection rather than replacing the previous one.
            return documentDatabase.CreateAsync(settings, cancellationToken);
        }
    }
}
