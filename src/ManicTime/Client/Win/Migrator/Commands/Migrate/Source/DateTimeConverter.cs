using System;
using System.Globalization;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    public static class DateTimeConverter
    {
        /// <summary>
        /// The column value as a DateTime; NULL (DBNull) gives null.
        /// </summary>
        public static DateTime? FromValue(object value) => value is DBNull ? (DateTime?)null : Convert.ToDateTime(value, CultureInfo.InvariantCulture);
    }
}
