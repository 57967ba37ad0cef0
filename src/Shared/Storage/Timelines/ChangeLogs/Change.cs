/*
 * Models one entity change of a timeline's change log and turns a batch of changes into UTF-8 JSON
 * bytes with Newtonsoft.Json. Each change is immutable once built.
 */
using System;
using System.Text;
using Newtonsoft.Json;

namespace Shared.Storage.Timelines.ChangeLogs
{
    /// <summary>
    /// One change of one entity in a change log.
    /// </summary>
    public class Change
    {
        public enum ChangeTypeEnum
        {
            ItemCreated,
            ItemUpdated,
            ItemDeleted
        }

        public Change(RandomSequence sequence, int changeId, ChangeTypeEnum type, EntityTypes entityType, int entityId, DateTime timestamp, ChangeValues values)
        {
            Sequence = sequence;
            ChangeId = changeId;
            Type = type;
            EntityType = entityType;
            EntityId = entityId;
            Timestamp = timestamp;
            Values = values;
        }

        public RandomSequence Sequence { get; }
        public int ChangeId { get; }
        public ChangeTypeEnum Type { get; }
        public EntityTypes EntityType { get; }
        public int EntityId { get; }
        public DateTime Timestamp { get; }
        public ChangeValues Values { get; }

        /// <summary>
        /// Track is only a view rebuilt from Timestamp on every read; without JsonIgnore, each
        /// serialized change would carry its timestamp a second time as a nested object.
        /// </summary>
        [JsonIgnore]
        public ChangeTrack Track => new ChangeTrack(Timestamp);

        /// <summary>
        /// Changes are stored as UTF-8 JSON.
        /// </summary>
        public static byte[] Encode(Change[] changes)
        {
            // Newtonsoft writes enums as numbers by default, so ItemUpdated is stored as 1 and
            // Folder as 3, and reordering either enum changes what stored changes mean.
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(changes));
        }
    }

    /// <summary>
    /// When a change was made.
    /// </summary>
    public class ChangeTrack
    {
        public ChangeTrack(DateTime timestamp)
        {
            Timestamp = timestamp;
        }

        public DateTime Timestamp { get; }
    }
}
