/*
 * Opens SQLite connections: SqliteDatabaseProvider builds the connection string for a path through
 * the injected factory, opens the connection and returns it still open, so the caller owns it and
 * must dispose it.
 */
using Microsoft.Data.Sqlite;

namespace Shared.Storage.Sqlite
{
    public interface ISqliteDatabaseProvider
    {
        /// <summary>
        /// Opens a connection to the SQLite file, creating the file if it is missing.
        /// </summary>
        SqliteConnection OpenConnection(string path);
    }

    public class SqliteDatabaseProvider : ISqliteDatabaseProvider
    {
        private readonly ISqliteConnectionStringFactory connectionStringFactory;

        public SqliteDatabaseProvider(ISqliteConnectionStringFactory connectionStringFactory)
        {
            this.connectionStringFactory = connectionStringFactory;
        }

        public SqliteConnection OpenConnection(string path)
        {
            var connection = new SqliteConnection(connectionStringFactory.ConnectionString(path, null, true));
            // Opening here means callers can run commands on the returned connection straight
            // away.
            connection.Open();
            return connection;
        }
    }
}
