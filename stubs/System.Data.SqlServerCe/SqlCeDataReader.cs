// Stand-in for SQL Server Compact: the reader reads Microsoft.Data.Sqlite rows and hands values back typed as SQL CE would, by the column's declared type.
using System;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeDataReader : IDisposable
    {
        private readonly SqliteDataReader inner;

        internal SqlCeDataReader(SqliteDataReader inner)
        {
            this.inner = inner;
        }

        public int FieldCount => inner.FieldCount;

        public object this[int ordinal] => GetValue(ordinal);

        public object this[string name] => GetValue(GetOrdinal(name));

        public bool Read() => inner.Read();

        public int GetOrdinal(string name) => inner.GetOrdinal(name);

        public bool IsDBNull(int ordinal) => inner.IsDBNull(ordinal);

        public string GetString(int ordinal) => inner.GetString(ordinal);

        public int GetInt32(int ordinal) => inner.GetInt32(ordinal);

        public long GetInt64(int ordinal) => inner.GetInt64(ordinal);

        public Guid GetGuid(int ordinal) => inner.GetGuid(ordinal);

        public double GetDouble(int ordinal) => inner.GetDouble(ordinal);

        public bool GetBoolean(int ordinal) => inner.GetBoolean(ordinal);

        public DateTime GetDateTime(int ordinal) => inner.GetDateTime(ordinal);

        public object GetValue(int ordinal)
        {
            if (inner.IsDBNull(ordinal))
                return DBNull.Value;
            switch (inner.GetDataTypeName(ordinal).ToUpperInvariant())
            {
                case "INT":
                case "SMALLINT":
                case "TINYINT":
                    return inner.GetInt32(ordinal);
                case "BIGINT":
                    return inner.GetInt64(ordinal);
                case "BIT":
                    return inner.GetBoolean(ordinal);
                case "FLOAT":
                    return inner.GetDouble(ordinal);
                case "DATETIME":
                    return inner.GetDateTime(ordinal);
                case "UNIQUEIDENTIFIER":
                    return inner.GetGuid(ordinal);
                // Types not listed here come back as SQLite stores them (long, double, string or
                // byte[]). So a real, numeric or money column gives a double or long, unlike SQL
                // Server Compact, which gives float or decimal.
                default:
                    return inner.GetValue(ordinal);
            }
        }

        public void Dispose() => inner.Dispose();
    }
}
