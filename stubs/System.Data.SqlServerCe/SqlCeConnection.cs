// Stand-in for SQL Server Compact: the connection opens the .sdf file with Microsoft.Data.Sqlite (a source .sdf file is a SQLite file).
using System;
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeConnection : IDisposable
    {
        internal readonly SqliteConnection Inner;

        public SqlCeConnection(string connectionString)
        {
            ConnectionString = connectionString;
            // Only the Data Source is handed on; the Password stays out of the SQLite connection string.
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            Inner = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = (string)builder["Data Source"] }.ToString());
        }

        public string ConnectionString { get; }

        public void Open() => Inner.Open();

        public SqlCeCommand CreateCommand() => new SqlCeCommand(Inner.CreateCommand());

        public void Dispose() => Inner.Dispose();
    }
}
