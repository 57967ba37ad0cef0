using System;
using System.Globalization;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    public static class ValueReader
    {
        /// <summary>
        /// The column value as an int; NULL (DBNull) gives 0.
        /// </summary>
        public static int Read(object value) => value is DBNull ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
    }
}
