namespace Shared.Storage.Databases.Sql.Timelines
{
    /// <summary>
    /// Each timeline has a change log table named after the timeline id, holding its change
    /// count, plus a changes table and a content table named after the change log.
    /// </summary>
    public static class SqlTimelineTableNames
    {
        public static string GetChangeLogTableName(int timelineId)
        {
            return "ChangeLog" + timelineId;
        }

        public static string GetChangesTableName(string changeLogName)
        {
            return changeLogName + "_Changes";
        }

        public static string GetContentTableName(string changeLogName)
        {
            return changeLogName + "_Content";
        }
    }
}
