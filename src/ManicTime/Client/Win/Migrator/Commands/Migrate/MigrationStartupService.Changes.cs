/*
 * Turns a batch of source activities into creation changes for a change log. Before creating
 * anything, it reads the referenced group lists, groups and folders in three bulk reads. It then
 * walks the activities and creates any missing folder, group and group list ahead of the activity
 * that needs it. The caller owns the id maps (source id to new entity id) and the key maps. These
 * are filled in place, so entities mapped in an earlier batch are reused instead of created again.
 * Every new change moves the random sequence forward and raises the change id by one.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Oblatix.ManicTime.Shared.Helpers;
using Newtonsoft.Json;
using Oblatix.ManicTime.Shared.StartupServices;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using Shared.Storage;
using Shared.Storage.Timelines.ChangeLogs;
using Shared.Storage.Timelines.ChangeLogs.Indexes.EntityKey;
using Shared.Storage.Timelines.ChangeLogs.Schema;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate;
#endregion


internal partial class MigrationStartupService : IStartupService
{
    #region Methods

    /// <summary>
    /// Returns the changes in creation order, each dependency ahead of what refers to it. For
    /// example, with changeId 10 and an activity in group list 9 with groups [4,5] and no folders,
    /// groups 4 and 5 become entities 11 and 12. The group list becomes 13 and the activity 14.
    /// </summary>
    private Change[] BuildChanges(
        string deviceId,
        ChangeLogSchema schema,
        SourceActivity[] sourceActivities,
        Dictionary<int, int> folderIds,
        Dictionary<int, int> groupIds,
        Dictionary<int, int> groupListIds,
        Dictionary<int, string> applicationPaths,
        Dictionary<string, int> groupKeys,
        Dictionary<string, int> groupListKeys,
        Dictionary<int, int> activityIds,
        RandomSequence randomSequence,
        int changeId,
        CancellationToken cancellationToken)
    {
        // Cancellation is checked only before and between the three bulk reads; the per-activity
        // loop below runs to the end once started.
        cancellationToken.ThrowIfCancellationRequested();

        // Load source group lists, groups and folders
        var activityGroupListIds = sourceActivities
            .Where(a => a.GroupListId.HasValue)
            .Select(a => a.GroupListId.Value)
            .Distinct()
            .Where(id => !groupListIds.ContainsKey(id))
            .ToArray();
        // Keyed by source id; Dictionary.Add throws if the reader returns the same id twice.
        var sourceGroupLists = new Dictionary<int, SourceGroupList>();
        if (activityGroupListIds.Any())
        {
            sourceReader
                .ReadGroupLists(activityGroupListIds, cancellationToken)
                .Each(groupList => sourceGroupLists.Add(groupList.GroupListId, groupList));

            var missingSourceGroupLists = activityGroupListIds
                .Where(id => !sourceGroupLists.ContainsKey(id))
                .ToArray();
            if (missingSourceGroupLists.Any())
            {
                // Missing ones are only logged; activities pointing at them are later skipped,
                // because TryMigrateGroupList finds them neither read nor mapped.
                InfoLogger.Info(
                    $"Unexpected missing activity group lists: {string.Join(",", missingSourceGroupLists)}.");
            }
        }
        cancellationToken.ThrowIfCancellationRequested();

        // Member groups of the lists just read are added here, so TryMigrateGroupList can find
        // every member in sourceGroups.
        var activityGroupIds = sourceActivities
            .Where(a => a.GroupId.HasValue)
            .Select(a => a.GroupId.Value)
            .Concat(sourceGroupLists.Values.SelectMany(gl => gl.GroupIds))
            .Distinct()
            .Where(id => !groupIds.ContainsKey(id))
            .ToArray();
        var sourceGroups = new Dictionary<int, SourceGroup>();
        if (activityGroupIds.Any())
        {
            sourceReader
                .ReadGroupsWithStatements(activityGroupIds, cancellationToken)
                .Each(group => sourceGroups.Add(group.GroupId, group));

            var missingSourceGroups = activityGroupIds
                .Where(id => !sourceGroups.ContainsKey(id))
                .ToArray();
            if (missingSourceGroups.Any())
            {
                InfoLogger.Info(
                    $"Unexpected missing group lists: {string.Join(",", missingSourceGroups)}.");
            }
        }
        cancellationToken.ThrowIfCancellationRequested();

        // Only groups read in this batch need folders; groups mapped in earlier batches already
        // point at migrated folders.
        var groupFolderIds = sourceGroups.Values
            .Where(g => g != null)
            .Where(g => g.FolderId.HasValue)
            .Select(g => g.FolderId.Value)
            .Distinct()
            .Where(id => !folderIds.ContainsKey(id))
            .ToArray();
        var sourceFolders = new Dictionary<int, SourceFolder>();
        if (groupFolderIds.Any())
        {
            sourceReader
                .GetFolders(groupFolderIds, cancellationToken)
                .Each(folder => sourceFolders.Add(folder.FolderId, folder));

            var missingSourceFolders = groupFolderIds
                .Where(id => !sourceFolders.ContainsKey(id))
                .ToArray();
            if (missingSourceFolders.Any())
            {
                InfoLogger.Info(
                    $"Unexpected missing folders: {string.Join(",", missingSourceFolders)}.");
            }
        }

        var changeLogs = new List<Change>();

        // A failed group or group list migration skips just that activity; changes already added
        // for its dependencies stay in the list.
        foreach (var sourceActivity in sourceActivities)
        {
            var groupId = sourceActivity.GroupId;
            if (groupId.HasValue)
            {
                if (!TryMigrateGroup(
                    deviceId,
                    schema,
                    groupId.Value,
                    folderIds,
                    groupIds,
                    applicationPaths,
                    sourceGroups,
                    sourceFolders,
                    changeLogs,
                    groupKeys,
                    ref randomSequence,
                    ref changeId))
                    continue;
            }
            var groupListId = sourceActivity.GroupListId;
            if (groupListId.HasValue)
            {
                if (!TryMigrateGroupList(
                    deviceId,
                    schema,
                    groupListId.Value,
                    folderIds,
                    groupIds,
                    groupListIds,
                    applicationPaths,
                    sourceGroupLists,
                    sourceGroups,
                    sourceFolders,
                    changeLogs,
                    groupKeys,
                    groupListKeys,
                    ref randomSequence,
                    ref changeId))
                    continue;
            }

            // Activity change
            var activityValues = CreateActivityValues(
                deviceId,
                sourceActivity,
                applicationPaths,
                groupIds,
                groupListIds,
                activityIds);
            if (activityValues == null)
                continue;

            // The sequence and id advance only for a change that is actually created, so ids stay
            // consecutive across all entity types.
            randomSequence = randomSequence.Next();
            ++changeId;
            var activityChange = CreateEntityChange(
                randomSequence,
                EntityTypes.Activity,
                changeId,
                activityValues);
            changeLogs.Add(activityChange);

            // Only under the Application schema are new activity ids remembered, so that later
            // activities can have related activity ids in their text data mapped by
            // CreateActivityValues.
            if (schema.Name == ChangeLogSchemas.Application.Name)
            {
                activityIds.Add(sourceActivity.ActivityId, activityChange.EntityId);
            }
        }

        return changeLogs.ToArray();
    }

    /// <summary>
    /// Returns true when the group list is mapped, either just now, by reuse of an equal list, or
    /// in an earlier batch. Returns false when it or one of its groups cannot be migrated.
    /// </summary>
    private bool TryMigrateGroupList(
        string deviceId,
        ChangeLogSchema schema,
        int groupListId,
        Dictionary<int, int> folderIds,
        Dictionary<int, int> groupIds,
        Dictionary<int, int> groupListIds,
        Dictionary<int, string> applicationPaths,
        Dictionary<int, SourceGroupList> sourceGroupLists,
        Dictionary<int, SourceGroup> sourceGroups,
        Dictionary<int, SourceFolder> sourceFolders,
        List<Change> changeLogs,
        Dictionary<string, int> groupKeys,
        Dictionary<string, int> groupListKeys,
        ref RandomSequence randomSequence,
        ref int changeId)
    {
        SourceGroupList sourceGroupList;
        if (!sourceGroupLists.TryGetValue(groupListId, out sourceGroupList))
        {
            // Not loaded here means it was either migrated earlier (true) or absent from the
            // source (false).
            return groupListIds.ContainsKey(groupListId);
        }

        // Members migrate in list order; the first failure aborts the list, but members created
        // before it keep their changes and mappings.
        foreach (var groupId in sourceGroupList.GroupIds)
        {
            if (!TryMigrateGroup(
                deviceId,
                schema,
                groupId,
                folderIds,
                groupIds,
                applicationPaths,
                sourceGroups,
                sourceFolders,
                changeLogs,
                groupKeys,
                ref randomSequence,
                ref changeId))
            {
                return false;
            }
        }

        var values = CreateGroupListValues(sourceGroupList, groupIds);
        // The key is the new member ids joined in list order, so the same groups in a different
        // order give a different key.
        var key = string.Join(
            StringLookup.Get(27786),
            values.GetValue<int[]>(schema.Entities[EntityTypes.GroupList].KeyField));

        // Reuse a group list that was already saved with the same key
        if (groupListKeys.ContainsKey(key))
        {
            var existingId = groupListKeys[key];
            // Removing the source entry makes later activities with this list take the early
            // branch and return true from groupListIds.
            sourceGroupLists.Remove(sourceGroupList.GroupListId);
            groupListIds.Add(sourceGroupList.GroupListId, existingId);
            return true;
        }

        randomSequence = randomSequence.Next();
        ++changeId;
        var change = CreateEntityChange(randomSequence, EntityTypes.GroupList, changeId, values);
        changeLogs.Add(change);
        groupListKeys.Add(key, change.EntityId);
        sourceGroupLists.Remove(sourceGroupList.GroupListId);
        groupListIds.Add(sourceGroupList.GroupListId, change.EntityId);
        return true;
    }

    /// <summary>
    /// Creates the folder change and records the new id. It returns false only when the folder was
    /// neither read in this batch nor mapped before.
    /// </summary>
    private static bool TryMigrateFolder(
        string deviceId,
        int folderId,
        Dictionary<int, int> folderIds,
        Dictionary<int, SourceFolder> sourceFolders,
        List<Change> changeLogs,
        ref RandomSequence randomSequence,
        ref int changeId)
    {
        SourceFolder sourceFolder;
        if (!sourceFolders.TryGetValue(folderId, out sourceFolder))
        {
            return folderIds.ContainsKey(folderId);
        }

        randomSequence = randomSequence.Next();
        ++changeId;
        var change = CreateEntityChange(
            randomSequence,
            EntityTypes.Folder,
            changeId,
            CreateFolderValues(deviceId, sourceFolder));
        changeLogs.Add(change);
        // Removing the entry keeps a folder shared by several groups from being created twice.
        sourceFolders.Remove(sourceFolder.FolderId);
        folderIds.Add(sourceFolder.FolderId, change.EntityId);
        return true;
    }

    /// <summary>
    /// Returns null for entity types whose schema has no key field. Otherwise the key holds the
    /// hashed key value, the change's track timestamp and the entity id.
    /// </summary>
    public static EntityKeyItem CreateEntityKey(Change change, ChangeLogSchema schema)
    {
        var keyField = schema.Entities[change.EntityType].KeyField;
        if (keyField == null)
        {
            return null;
        }
        return new EntityKeyItem(
            change.EntityType,
            FormatValue(change.Values.GetValue<object>(keyField)),
            change.Track.Timestamp,
            change.EntityId);
    }

    /// <summary>
    /// Strings are hashed as they are; other values are JSON-serialized first, so an int array
    /// {3,7} is hashed as "[3,7]".
    /// </summary>
    private static string FormatValue(object value) => KeyHashHelper.ComputeHashFor(value as string ?? JsonConvert.SerializeObject(value));

    private static bool TryMigrateGroup(
        string deviceId,
        ChangeLogSchema schema,
        int groupId,
        Dictionary<int, int> folderIds,
        Dictionary<int, int> groupIds,
        Dictionary<int, string> applicationPaths,
        Dictionary<int, SourceGroup> sourceGroups,
        Dictionary<int, SourceFolder> sourceFolders,
        List<Change> changeLogs,
        Dictionary<string, int> groupKeys,
        ref RandomSequence randomSequence,
        ref int changeId)
    {
        SourceGroup sourceGroup;
        if (!sourceGroups.TryGetValue(groupId, out sourceGroup))
        {
            // Same rule as for folders: true only when an earlier batch already mapped the group.
            return groupIds.ContainsKey(groupId);
        }

        // The folder goes first, because the group's values hold the folder's new id.
        var folderId = sourceGroup.FolderId;
        // Folder migration is attempted only when the folder is not mapped yet; a folder that
        // cannot be migrated fails the group too.
        if (folderId.HasValue && !folderIds.ContainsKey(folderId.Value) &&
            !TryMigrateFolder(deviceId, folderId.Value, folderIds, sourceFolders, changeLogs, ref randomSequence, ref changeId))
            return false;

        var values = new ChangeValues
        {
            { "DeviceId", deviceId },
            { "Name", sourceGroup.DisplayName },
            { "Color", sourceGroup.Color },
            { "Key", sourceGroup.Key },
            { "FolderId", folderId.HasValue ? folderIds[folderId.Value] : (int?)null },
            { "TextData", sourceGroup.TextData }
        };
        // Groups whose key is null are never deduplicated; each one gets its own change.
        var key = values.GetValue<string>(schema.Entities[EntityTypes.Group].KeyField);

        // Reuse a group that was already saved with the same key
        if (key != null && groupKeys.ContainsKey(key))
        {
            // The group's source entry is dropped and its id points at the earlier entity; no
            // change is added.
            sourceGroups.Remove(groupId);
            groupIds.Add(groupId, groupKeys[key]);
            return true;
        }

        randomSequence = randomSequence.Next();
        ++changeId;
        var change = CreateEntityChange(randomSequence, EntityTypes.Group, changeId, values);
        changeLogs.Add(change);
        if (key != null)
            groupKeys.Add(key, change.EntityId);
        sourceGroups.Remove(groupId);
        groupIds.Add(groupId, change.EntityId);
        return true;
    }

    /// <summary>
    /// Every migrated entity is created by one change, so the change id is also its entity id.
    /// </summary>
    private static Change CreateEntityChange(RandomSequence randomSequence, EntityTypes entityType, int changeId, ChangeValues values)
    {
        // The same changeId is passed as both change id and entity id; the timestamp is the
        // current UTC time, so it differs between runs.
        return new Change(randomSequence, changeId, Change.ChangeTypeEnum.ItemCreated, entityType, changeId, DateTime.UtcNow, values);
    }

    /// <summary>
    /// Group and group list ids are the new ids; the flat values of the text data are added, with
    /// a related activity id mapped to its new id.
    /// </summary>
    private static ChangeValues CreateActivityValues(
        string deviceId,
        SourceActivity sourceActivity,
        Dictionary<int, string> applicationPaths,
        Dictionary<int, int> groupIds,
        Dictionary<int, int> groupListIds,
        Dictionary<int, int> activityIds)
    {
        // The group and group list indexers rely on BuildChanges having migrated both successfully
        // before this call; an unmapped id would throw KeyNotFoundException.
        var values = new ChangeValues
        {
            { "DeviceId", deviceId },
            { "Name", sourceActivity.DisplayName },
            { "StartTime", sourceActivity.StartTimeKey },
            { "EndTime", sourceActivity.EndTimeKey },
            { "GroupId", sourceActivity.GroupId.HasValue ? groupIds[sourceActivity.GroupId.Value] : (int?)null },
            { "GroupListId", sourceActivity.GroupListId.HasValue ? groupListIds[sourceActivity.GroupListId.Value] : (int?)null }
        };
        // Text data values are assigned by key after the fixed fields, so an entry named like a
        // fixed field overwrites it.
        foreach (var value in SourceEntityTextDataHelper.GetMappedValuesFromTextData(sourceActivity.TextData, activityIds))
            values[value.Key] = value.Value;
        return values;
    }

    private static ChangeValues CreateFolderValues(string deviceId, SourceFolder sourceFolder)
    {
        // Folders carry no parent reference, so they never depend on other migrated entities.
        return new ChangeValues
        {
            { "DeviceId", deviceId },
            { "Name", sourceFolder.DisplayName },
            { "Color", sourceFolder.Color },
            { "Key", sourceFolder.Key }
        };
    }

    /// <summary>
    /// GroupIds, the key field of group lists, holds the member groups' new ids in list order.
    /// </summary>
    private static ChangeValues CreateGroupListValues(SourceGroupList sourceGroupList, Dictionary<int, int> groupIds)
    {
        // Every member id must already be in groupIds; TryMigrateGroupList calls this only after
        // all members migrated.
        return new ChangeValues
        {
            { "Color", sourceGroupList.Color },
            { "GroupIds", sourceGroupList.GroupIds.Select(id => groupIds[id]).ToArray() }
        };
    }

    #endregion
}
