/*
 * Reads migration state from the source database and turns it into settings and change lists for
 * the target. LoadSourceSettings and MigrateServerSettings reassign the caller's DynamicSettings
 * through ref with the result of With, and only when the source has something to carry over.
 * ReadChangeLogsBySchema and ReadChangeLogsByFolder look up the source folders or groups a
 * timeline needs and hand each one to TryMigrateFolder or TryMigrateGroup, which append to a
 * shared change list. Within one call, a single random sequence and change counter are passed by
 * ref to every item, so their updates carry from one item to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Oblatix.ManicTime.Shared;
using Oblatix.ManicTime.Shared.Helpers;
using Oblatix.ManicTime.Shared.StartupServices;
using ManicTime.Client.Win.Migrator.Commands.Migrate;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Server;
using ManicTime.Client.Win.Migrator.Infrastructure;
using Shared.Storage;
using Shared.Storage.Timelines.ChangeLogs;
using Shared.Storage.Timelines.ChangeLogs.Schema;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate;

internal partial class MigrationStartupService : IStartupService
{
    private void LoadSourceSettings(ref DynamicSettings request, CancellationToken cancellationToken)
    {
        // The disposable returned by LogOperation is held until the method returns, so the logged
        // operation covers the whole body.
        using var _ = ApplicationConfigurator.Log.LogOperation();

        var lastId = this.sourceReader.GetSequenceValue(DynamicSettingKeys.CoreMigratorSourceChangeLogLastEvaluatedId, cancellationToken);
        // A missing value and zero are treated alike, and request keeps whatever it already had
        // for this key.
        if (lastId == null || lastId == 0)
            return;

        request = request.With(DynamicSettingKeys.CoreMigratorSourceChangeLogLastEvaluatedId, lastId.Value);
    }

    private void MigrateServerSettings(MigrationInfo migrationInfo, ref DynamicSettings serverSettings, CancellationToken cancellationToken)
    {
        using var _ = ApplicationConfigurator.Log.LogOperation();

        var getSettingsResult = GetServerAppDynamicSettings(this.sourceReader, this.migrationTarget, migrationInfo, cancellationToken);

        var lastEvaluatedId = getSettingsResult.Item1;
        var serverAppSettings = getSettingsResult.Item2;
        // With no source servers, migrationInfo and serverSettings stay unchanged, and the First
        // call below is never reached with an empty list.
        if (!serverAppSettings.Any())
            return;

        migrationInfo.SetServerSettingsLastEvaluatedId(lastEvaluatedId);

        // First throws if no server has the primary source id, so the primary server must be among
        // the servers read from the source.
        var primaryServer = serverAppSettings.First(s => s.ServerId == migrationInfo.PrimarySourceServerId);
        // Every remaining server goes into a separate array, in the order GetServers returned
        // them, and is stored under its own key below.
        var otherServers = serverAppSettings.Except(new[] { primaryServer }).ToArray();

        serverSettings = serverSettings.With(DynamicSettingKeys.ServerGoogleCalendarReproductionId, primaryServer);
        serverSettings = serverSettings.With(DynamicSettingKeys.ServerRescueTimeLastEvaluatedId, otherServers);
    }

    private Change[] ReadChangeLogsBySchema(string schemaName, ChangeLogSchema changeLogSchema, Dictionary<int, int> folderIds, Dictionary<int, int> groupIds, Dictionary<int, string> namesById, Dictionary<string, int> idsByName, CancellationToken cancellationToken)
    {
        using var _ = ApplicationConfigurator.Log.LogOperation();

        // Document change logs require both the web sites and the files folders to exist in the
        // source.
        if (schemaName == ChangeLogSchemas.Document.Definition.Name)
        {
            var folderKeys = new[] { DocumentFolderKeys.WebSites, DocumentFolderKeys.Files };

            var folders = this.sourceReader.GetFolders(folderKeys, cancellationToken).ToDictionary(f => f.FolderId);

            // Each folder key without a matching folder is turned into its display form, so one
            // exception can name all of the missing folders before any change is built.
            var nonExistingFolders = folderKeys
                .Where(key => !folders.Values.Any(f => f.Key == key))
                .Select(DocumentFolderKeys.GetDisplayKeyFromKeyHash)
                .ToArray();

            if (nonExistingFolders.Any())
                throw new CoreMigratorException($"Non-existing documents folders {String.Join(", ", nonExistingFolders)}.");

            var changes = new List<Change>();

            // The sequence starts as null and the counter at zero, and TryMigrateFolder receives
            // both by ref, so any update it makes carries into the next folder.
            RandomSequence random = null;
            var changeId = 0;

            // Folders are handled in folderKeys order, web sites before files, taking the first
            // folder found for each key.
            foreach (var sourceFolder in folderKeys.Select(key => folders.Values.First(f => f.Key == key)))
            {
                TryMigrateFolder(
                    schemaName,

                    sourceFolder.FolderId,

                    folderIds,

                    folders,

                    changes,

                    ref random,

                    ref changeId
                );
            }

            return changes.ToArray();
        }

        if (schemaName == ChangeLogSchemas.ComputerUsage.Definition.Name)
        {
            // All four computer usage groups must exist, and they are checked the same way as the
            // document folders above.
            var groupKeys = new[] { ComputerUsageKeys.Active, ComputerUsageKeys.Away, ComputerUsageKeys.SessionLocked, ComputerUsageKeys.PowerOff };

            var groups = this.sourceReader.GetGroups(groupKeys, cancellationToken).ToDictionary(g => g.GroupId);

            var nonExistingGroups = groupKeys
                .Where(key => !groups.Values.Any(g => g.Key == key))
                .Select(ComputerUsageKeys.GetDisplayKeyFromKeyHash)
                .ToArray();

            if (nonExistingGroups.Any())
                throw new CoreMigratorException($"Non-existing computer usage groups {String.Join(", ", nonExistingGroups)}.");

            var changes = new List<Change>();

            RandomSequence random = null;
            var changeId = 0;

            // Only folders that the groups point to and that already have a mapped target id are
            // loaded, each once. For example, groups with folder ids 4, 4 and 9, where only 4 is
            // mapped, load just folder 4.
            var cachedSourceFolderIds = groups.Values
                .Where(g => g.FolderId.HasValue)
                .Select(g => g.FolderId.Value)
                .Distinct()
                .Where(folderIds.ContainsKey)
                .ToArray();
            var cachedSourceFolders = new Dictionary<int, SourceFolder>();

            // The read is skipped when no group folder is mapped, and TryMigrateGroup then gets an
            // empty cache.
            if (cachedSourceFolderIds.Any())
                cachedSourceFolders.AddRange(this.sourceReader.GetFolders(cachedSourceFolderIds, cancellationToken).ToDictionary(f => f.FolderId));

            // Groups are handled in groupKeys order, taking the first group found for each key.
            foreach (var sourceGroup in groupKeys.Select(key => groups.Values.First(g => g.Key == key)))
            {
                TryMigrateGroup(
                    schemaName,

                    changeLogSchema,

                    sourceGroup.GroupId,

                    folderIds,

                    groupIds,

                    namesById,

                    groups,

                    cachedSourceFolders,

                    changes,

                    idsByName,

                    ref random,

                    ref changeId
                );
            }

            return changes.ToArray();
        }

        // Any other schema name yields no changes.
        return Array.Empty<Change>();
    }

    /// <summary>
    /// The random sequence and change id arrive by value. Updates made through ref inside this method
    /// stay local and never reach the caller.
    /// </summary>
    private Change[] ReadChangeLogsByFolder(string timelineKey, int timelineId, Dictionary<int, int> folderIds, RandomSequence random, int changeId, CancellationToken cancellationToken)
    {
        using var _ = ApplicationConfigurator.Log.LogOperation();

        var sourceFolders = this.sourceReader.GetFolders(timelineId, cancellationToken).ToArray();

        // For example, a timeline with folders 5 and 7, where only 7 is in folderIds, gives a
        // mapped set of just 7.
        var mappedFolderIds = sourceFolders
            .Select(f => f.FolderId)
            .Distinct()
            .Where(folderIds.ContainsKey)
            .ToArray();

        // If none of the timeline's folders already has a mapped id, no changes are produced at
        // all.
        if (!mappedFolderIds.Any())
            return Array.Empty<Change>();

        var changes = new List<Change>();

        foreach (var sourceFolder in sourceFolders)
        {
            TryMigrateFolder(
                timelineKey,

                sourceFolder.FolderId,

                folderIds,

                // Folders that already have a mapped id are left out, so each is added to the map once.
                sourceFolders.Where(f => !mappedFolderIds.Contains(f.FolderId)).ToDictionary(f => f.FolderId),

                changes,

                ref random,

                ref changeId
            );
        }

        return changes.ToArray();
    }

    /// <summary>
    /// Returns the highest source server id (null without servers) and the source servers, each
    /// with its password protected for the current user.
    /// </summary>
    private static Tuple<int?, SourceServer[]> GetServerAppDynamicSettings(SourceDatabaseReader sourceReader, MigrationTarget migrationTarget, MigrationInfo migrationInfo, CancellationToken cancellationToken)
    {
        var servers = sourceReader.GetServers(cancellationToken).ToArray();
        foreach (var server in servers)
            server.Password = string.IsNullOrEmpty(server.Password) ? server.Password : migrationTarget.Protect(server.Password);

        // Max is only called on a non-empty array. For example, ids 3 and 8 give 8, and no servers
        // give null.
        return Tuple.Create(servers.Any() ? servers.Max(s => s.ServerId) : (int?)null, servers);
    }
}
