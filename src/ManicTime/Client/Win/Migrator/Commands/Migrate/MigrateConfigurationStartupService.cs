/*
 * Copies the source database into a new SQLite file and then points the activity stash settings at
 * a fresh SQLite database. StartAsync builds source and target paths from the global app settings
 * and fails early if the source file is missing. It then registers a MigrateConfiguration in the
 * Autofac container and validates it before copying, with progress reported. The computed paths
 * are kept in fields because StopAsync reuses them. StopAsync moves the stash database into the
 * source folder and, when no server folder is configured, deletes the source database, so it
 * relies on StartAsync having set those fields first.
 */
using Autofac;
using Oblatix.ManicTime.Shared;
using Oblatix.ManicTime.Shared.AppSettings;
using Oblatix.ManicTime.Shared.StartupServices;
using ManicTime.Client.Win.Migrator.Infrastructure.ConsoleWriting;
using Shared.Storage.Sqlite;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate
{
    public class MigrateConfigurationStartupService : IStartupService
    {
        private const string ManicTimeSqlCeTargetDatabaseFileName = "ManicTime.sdf";
        private const string ManicTimeSqliteTargetDatabaseFileName = "ManicTimeCore.db";

        private readonly GlobalAppSettings appSettings;
        private readonly ISqliteConnectionStringFactory sqliteConnectionStringFactory;
        private readonly IContainer container;
        private readonly ProgressReport progressReport;
        private readonly TempFileHandler tempFileHandler;
        /// <summary>
        /// Set by StartAsync and read again by StopAsync.
        /// </summary>
        string sourceDatabasePath;
        string targetDatabasePath;
        private string sourceActivityStashDatabasePath;
        private string targetActivityStashDatabasePath;
        private string databasePassword;

        public MigrateConfigurationStartupService(GlobalAppSettings appSettings,
            ISqliteConnectionStringFactory sqliteConnectionStringFactory,
            IContainer container, ProgressReport progressReport, TempFileHandler tempFileHandler)
        {
            this.appSettings = appSettings;
            this.sqliteConnectionStringFactory = sqliteConnectionStringFactory;
            this.container = container;
            this.progressReport = progressReport;
            this.tempFileHandler = tempFileHandler;
        }

        public async Task<StartupServiceStartResult> StartAsync(CancellationToken cancellationToken)
        {
            var globalAppSettingsSnapshot = appSettings.Get();

            // This fallback is used only when ServerData or its FolderPath is null; an empty
            // string is kept as it is.
            const string defaultFolderPathIfNotExists = "%USERPROFILE%\\AppData\\Local\\Finkit\\ManicTimeServer\\";
            var folderPath = globalAppSettingsSnapshot.ServerData?.FolderPath;
            if (folderPath == null)
            {
                folderPath = defaultFolderPathIfNotExists;
            }

            // If folderPath is rooted, Path.Combine returns it unchanged, so an absolute
            // configured path overrides SourceDataFolder.
            sourceDatabasePath = Path.Combine(globalAppSettingsSnapshot.SourceDataFolder, folderPath);
            // The target name comes from the temp file handler with ".db" appended, see
            // GetTargetFileName.
            targetDatabasePath = Path.Combine(globalAppSettingsSnapshot.TargetDataFolder, GetTargetFileName(folderPath));
            sourceActivityStashDatabasePath = Path.Combine(globalAppSettingsSnapshot.SourceDataFolder, "ActivityStash.db");
            targetActivityStashDatabasePath = Path.Combine(globalAppSettingsSnapshot.TargetDataFolder, GetTargetFileName("ActivityStash.db"));
            // Null when ServerData, ServerConnectionSettings or Password is missing; the
            // configuration and validator receive it unchanged.
            databasePassword = globalAppSettingsSnapshot.ServerData?.ServerConnectionSettings?.Password;

            // Returns before anything is registered or copied, so a missing source leaves the
            // container and the target folder unchanged.
            if (File.Exists(sourceDatabasePath) == false)
            {
                MigratorConsoleWriter.Write(
                    new ConsoleEntry.Error($"Files {sourceDatabasePath} does not exist"));
                return StartupServiceStartResult.Failed;
            }

            var migrateConfiguration =
                new MigrateConfiguration(
                    sourceDatabasePath,
                    databasePassword);

            MigratorConsoleWriter.Write(new ConsoleEntry.Info("Checking migration configuration"));
            // Update adds the instance to the already built container, so services resolved
            // afterwards can receive this configuration.
            var containerBuilder = new ContainerBuilder();
            containerBuilder.RegisterInstance(migrateConfiguration);
            containerBuilder.Update(container);
            // Runs before the copy starts, so the copy begins only after Validate returns.
            ValidateMigrateConfiguration(migrateConfiguration, cancellationToken);

            using (new ConsoleSpinner("Migrating", null))
            {
                // Progress is measured against the source file's length in bytes.
                Action<long> progress = progressReport.CreateProgress(new FileInfo(sourceDatabasePath).Length, 2);
                if (!Directory.Exists(globalAppSettingsSnapshot.TargetDataFolder))
                {
                    Directory.CreateDirectory(globalAppSettingsSnapshot.TargetDataFolder);
                }

                // Awaited inside the spinner's using block, so the spinner stays up for the whole
                // copy.
                await MigratorProcessor
                    .CopyDataFromSqlCeToSqlite(sourceDatabasePath, targetDatabasePath, true, progress, cancellationToken)
                    .ConfigureAwait(false);
            }

            // Checked again after the copy, so a cancelled run does not go on to change settings.
            cancellationToken.ThrowIfCancellationRequested();

            // Any earlier file under the target stash name is removed, so the stash the settings
            // point at does not reuse it.
            if (File.Exists(targetActivityStashDatabasePath))
            {
                File.Delete(targetActivityStashDatabasePath);
            }

            var activityStashConnectionString =
                sqliteConnectionStringFactory.ConnectionString(targetActivityStashDatabasePath, "", true);

            // Beginning the update uses CancellationToken.None, so only the save below observes
            // cancellation.
            using (var updater = await appSettings.BeginUpdateAsync(CancellationToken.None).ConfigureAwait(false))
            {
                updater.SetValue("ActivityStash/DatabaseType", "Sqlite");
                updater.SetValue("ActivityStash/ConnectionString", activityStashConnectionString);
                await updater.SaveAsync(cancellationToken).ConfigureAwait(false);
            }

            return StartupServiceStartResult.Succeeded;
        }

        /// <summary>
        /// A new validator is built on each call from the configuration's path and password.
        /// </summary>
        private void ValidateMigrateConfiguration(MigrateConfiguration configuration, CancellationToken cancellationToken)
        {
            new MigrateConfigurationValidator(configuration.SourceDatabasePath, configuration.DatabasePassword)
                .Validate(cancellationToken);
        }

        public Task StopAsync(CancellationToken cancellationToken)
        {
            try
            {
                // Skipped while the runtime is shutting down; the finally block still runs.
                if (!Environment.HasShutdownStarted)
                {
                    var globalAppSettingsSnapshot = appSettings.Get();
                    MigratorConsoleWriter.Write(new ConsoleEntry.Info("Moving activity stash database"));
                    // Moves the stash built under the temp target name into the source folder as
                    // ActivityStash.db; the two-argument File.Move throws if the destination
                    // already exists.
                    File.Move(targetActivityStashDatabasePath, sourceActivityStashDatabasePath);
                    // The source database is deleted only when the configured server folder path
                    // is null or empty.
                    if (string.IsNullOrEmpty(globalAppSettingsSnapshot.ServerData?.FolderPath))
                    {
                        MigratorConsoleWriter.Write(new ConsoleEntry.Info("Deleting source database"));
                        File.Delete(sourceDatabasePath);
                    }
                    MigratorConsoleWriter.Write(new ConsoleEntry.Info("Migration finished"));
                }
            }
            finally
            {
                // Progress reporting is disposed on every stop, including during shutdown or a
                // failed move.
                progressReport.Dispose();
            }

            // Returns an already completed task because the work above is synchronous.
            return Task.FromResult(true);
        }

        private string GetTargetFileName(string fileName)
        {
            // For example, "ActivityStash.db" becomes the handler's temp name for it with ".db"
            // appended.
            return tempFileHandler.GetTempFileName(fileName) + ".db";
        }
    }
}
