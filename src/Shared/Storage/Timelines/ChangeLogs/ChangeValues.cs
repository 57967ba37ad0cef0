using System.Collections.Generic;

namespace Shared.Storage.Timelines.ChangeLogs
{
    /// <summary>
    /// Field values of one changed entity, by field name.
    /// </summary>
    public class ChangeValues : Dictionary<string, object>
    {
        public T GetValue<T>(string name)
        {
            return TryGetValue(name, out var value) ? (T)value : default;
        }
    }
}
