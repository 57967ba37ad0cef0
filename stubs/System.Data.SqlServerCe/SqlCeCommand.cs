// Stand-in for SQL Server Compact: the command runs on Microsoft.Data.Sqlite, rewriting only the SQL CE syntax SQLite lacks (TOP n, TOP(n) -> LIMIT n).
using System;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeCommand : IDisposable
    {
        private static readonly Regex Top = new Regex(@"^(\s*SELECT\s+)TOP\s*\(?\s*(\d+)\s*\)?", RegexOptions.IgnoreCase);
        private readonly SqliteCommand inner;

        internal SqlCeCommand(SqliteCommand inner)
        {
            this.inner = inner;
        }

        public string CommandText
        {
            get => inner.CommandText;
            set
            {
                var match = Top.Match(value);
                inner.CommandText = match.Success ? Top.Replace(value, "$1").TrimEnd() + " LIMIT " + match.Groups[2].Value : value;
            }
        }

        public SqliteParameterCollection Parameters => inner.Parameters;

        public SqlCeDataReader ExecuteReader() => new SqlCeDataReader(inner.ExecuteReader());

        public object ExecuteScalar() => inner.ExecuteScalar();

        public int ExecuteNonQuery() => inner.ExecuteNonQuery();

        public void Dispose() => inner.Dispose();
    }
}
