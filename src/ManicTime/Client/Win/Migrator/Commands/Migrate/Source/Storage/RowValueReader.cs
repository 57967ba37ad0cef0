using System;
using System.Globalization;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Storage
{
    /// <summary>
    /// Reads one column value of a row; NULL (DBNull) gives 0, null or false.
    /// </summary>
    public static class RowValueReader
    {
        public static int ReadNumber(object value) => value is DBNull ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);

        public static string ReadString(object value) => Convert.ToString(value, CultureInfo.InvariantCulture);

        public static string ReadStringOrNull(object value) => value is DBNull ? null : Convert.ToString(value, CultureInfo.InvariantCulture);

        public static bool? ReadBooleanOrNull(object value) => value is DBNull ? (bool?)null : Convert.ToBoolean(value, CultureInfo.InvariantCulture);
    }
}
