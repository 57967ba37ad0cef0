namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    /// <summary>
    /// Group-list queries. In both, G.GroupId is the group list's id, so the where text (e.g.
    /// "G.GroupId IN(1,2)") selects group lists.
    /// </summary>
    public static class SourceQueries
    {
        /// <summary>
        /// Rows of (group list id, id of a group in the list).
        /// </summary>
        public static string ReadGroupTagIdsByGroupId(string whereGroups) =>
            $"SELECT G.GroupId, G.TagId FROM (SELECT GroupListId AS GroupId, GroupId AS TagId FROM GroupListGroup) G WHERE {whereGroups}";

        /// <summary>
        /// Rows of (group list id, DeleteWhenNotUsed, Color).
        /// </summary>
        public static string ReadGroups(string whereGroups) =>
            $"SELECT G.GroupId, G.DeleteWhenNotUsed, G.Color FROM (SELECT Id AS GroupId, DeleteWhenNotUsed, Color FROM 'GroupList') G WHERE {whereGroups}";
    }
}
