using Shared.Storage.Databases.Sql;

namespace Shared.Storage.Sqlite.DocumentDb
{
    /// <summary>
    /// Holds the SQLite file of the document database; StorageConfigurationService sets it.
    /// </summary>
    public class SqliteDocumentDatabaseProvider
    {
        private readonly SqliteSqlDatabaseProvider sqlDatabaseProvider;

        public SqliteDocumentDatabaseProvider(SqliteSqlDatabaseProvider sqlDatabaseProvider)
        {
            this.sqlDatabaseProvider = sqlDatabaseProvider;
        }

        public string DatabasePath { get; set; }

        public ISqlDatabase Database => sqlDatabaseProvider.CreateSqlDatabase(DatabasePath);
    }
}
