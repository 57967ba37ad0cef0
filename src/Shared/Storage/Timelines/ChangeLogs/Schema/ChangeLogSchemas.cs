using System.Collections.Generic;

namespace Shared.Storage.Timelines.ChangeLogs.Schema
{
    public static class ChangeLogSchemas
    {
        public static readonly ChangeLogSchema Document = Create("Documents");
        public static readonly ChangeLogSchema ComputerUsage = Create("ComputerUsage");
        public static readonly ChangeLogSchema Application = Create("Applications");

        /// <summary>
        /// Groups and folders are keyed by their Key value, group lists by the ids of their
        /// groups; activities have no key.
        /// </summary>
        private static ChangeLogSchema Create(string name)
        {
            return new ChangeLogSchema(name, new Dictionary<EntityTypes, ChangeLogEntitySchema>
            {
                { EntityTypes.Activity, new ChangeLogEntitySchema(null) },
                { EntityTypes.Group, new ChangeLogEntitySchema("Key") },
                { EntityTypes.GroupList, new ChangeLogEntitySchema("GroupIds") },
                { EntityTypes.Folder, new ChangeLogEntitySchema("Key") },
            });
        }
    }
}
