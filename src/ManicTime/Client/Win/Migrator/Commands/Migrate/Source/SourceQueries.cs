namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    /// <summary>
    /// Group-list and activity queries. G.GroupId is the group list's id in the first two, so the
    /// where text (e.g. "G.GroupId IN(1,2)") selects group lists, and the activity's timeline id in
    /// the last.
    /// </summary>
    public static class SourceQueries
    {
        /// <summary>
        /// Rows of (group list id, id of a group in the list).
        /// </summary>
        public static string ReadGroupIdsByGroupListId(string whereGroups) =>
            $"SELECT G.GroupId, G.TagId FROM (SELECT GroupListId AS GroupId, GroupId AS TagId FROM GroupListGroup) G WHERE {whereGroups}";

        /// <summary>
        /// Rows of (group list id, DeleteWhenNotUsed, Color).
        /// </summary>
        public static string ReadGroupLists(string whereGroups) =>
            $"SELECT G.GroupId, G.DeleteWhenNotUsed, G.Color FROM (SELECT Id AS GroupId, DeleteWhenNotUsed, Color FROM 'GroupList') G WHERE {whereGroups}";

        /// <summary>
        /// Rows of (activity id, Name, group id, group list id, StartTime, StartIndex, EndTime,
        /// EndIndex, TextData), in the order GetActivities reads them.
        /// </summary>
        public static string ReadActivitiesForTimeline(string groupWhere) =>
            "SELECT G.Id, G.Name, G.ActivityGroupId, G.GroupListId, G.StartTime, G.StartIndex, G.EndTime, G.EndIndex, G.TextData FROM " +
            "(SELECT Id, Name, GroupId AS ActivityGroupId, GroupListId, StartTime, StartIndex, EndTime, EndIndex, TextData, TimelineId AS GroupId FROM 'Activity') G " +
            $"WHERE {groupWhere} ORDER BY G.EndTime, G.EndIndex, G.Id";
    }
}
