/*
 * Registers the startup services the migrate command needs, as one chained extension on the
 * startup service registry.
 */
using Oblatix.ManicTime.Shared.StartupServices;
using Shared.Storage;
using Shared.Storage.DatabaseInitialization;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate
{
    public static class MigrateCommandStartupServiceRegistryExtensions
    {
        public static IStartupServiceRegistry AddMigrateCommandStartupServices(this IStartupServiceRegistry startupServiceRegistry)
        {
            // Adds the migrate configuration service ahead of storage configuration, database
            // initialization and migration; each Add returns the registry, so the calls chain.
            return startupServiceRegistry
                .Add<MigrateConfigurationStartupService>()
                .Add<StorageConfigurationService>()
                .Add<DatabaseInitializationService>()
                .Add<MigrationStartupService>();
        }
    }
}
