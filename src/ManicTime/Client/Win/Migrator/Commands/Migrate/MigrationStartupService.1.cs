using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Oblatix.ManicTime.Shared;
using Oblatix.ManicTime.Shared.StartupServices;
using ManicTime.Client.Win.Migrator.Commands.Migrate;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Server;
using ManicTime.Client.Win.Migrator.Infrastructure;
using Shared.Storage;
using Shared.Storage.Timelines.ChangeLogs;
using Shared.Storage.Timelines.ChangeLogs.Schema;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate;

internal partial class MigrationStartupService : IStartupService
{
    /// <summary>
    /// The request is reassigned with the result of With rather than changed in place, which is why
    /// it is passed by ref.
    /// </summary>
    private void LoadSourceSettings(ref DynamicSettings request, CancellationToken cancellationToken)
    {
        using var _ = ApplicationConfigurator.Log.LogOperation();

        var lastId = this.sourceReader.GetLastEvaluatedDocumentOrComputerUsageId(cancellationToken);
        // A missing or zero id means no documents or computer-usage row has been evaluated yet, so
        // the request is left as it came in.
        if (lastId == null || lastId == 0)
            return;

        request = request.With(DynamicSettingKeys.CoreMigratorSourceChangeLogLastEvaluatedId, lastId.Value);
    }

    private void MigrateServerSettings(MigrationInfo migrationInfo, ref DynamicSettings serverSettings, CancellationToken cancellationToken)
    {
        using var _ = ApplicationConfigurator.Log.LogOperation();

        var getSettingsResult = GetServerAppDynamicSettings(this.sourceReader, this.startupContext, migrationInfo, cancellationToken);

        var lastEvaluatedId = getSettingsResult.Item1;
        var serverAppSettings = getSettingsResult.Item2;
        // With no server settings, neither the last evaluated id nor any server setting key is
        // written.
        if (!serverAppSettings.Any())
            return;

        // The last evaluated id is recorded on the migration info before the server settings are
        // written.
        migrationInfo.SetServerSettingsLastEvaluatedId(lastEvaluatedId);

        // First throws when no element matches, even though the list is not empty.
        var item = serverAppSettings.First(DelegateCache.Instance.IsServerSettingsMissing);
        // Except works as a set difference, so duplicates of the chosen item and repeated entries
        // are dropped too. For example, [a, b, b, a] minus a gives [b].
        var items = serverAppSettings.Except(new[] { item }).ToArray();

        serverSettings = serverSettings.With(DynamicSettingKeys.ServerGoogleCalendarReproductionId, item);
        serverSettings = serverSettings.With(DynamicSettingKeys.ServerRescueTimeLastEvaluatedId, items);
    }

    /// <summary>
    /// Only the document and computer-usage schemas produce changes. Any other schema name gives an
    /// empty array.
    /// </summary>
    private Change[] ReadChangeLogsBySchema(string schemaName, ChangeLogSchema changeLogSchema, Dictionary<int, int> migratedIdsCore, Dictionary<int, int> migratedIdsCoreHistory, Dictionary<int, string> namesById, Dictionary<string, int> idsByName, CancellationToken cancellationToken)
    {
        var context = new ChangeLogContext();
        context.knownIds = migratedIdsCore;

        using var _ = ApplicationConfigurator.Log.LogOperation();

        if (schemaName == ChangeLogSchemas.Document.Definition.Name)
        {
            var folderContext = new DocumentFolderContext();
            var folderKeys = new[] { DocumentFolderKeys.WebSites, DocumentFolderKeys.Files };

            // ToDictionary throws if two source folders share the same key.
            folderContext.folders = this.sourceReader.GetSourceFolders(folderKeys, cancellationToken).ToDictionary(DelegateCache.Instance.FolderSortValue);

            var nonExistingFolders = folderKeys
                .Where(folderContext.AllFoldersNamed)
                .Select(DocumentFolderKeys.GetDisplayKeyFromKeyHash)
                .ToArray();

            // All missing folders are reported in one exception, and no changes are built when any
            // folder is missing.
            if (nonExistingFolders.Any())
                throw new CoreMigratorException($"Non-existing documents folders {String.Join(", ", nonExistingFolders)}.");

            var changes = new List<Change>();

            // The random sequence starts as null and the counter as zero. Both are passed by ref,
            // so each folder call continues from the values left by the previous one.
            RandomSequence random = null;
            var processedProcessesIdsCount = 0;

            foreach (var sourceFolder in folderKeys.Select(folderContext.FindFolder))
            {
                TryMigrateFolder(
                    schemaName,

                    sourceFolder.Id,

                    context.knownIds,

                    folderContext.folders,

                    changes,

                    ref random,

                    ref processedProcessesIdsCount
                );
            }

            return changes.ToArray();
        }

        if (schemaName == ChangeLogSchemas.ComputerUsage.Definition.Name)
        {
            var groupContext = new ComputerUsageContext();
            var groupKeys = new[] { ComputerUsageKeys.Active, ComputerUsageKeys.Away, ComputerUsageKeys.SessionLocked, ComputerUsageKeys.PowerOff };

            // ToDictionary throws if two source groups share the same key.
            groupContext.Groups = this.sourceReader.GetSourceGroups(groupKeys, cancellationToken).ToDictionary(DelegateCache.Instance.GroupSortValue);

            var nonExistingGroups = groupKeys
                .Where(groupContext.AllGroupsNamed)
                .Select(ComputerUsageKeys.GetDisplayKeyFromKeyHash)
                .ToArray();

            // All missing groups are reported together before any change is built.
            if (nonExistingGroups.Any())
                throw new CoreMigratorException($"Non-existing computer usage groups {String.Join(", ", nonExistingGroups)}.");

            var changes = new List<Change>();

            RandomSequence random = null;
            var processedProcessesIdsCount = 0;

            // Only distinct folder ids already present in the known id mapping are loaded, so each
            // is read once.
            var cachedSourceFolderIds = groupContext.Groups.Values
                .Where(DelegateCache.Instance.GroupHasValueCheck)
                .Select(DelegateCache.Instance.GroupOrderValue)
                .Distinct()
                .Where(context.ContainsId)
                .ToArray();
            var cachedSourceFolders = new Dictionary<int, SourceFolder>();

            // The source reader is skipped when there is nothing to load, and the dictionary stays
            // empty.
            if (cachedSourceFolderIds.Any())
                cachedSourceFolders.AddRange(this.sourceReader.GetSourceFolders(cachedSourceFolderIds, cancellationToken).ToDictionary(DelegateCache.Instance.FolderOrderValue));

            foreach (var sourceGroup in groupKeys.Select(groupContext.FindGroupByName))
            {
                TryMigrateGroup(
                    schemaName,

                    changeLogSchema,

                    sourceGroup.Id,

                    context.knownIds,

                    migratedIdsCoreHistory,

                    namesById,

                    groupContext.Groups,

                    cachedSourceFolders,

                    changes,

                    idsByName,

                    ref random,

                    ref processedProcessesIdsCount
                );
            }

            return changes.ToArray();
        }

        return Array.Empty<Change>();
    }

    /// <summary>
    /// The random sequence and count arrive by value. Updates made through ref inside this method
    /// stay local and never reach the caller.
    /// </summary>
    private Change[] ReadChangeLogsByFolder(string timelineHash, int lastEvaluatedChangeLogId, Dictionary<int, int> evaluatedObjectIdMapping, RandomSequence random, int processedProcessesIdsCount, CancellationToken cancellationToken)
    {
        var folderContext = new FolderContext();
        folderContext.KeysById = evaluatedObjectIdMapping;

        using var _ = ApplicationConfigurator.Log.LogOperation();

        var changeContext = new FolderChangeContext();
        var sourceFolders = this.sourceReader.GetSourceTimeline(lastEvaluatedChangeLogId, cancellationToken).ToArray();

        changeContext.FolderIds = sourceFolders
            .Select(DelegateCache.Instance.FolderRankValue)
            .Distinct()
            .Where(folderContext.ContainsKey)
            .ToArray();

        // If none of the timeline's folders has a mapped id, nothing is migrated.
        if (!changeContext.FolderIds.Any())
            return Array.Empty<Change>();

        var changes = new List<Change>();

        foreach (var sourceFolder in sourceFolders)
        {
            TryMigrateFolder(
                timelineHash,

                sourceFolder.Id,

                folderContext.KeysById,

                sourceFolders.Where(changeContext.IsFolderIncluded).ToDictionary(DelegateCache.Instance.GetFolderId),

                changes,

                ref random,

                ref processedProcessesIdsCount
            );
        }

        return changes.ToArray();
    }
}
