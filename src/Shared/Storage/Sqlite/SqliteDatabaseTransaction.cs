/*
 * Wraps an open SQLite connection and the transaction begun on it at construction, binding every
 * command made here to that transaction. WriteAsync and UpsertAsync are built on CreateCommand.
 * Dispose ends the transaction, which rolls back unless Commit ran first, and then closes the
 * connection. That means this object owns the connection, and the connection must already be open
 * when it is passed in.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Shared.Storage.Databases;

namespace Shared.Storage.Sqlite
{
    public class SqliteDatabaseTransaction : IDatabaseTransaction
    {
        private readonly SqliteConnection connection;
        private readonly SqliteTransaction transaction;

        public SqliteDatabaseTransaction(SqliteConnection connection)
        {
            this.connection = connection;
            this.transaction = connection.BeginTransaction();
        }

        /// <summary>
        /// A parameter binds to the placeholder of the same name in any letter case.
        /// </summary>
        public SqliteCommand CreateCommand(string sql, params DbQueryParameter[] parameters)
        {
            var command = connection.CreateCommand();
            command.Transaction = transaction;
            command.CommandText = sql;
            foreach (var parameter in parameters)
            {
                // Finds the placeholder as it is written in the SQL, after @, $ or :. For example,
                // the name "collection" matches "@Collection" and binds under that spelling. The
                // \b stops "Key1" from matching inside "@Key10".
                var placeholder = Regex.Match(sql, "[@$:]" + Regex.Escape(parameter.Name) + "\\b", RegexOptions.IgnoreCase);
                // With no match, the parameter is still added as @Name. A null value is sent as
                // DBNull so that it binds as SQL NULL.
                command.Parameters.AddWithValue(placeholder.Success ? placeholder.Value : "@" + parameter.Name, parameter.Value ?? DBNull.Value);
            }
            return command;
        }

        public async Task<int> WriteAsync(string sql, DbQueryParameter[] parameters, CancellationToken cancellationToken)
        {
            using (var command = CreateCommand(sql, parameters))
            {
                return await command.ExecuteNonQueryAsync(cancellationToken).ConfigureAwait(false);
            }
        }

        public async Task UpsertAsync(DbTable table, DbRow[] rows, CancellationToken cancellationToken)
        {
            // Builds one statement for the table. For example, Settings gives "insert or replace
            // into Settings (Key, Value) values (@Key, @Value)". A row whose primary key already
            // exists is deleted and inserted again.
            var sql = $"insert or replace into {table.Name} ({string.Join(", ", table.Columns)}) values ({string.Join(", ", table.Columns.Select(c => "@" + c))})";
            foreach (var row in rows)
            {
                // Each row's values bind to the columns by position. A row with fewer values than
                // columns throws, and any extra values are ignored.
                await WriteAsync(sql, table.Columns.Select((c, i) => DbQueryParameter.Create(c, row.Values[i])).ToArray(), cancellationToken).ConfigureAwait(false);
            }
        }

        public void Commit()
        {
            transaction.Commit();
        }

        public void Dispose()
        {
            // The transaction is disposed before its connection, so an uncommitted transaction
            // rolls back while the connection is still open.
            transaction.Dispose();
            connection.Dispose();
        }
    }
}
