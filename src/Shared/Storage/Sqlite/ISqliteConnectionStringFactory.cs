/*
 * Builds Microsoft.Data.Sqlite connection strings for a file path. The caller chooses whether
 * opening may create the file, and a password is added only when one is given.
 */
using Microsoft.Data.Sqlite;

namespace Shared.Storage.Sqlite
{
    public interface ISqliteConnectionStringFactory
    {
        string ConnectionString(string path, string password, bool createIfMissing);
    }

    /// <summary>
    /// Connections are not pooled, so no file stays open once its connection is closed.
    /// </summary>
    public class SqliteConnectionStringFactory : ISqliteConnectionStringFactory
    {
        public string ConnectionString(string path, string password, bool createIfMissing)
        {
            var builder = new SqliteConnectionStringBuilder
            {
                DataSource = path,
                Mode = createIfMissing ? SqliteOpenMode.ReadWriteCreate : SqliteOpenMode.ReadWrite,
                Pooling = false,
            };
            // A null or empty password leaves the Password keyword out of the string.
            if (!string.IsNullOrEmpty(password))
                builder.Password = password;
            return builder.ToString();
        }
    }
}
