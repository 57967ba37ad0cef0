using System;

namespace Shared.Storage.Timelines.ChangeLogs.Indexes.EntityKey
{
    /// <summary>
    /// The key of one entity of a change log, as of a change's time.
    /// </summary>
    public class EntityKeyItem
    {
        public EntityKeyItem(EntityTypes entityType, string key, DateTime timestamp, int entityId)
        {
            EntityType = entityType;
            Key = key;
            Timestamp = timestamp;
            EntityId = entityId;
        }

        public EntityTypes EntityType { get; }
        public string Key { get; }
        public DateTime Timestamp { get; }
        public int EntityId { get; }
    }
}
