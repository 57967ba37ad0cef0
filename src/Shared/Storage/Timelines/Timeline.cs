namespace Shared.Storage.Timelines
{
    /// <summary>
    /// A timeline of the target database; its change log tables are named from Id.
    /// </summary>
    public class Timeline
    {
        public Timeline(int id, TimelineKey timelineKey, string schemaName)
        {
            Id = id;
            TimelineKey = timelineKey;
            SchemaName = schemaName;
        }

        public int Id { get; }
        public TimelineKey TimelineKey { get; }
        public string SchemaName { get; }
    }

    public class TimelineKey
    {
        public TimelineKey(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
