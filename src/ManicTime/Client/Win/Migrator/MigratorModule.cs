/*
 * Wires the migrator's services into an Autofac container and supplies an in-memory settings
 * source that can be replaced at runtime. The document database, the progress reporter and the
 * global settings are single shared instances for the container's lifetime. The other
 * registrations create a new instance on every resolve.
 */
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using ManicTime.Client.Win.Migrator.Commands.Migrate;
using Oblatix.ManicTime.Shared.StartupServices;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.ActiveTag;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Core;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.RecentSearch;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Statistics;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagSource;
using Oblatix.ManicTime.Shared;
using Oblatix.ManicTime.Shared.AppSettings;
using Shared.Storage.AppSettings;
using Shared.Storage.DocumentDb;
using Shared.Storage.QuickBooksSettings;
using Shared.Storage.Sqlite.DocumentDb;
using Shared.Storage.Sqlite.Sequences;
using Shared.Storage.Timesheets;

namespace ManicTime.Client.Win.Migrator
{
    public class MigratorModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // Built by a lambda so the SQLite provider and sequence come from the container;
            // SingleInstance means consumers of SqlDocumentDatabase and DocumentDatabase share one
            // object.
            builder.Register(context => new SqlDocumentDatabase(context.Resolve<SqliteDocumentDatabaseProvider>(), context.Resolve<SqliteSequence>())).AsSelf().As<DocumentDatabase>().SingleInstance();
            builder.RegisterType<ApplicationController>().As<IApplicationController>().AsSelf();
            builder.RegisterType<DpapiStringProtector>().As<MigrationTarget>().AsSelf();

            /* Target */
            builder.RegisterType<TargetCoreDatabase>().As<ITargetCoreDatabase>().AsSelf();
            // Registrations without SingleInstance use Autofac's default lifetime, so each resolve
            // yields a fresh instance.
            builder.RegisterType<TimesheetDatabase>().As<ITimesheetDatabase>().AsSelf();
            builder.RegisterType<StatisticsDatabase>().As<IStatisticsDatabase>().AsSelf();
            builder.RegisterType<SettingsDatabase>().As<ISettingsDatabase>().AsSelf();
            builder.RegisterType<QuickBooksSettingsDatabase>().As<IQuickBooksSettingsDatabase>().AsSelf();
            builder.RegisterType<TagSourceInstanceDatabase>().As<ITagSourceInstanceDatabase>().AsSelf();
            builder.RegisterType<TagCombinationListDatabase>().As<ITagCombinationListDatabase>().AsSelf();
            builder.RegisterType<LastActiveTagDatabase>().As<ILastActiveTagDatabase>().AsSelf();
            builder.RegisterType<RecentSearchesDatabase>().As<IRecentSearchesDatabase>().AsSelf();
            // Single instance so every part of the migration reports into the same progress
            // object.
            builder.RegisterType<ProgressReport>().As<IProgressReport>().AsSelf().SingleInstance();
            // The snapshot interface is served by the GlobalAppSettings singleton registered
            // below, so both resolve to one object; the lambda runs only at resolve time, so
            // registering it first is fine.
            builder.Register(context => context.Resolve<GlobalAppSettings>() as IGlobalAppSettingsSnapshot);
            builder.RegisterType<GlobalAppSettings>().AsSelf().SingleInstance();
            builder.RegisterType<StartupServiceController>().AsSelf();
            builder.RegisterType<TempFileHandler>().AsSelf();
        }
    }

    /// <summary>
    /// Holds settings in memory and lets the dynamic-settings updater swap them in place.
    /// </summary>
    public class MigratorSettingsSource : MemorySettingsSource, IDynamicSettingsSourceUpdater
    {
        public MigratorSettingsSource(DynamicSettings settings) : base(settings)
        {
        }

        public Task UpdateAsync(DynamicSettings settings, CancellationToken cancellationToken)
        {
            // Replaces the held settings synchronously, so the returned task is already complete;
            // the cancellation token is not consulted.
            SetSettings(settings);
            return Task.FromResult(true);
        }
    }
}
