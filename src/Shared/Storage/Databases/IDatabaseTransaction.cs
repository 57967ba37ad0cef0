using System;
using System.Threading;
using System.Threading.Tasks;

namespace Shared.Storage.Databases
{
    /// <summary>
    /// A transaction on one database; disposing it without Commit rolls it back.
    /// </summary>
    public interface IDatabaseTransaction : IDisposable
    {
        /// <summary>
        /// Runs a statement and returns the number of rows it changed.
        /// </summary>
        Task<int> WriteAsync(string sql, DbQueryParameter[] parameters, CancellationToken cancellationToken);

        /// <summary>
        /// Inserts the rows, replacing rows with the same primary key.
        /// </summary>
        Task UpsertAsync(DbTable table, DbRow[] rows, CancellationToken cancellationToken);

        void Commit();
    }
}
