namespace Shared.Storage.Databases.Sql.Timelines
{
    public interface ISqlTimelineDatabaseProvider
    {
        /// <summary>
        /// The content table of the change log: ContentId, Content.
        /// </summary>
        DbTable GetTimelineTable(string changeLogName);
    }

    public class SqlTimelineDatabaseProvider : ISqlTimelineDatabaseProvider
    {
        public DbTable GetTimelineTable(string changeLogName)
        {
            return new DbTable(SqlTimelineTableNames.GetContentTableName(changeLogName), "ContentId", "Content");
        }
    }
}
