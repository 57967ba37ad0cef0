/*
 * Opens SQLite databases through ISqliteDatabaseProvider. The provider hands out one
 * SqliteSqlDatabase per path, and each BeginTransactionAsync opens a new connection to that path
 * and wraps it in a SqliteDatabaseTransaction. Between transactions only the path and the provider
 * are kept.
 */
using System.Threading;
using System.Threading.Tasks;
using Shared.Storage.Databases;
using Shared.Storage.Databases.Sql;

namespace Shared.Storage.Sqlite
{
    public class SqliteSqlDatabaseProvider
    {
        private readonly ISqliteDatabaseProvider databaseProvider;

        public SqliteSqlDatabaseProvider(ISqliteDatabaseProvider databaseProvider)
        {
            this.databaseProvider = databaseProvider;
        }

        public ISqlDatabase CreateSqlDatabase(string path)
        {
            return new SqliteSqlDatabase(databaseProvider, path);
        }
    }

    /// <summary>
    /// Each transaction has a connection of its own, closed when the transaction is disposed.
    /// </summary>
    public class SqliteSqlDatabase : ISqlDatabase
    {
        private readonly ISqliteDatabaseProvider databaseProvider;
        private readonly string path;

        public SqliteSqlDatabase(ISqliteDatabaseProvider databaseProvider, string path)
        {
            this.databaseProvider = databaseProvider;
            this.path = path;
        }

        public Task<IDatabaseTransaction> BeginTransactionAsync(CancellationToken cancellationToken)
        {
            // The connection is opened before the task is built, so a failure to open throws from
            // this call itself instead of faulting the returned task.
            return Task.FromResult<IDatabaseTransaction>(new SqliteDatabaseTransaction(databaseProvider.OpenConnection(path)));
        }
    }
}
