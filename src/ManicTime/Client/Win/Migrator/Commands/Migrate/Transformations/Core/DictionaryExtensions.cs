using System.Collections.Generic;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Transformations.Core
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// The value of the key, or the type's default when the key is absent.
        /// </summary>
        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            return dictionary.TryGetValue(key, out var value) ? value : default;
        }
    }
}
