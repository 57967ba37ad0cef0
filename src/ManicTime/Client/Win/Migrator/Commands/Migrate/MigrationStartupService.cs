/*
 * Sets up a data migration: the constructor opens an SQL database under the configured data
 * directory and a separate reader over the source database, and keeps the target stores it
 * receives. Two helpers copy tag shortcuts and pinned tags from the source into a DynamicSettings
 * value passed by reference. Each reads through the shared source reader and replaces the caller's
 * settings only when the source yields something. A caller can therefore pass one settings value
 * through both and store the result once.
 */
#nullable enable
using System.IO;
using System.Linq;
using System.Threading;
using Oblatix.ManicTime.Shared;
using Oblatix.ManicTime.Shared.AppSettings;
using Oblatix.ManicTime.Shared.DeviceInformation;
using Oblatix.ManicTime.Shared.StartupServices;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.ActiveTag;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Core;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.PinnedTags;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.RecentSearch;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Statistics;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagShortcuts;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagSource;
using Shared.Storage.AppSettings;
using Shared.Storage.Databases.Sql;
using Shared.Storage.QuickBooksSettings;
using Shared.Storage.Sqlite;
using Shared.Storage.Timelines;
using Shared.Storage.Timelines.ChangeLogs.Indexes.EntityKey;
using Shared.Storage.Timesheets;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate
{
  /// <summary>
  /// The startup service that migrates data from the source database to the target.
  /// </summary>
  internal partial class MigrationStartupService : IStartupService
  {
    private const double CompletionPercent = 95;

    private readonly TargetCoreDatabase targetCoreDatabase;
    private readonly IDeviceInfoReader deviceInfoReader;
    private readonly ISqlDatabase sqlDatabase;
    private readonly ITimelineService timelineService;
    private readonly IChangeLogEntityKeyIndexDatabase changeLogEntityKeyIndex;
    private readonly GlobalAppSettings globalAppSettings;
    private readonly ProgressReport progressReport;
    private readonly StatisticsDatabase statisticsDatabase;
    private readonly TimesheetDatabase timesheetDatabase;
    private readonly LastActiveTagDatabase lastActiveTagDatabase;
    private readonly RecentSearchesDatabase recentSearchesDatabase;
    private readonly QuickBooksSettingsDatabase quickBooksSettingsDatabase;
    private readonly SettingsDatabase settingsDatabase;
    private readonly TagSourceInstanceDatabase tagSourceInstanceDatabase;
    private readonly TagCombinationListDatabase tagCombinationListDatabase;
    private readonly MigrationTarget migrationTarget;
    private readonly SourceDatabaseReader sourceReader;

    public MigrationStartupService(
      MigrateConfiguration migrateConfiguration,
      SqliteSqlDatabaseProvider sqliteSqlDatabaseProvider,
      TargetCoreDatabase targetCore,
      IDeviceInfoReader deviceInfoReader,
      ITimelineService timelineService,
      IChangeLogEntityKeyIndexDatabase entityKeyIndex,
      GlobalAppSettings settings,
      ProgressReport progressReport,
      StatisticsDatabase statisticsDatabase,
      TimesheetDatabase timesheetDatabase,
      LastActiveTagDatabase lastActiveTagDatabase,
      RecentSearchesDatabase recentSearchesDatabase,
      QuickBooksSettingsDatabase quickBooksSettingsDatabase,
      SettingsDatabase settingsDatabase,
      TagSourceInstanceDatabase tagSourceInstanceDatabase,
      TagCombinationListDatabase tagCombinationListDatabase,
      MigrationTarget migrationTarget)
    {
      this.targetCoreDatabase = targetCore;
      this.deviceInfoReader = deviceInfoReader;
      // The data directory is read once, from the current settings snapshot, so a later change to
      // DataDir does not move this database. If SourceDatabaseName is a rooted path, Path.Combine
      // drops the data directory and uses that path alone.
      this.sqlDatabase = sqliteSqlDatabaseProvider.CreateSqlDatabase(
        Path.Combine(
          settings.Snapshot.Get<string>(GlobalAppSettingNames.DataDir),
          migrateConfiguration.SourceDatabaseName));
      this.timelineService = timelineService;
      this.changeLogEntityKeyIndex = entityKeyIndex;
      this.globalAppSettings = settings;
      this.progressReport = progressReport;
      this.statisticsDatabase = statisticsDatabase;
      this.timesheetDatabase = timesheetDatabase;
      this.lastActiveTagDatabase = lastActiveTagDatabase;
      this.recentSearchesDatabase = recentSearchesDatabase;
      this.quickBooksSettingsDatabase = quickBooksSettingsDatabase;
      this.settingsDatabase = settingsDatabase;
      this.tagSourceInstanceDatabase = tagSourceInstanceDatabase;
      this.tagCombinationListDatabase = tagCombinationListDatabase;
      this.migrationTarget = migrationTarget;

      // The reader is built from the configuration's own path and password, not from the data
      // directory combination above. Every Load helper reads through this one instance.
      this.sourceReader = new SourceDatabaseReader(migrateConfiguration.SourceDatabasePath, migrateConfiguration.DatabasePassword);
    }

    /// <summary>
    /// DynamicSettings.Set returns a new value rather than changing the existing one, so the result
    /// is written back through the ref parameter for the caller to see. If nothing converts, the
    /// caller's existing TagShortcuts setting stays as it was.
    /// </summary>
    private void LoadTagShortcuts(ref DynamicSettings dynamicSettings, CancellationToken cancellationToken)
    {
      // The using declaration disposes the scope when the method returns, so the timing covers
      // both the conversion and the settings update.
      using var timingScope = new TimingScope(nameof(this.LoadTagShortcuts), null);
      var migratingTagShortcuts = TagShortcutConverter.ConvertTagShortcuts(this.sourceReader, cancellationToken);
      // An empty sequence is skipped, so a source with no shortcuts never replaces existing ones
      // with an empty list.
      if (migratingTagShortcuts.Any())
      {
        dynamicSettings = dynamicSettings.Set(GlobalAppSettingNames.TagShortcuts, migratingTagShortcuts);
      }
    }

    /// <summary>
    /// Works like LoadTagShortcuts, but the guard here is only a null check.
    /// </summary>
    private void LoadPinnedTags(ref DynamicSettings dynamicSettings, CancellationToken cancellationToken)
    {
      using var timingScope = new TimingScope(nameof(this.LoadPinnedTags), null);
      var migratingPinnedTags = PinnedTagMapper.GetPinnedTags(this.sourceReader, cancellationToken);
      // Unlike the Any() check for shortcuts, a non-null but empty result still passes this test
      // and overwrites PinnedTags with an empty value.
      if (migratingPinnedTags != null)
      {
        dynamicSettings = dynamicSettings.Set(GlobalAppSettingNames.PinnedTags, migratingPinnedTags);
      }
    }
  }
}
