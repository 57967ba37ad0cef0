/*
 * Holds one change log's state as an immutable value. The With methods return a new copy with only
 * the named parts replaced and leave the original untouched, while ToSqlChangeLog pairs the state
 * with a row id for the SQL layer.
 */
using Shared.Storage.Databases.Sql.Timelines;

namespace Shared.Storage.Timelines.ChangeLogs
{
    /// <summary>
    /// State of one timeline's change log. Name is also the name of its table.
    /// </summary>
    public class ChangeLog
    {
        public ChangeLog(string name, RandomSequence startSequence, RandomSequence endSequence, RandomSequence lastSequence, int lastChangeId)
        {
            Name = name;
            StartSequence = startSequence;
            EndSequence = endSequence;
            LastSequence = lastSequence;
            LastChangeId = lastChangeId;
        }

        public string Name { get; }
        public RandomSequence StartSequence { get; }
        public RandomSequence EndSequence { get; }
        public RandomSequence LastSequence { get; }
        public int LastChangeId { get; }

        /// <summary>
        /// Name and LastChangeId carry over, so moving the sequences never resets the change id
        /// counter.
        /// </summary>
        public ChangeLog WithSequences(RandomSequence startSequence, RandomSequence endSequence, RandomSequence lastSequence)
        {
            return new ChangeLog(Name, startSequence, endSequence, lastSequence, LastChangeId);
        }

        public ChangeLog WithLastChangeId(int lastChangeId)
        {
            return new ChangeLog(Name, StartSequence, EndSequence, LastSequence, lastChangeId);
        }

        public SqlChangeLog ToSqlChangeLog(int id)
        {
            return new SqlChangeLog(id, this);
        }
    }
}
