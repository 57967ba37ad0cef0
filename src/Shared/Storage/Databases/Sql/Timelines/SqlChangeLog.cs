using Shared.Storage.Timelines.ChangeLogs;

namespace Shared.Storage.Databases.Sql.Timelines
{
    /// <summary>
    /// A change log with the id of the document that stores it.
    /// </summary>
    public class SqlChangeLog
    {
        public SqlChangeLog(int id, ChangeLog changeLog)
        {
            Id = id;
            ChangeLog = changeLog;
        }

        public int Id { get; }
        public ChangeLog ChangeLog { get; }
    }
}
