using System;
using System.Globalization;

namespace Shared.Storage.Helpers
{
    /// <summary>
    /// Conversions of values read from a database row.
    /// </summary>
    public static class ObjectExtensions
    {
        public static int ToInt32(this object value)
        {
            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        public static DateTime ToDateTime(this object value)
        {
            return Convert.ToDateTime(value, CultureInfo.InvariantCulture);
        }
    }
}
