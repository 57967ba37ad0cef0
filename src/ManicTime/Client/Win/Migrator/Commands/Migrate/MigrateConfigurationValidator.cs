/*
 * Checks before a migration that the source database opens with the given password: Validate hands
 * the stored path and password to a new SourceDatabaseReader and lets its assertion throw.
 */
using System.Threading;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate
{
    public class MigrateConfigurationValidator
    {
        private readonly string sourceDatabasePath;
        private readonly string databasePassword;

        public MigrateConfigurationValidator(string sourceDatabasePath, string databasePassword)
        {
            this.sourceDatabasePath = sourceDatabasePath;
            this.databasePassword = databasePassword;
        }

        /// <summary>
        /// Throws when the source database cannot be opened with the password.
        /// </summary>
        public void Validate(CancellationToken cancellationToken)
        {
            // A fresh reader is made on each call; nothing is kept between calls.
            new SourceDatabaseReader(sourceDatabasePath, databasePassword).AssertPassword(cancellationToken);
        }
    }
}
