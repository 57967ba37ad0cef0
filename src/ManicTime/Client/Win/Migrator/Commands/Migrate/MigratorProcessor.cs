using System;
using System.Threading;
using System.Threading.Tasks;
using ManicTime.Client.Win.Migrator.Infrastructure;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate
{
    public static class MigratorProcessor
    {
        /// <summary>
        /// The source database file is copied as it is; progress receives the number of bytes
        /// copied so far.
        /// </summary>
        public static Task CopyDataFromSqlCeToSqlite(string sourceFileName, string destinationFileName,
            bool overwrite, Action<long> progress, CancellationToken cancellationToken)
        {
            return FileHelper.CopyAsync(sourceFileName, destinationFileName, overwrite, progress, cancellationToken);
        }
    }
}
