/*
 * Registers eight storage services with Autofac, each as a single instance, so every component
 * that resolves one of them shares it. SqliteSqlDatabaseProvider, SqliteDocumentDatabaseProvider
 * and SqliteSequence are registered as themselves, so consumers must depend on those concrete
 * types; the others resolve only through their interfaces.
 */
using Autofac;
using Oblatix.ManicTime.Shared.DeviceInformation;
using Shared.Storage.Databases.Sql.Timelines;
using Shared.Storage.Sqlite;
using Shared.Storage.Sqlite.DocumentDb;
using Shared.Storage.Sqlite.Sequences;
using Shared.Storage.Timelines;
using Shared.Storage.Timelines.ChangeLogs.Indexes.EntityKey;

namespace Shared.Storage
{
    /// <summary>
    /// Registers the storage services. The document database provider holds the target file, so
    /// it is one instance.
    /// </summary>
    public class StorageModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<SqliteConnectionStringFactory>().As<ISqliteConnectionStringFactory>().SingleInstance();
            builder.RegisterType<SqliteSqlDatabaseProvider>().AsSelf().SingleInstance();
            builder.RegisterType<SqliteDocumentDatabaseProvider>().AsSelf().SingleInstance();
            builder.RegisterType<SqliteSequence>().AsSelf().SingleInstance();
            builder.RegisterType<SqlTimelineDatabaseProvider>().As<ISqlTimelineDatabaseProvider>().SingleInstance();
            // TimelineService needs a SqlDocumentDatabase in its constructor, and none is
            // registered in this module, so the container has to obtain it from another
            // registration.
            builder.RegisterType<TimelineService>().As<ITimelineService>().SingleInstance();
            builder.RegisterType<ChangeLogEntityKeyIndexDatabase>().As<IChangeLogEntityKeyIndexDatabase>().SingleInstance();
            builder.RegisterType<DeviceInfoReader>().As<IDeviceInfoReader>().SingleInstance();
        }
    }
}
