/*
 * Holds the source database path and its password, built by the migrate configuration startup
 * service and registered in the container.
 */
using System.IO;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate
{
    public class MigrateConfiguration
    {
        public string SourceDatabasePath { get; }

        public string DatabasePassword { get; }

        /// <summary>
        /// Only the last path segment, so "C:\data\db.sdf" gives "db.sdf".
        /// </summary>
        public string SourceDatabaseName => Path.GetFileName(SourceDatabasePath);

        public MigrateConfiguration(string sourceDatabasePath, string databasePassword)
        {
            SourceDatabasePath = sourceDatabasePath;
            DatabasePassword = databasePassword;
        }
    }
}
