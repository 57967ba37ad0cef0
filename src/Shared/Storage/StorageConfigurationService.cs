/*
 * Runs as a startup service that sets the document database provider's target file to the DataDir
 * app setting joined with the source database's name from the migrate configuration; stopping does
 * nothing. StorageModule registers that provider as a single instance, so the path set here is the
 * one every later consumer of the provider works with.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using ManicTime.Client.Win.Migrator.Commands.Migrate;
using Oblatix.ManicTime.Shared.AppSettings;
using Oblatix.ManicTime.Shared.StartupServices;
using Shared.Storage.Sqlite.DocumentDb;

namespace Shared.Storage
{
    /// <summary>
    /// Points the storage at the target file: the source database's name in the DataDir folder.
    /// </summary>
    public class StorageConfigurationService : IStartupService
    {
        private readonly MigrateConfiguration migrateConfiguration;
        private readonly GlobalAppSettings appSettings;
        private readonly SqliteDocumentDatabaseProvider documentDatabaseProvider;

        public StorageConfigurationService(MigrateConfiguration migrateConfiguration, GlobalAppSettings appSettings, SqliteDocumentDatabaseProvider documentDatabaseProvider)
        {
            this.migrateConfiguration = migrateConfiguration;
            this.appSettings = appSettings;
            this.documentDatabaseProvider = documentDatabaseProvider;
        }

        public Task<StartupServiceStartResult> StartAsync(CancellationToken cancellationToken)
        {
            // Path.Combine keeps only the second part when it is rooted, so an absolute
            // SourceDatabaseName would bypass DataDir; for example, C:\Data and old.sdf give
            // C:\Data\old.sdf, and a null DataDir makes Path.Combine throw.
            documentDatabaseProvider.DatabasePath = Path.Combine(
                appSettings.Snapshot.Get<string>(GlobalAppSettingNames.DataDir),
                migrateConfiguration.SourceDatabaseName);
            return Task.FromResult(StartupServiceStartResult.Succeeded);
        }

        public Task StopAsync(CancellationToken cancellationToken)
        {
            return Task.FromResult(true);
        }
    }
}
