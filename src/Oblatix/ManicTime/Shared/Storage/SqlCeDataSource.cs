/*
 * Wraps a SQL Server Compact connection supplied by the caller and runs text queries on it through
 * the ExecuteQuery extension, returning the rows as object arrays. It never opens or disposes the
 * connection.
 */
using System.Collections.Generic;
using System.Data.SqlServerCe;
using Oblatix.ManicTime.Shared.Database;

namespace Oblatix.ManicTime.Shared.Storage
{
    public class SqlCeDataSource
    {
        private readonly SqlCeConnection connection;

        public SqlCeDataSource(SqlCeConnection connection)
        {
            this.connection = connection;
        }

        public IEnumerable<object[]> Execute(string sql) => connection.ExecuteQuery(sql);
    }
}
