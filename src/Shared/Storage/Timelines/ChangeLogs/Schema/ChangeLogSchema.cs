using System.Collections.Generic;

namespace Shared.Storage.Timelines.ChangeLogs.Schema
{
    /// <summary>
    /// Names a change log schema and, per entity type, the value field that keys an entity.
    /// </summary>
    public class ChangeLogSchema
    {
        public ChangeLogSchema(string name, IReadOnlyDictionary<EntityTypes, ChangeLogEntitySchema> entities)
        {
            Name = name;
            Entities = entities;
        }

        public string Name { get; }

        public ChangeLogSchema Definition => this;

        public IReadOnlyDictionary<EntityTypes, ChangeLogEntitySchema> Entities { get; }
    }

    public class ChangeLogEntitySchema
    {
        public ChangeLogEntitySchema(string keyField)
        {
            KeyField = keyField;
        }

        /// <summary>
        /// Null when entities of this type have no key.
        /// </summary>
        public string KeyField { get; }
    }
}
