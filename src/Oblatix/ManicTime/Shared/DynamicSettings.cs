using System.Collections.Generic;

namespace Oblatix.ManicTime.Shared
{
    /// <summary>
    /// Immutable set of named values; With and Set return a new instance and leave this one
    /// unchanged.
    /// </summary>
    public class DynamicSettings
    {
        public static DynamicSettings Empty { get; } = new DynamicSettings(new Dictionary<string, object>());

        private readonly Dictionary<string, object> values;

        private DynamicSettings(Dictionary<string, object> values)
        {
            this.values = values;
        }

        public IReadOnlyDictionary<string, object> Values => values;

        public DynamicSettings With(string key, object value)
        {
            var copy = new Dictionary<string, object>(values);
            copy[key] = value;
            return new DynamicSettings(copy);
        }

        public DynamicSettings Set(string key, object value)
        {
            return With(key, value);
        }
    }
}
