using System;
using System.Threading;
using System.Threading.Tasks;
using Shared.Storage.Databases;

namespace Shared.Storage.Sqlite.Sequences
{
    /// <summary>
    /// Named counters kept in the Sequence table (Name, Value) of the transaction's database.
    /// </summary>
    public class SqliteSequence
    {
        /// <summary>
        /// Increments the counter and returns its new value; a counter with no row starts at 1.
        /// </summary>
        public async Task<int> NextAsync(IDatabaseTransaction transaction, string name, CancellationToken cancellationToken)
        {
            var parameters = new[] { DbQueryParameter.Create("Name", name) };
            await transaction.WriteAsync("insert or ignore into Sequence (Name, Value) values (@Name, 0)", parameters, cancellationToken).ConfigureAwait(false);
            await transaction.WriteAsync("update Sequence set Value = Value + 1 where Name = @Name", parameters, cancellationToken).ConfigureAwait(false);
            using (var command = ((SqliteDatabaseTransaction)transaction).CreateCommand("select Value from Sequence where Name = @Name", parameters))
            {
                return Convert.ToInt32(await command.ExecuteScalarAsync(cancellationToken).ConfigureAwait(false));
            }
        }
    }
}
