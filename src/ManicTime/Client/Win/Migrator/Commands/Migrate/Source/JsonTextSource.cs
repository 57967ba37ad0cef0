using System;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    public static class JsonTextSource
    {
        /// <summary>
        /// The column value as text; NULL (DBNull) gives null.
        /// </summary>
        public static string Read(object value, IFormatProvider provider) => value is DBNull ? null : Convert.ToString(value, provider);
    }
}
