/*
 * Wraps SQL Server Compact commands and readers. CreateCommand builds a parameterised command, the
 * other query helpers build on it, and the value readers convert through ConvertTo. Select and
 * ExecuteQuery are lazy iterators. Their command runs only when enumeration starts, and the
 * command and reader stay open until enumeration ends or the enumerator is disposed.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Globalization;
using System.Threading;

namespace Oblatix.ManicTime.Shared.Database
{
    /// <summary>
    /// Query helpers on the source database's connection and reader. Parameters are passed as
    /// name/value pairs; a value of null is sent as DBNull.
    /// </summary>
    public static class SqlCeExtensions
    {
        public static SqlCeCommand CreateCommand(this SqlCeConnection connection, string sql, params KeyValuePair<string, object>[] parameters)
        {
            var command = connection.CreateCommand();
            command.CommandText = sql;
            foreach (var parameter in parameters)
                command.Parameters.AddWithValue(parameter.Key, parameter.Value ?? DBNull.Value);
            return command;
        }

        /// <summary>
        /// A NULL value, or no row at all (a null result), gives default(T); any other value goes
        /// through ConvertTo.
        /// </summary>
        public static T ExecuteScalar<T>(this SqlCeConnection connection, string sql, params KeyValuePair<string, object>[] parameters)
        {
            using (var command = connection.CreateCommand(sql, parameters))
                return ConvertTo<T>(command.ExecuteScalar());
        }

        /// <summary>
        /// Yields the reader once per row; read each row's values before moving on.
        /// </summary>
        public static IEnumerable<SqlCeDataReader> Select(this SqlCeConnection connection, CancellationToken cancellationToken, string sql, params KeyValuePair<string, object>[] parameters)
        {
            using (var command = connection.CreateCommand(sql, parameters))
            using (var reader = command.ExecuteReader())
                while (reader.Read())
                {
                    // Cancellation is checked after each row is read. A cancelled token throws
                    // before the next row is handed out, and the using blocks then dispose the
                    // reader and command.
                    cancellationToken.ThrowIfCancellationRequested();
                    yield return reader;
                }
        }

        /// <summary>
        /// Yields each row as its values in column order, DBNull for NULL.
        /// </summary>
        public static IEnumerable<object[]> ExecuteQuery(this SqlCeConnection connection, string sql, params KeyValuePair<string, object>[] parameters)
        {
            using (var command = connection.CreateCommand(sql, parameters))
            using (var reader = command.ExecuteReader())
                while (reader.Read())
                {
                    // A new array is built for each row, so earlier results stay valid after the
                    // reader moves on, unlike the shared reader that Select yields.
                    var values = new object[reader.FieldCount];
                    for (var i = 0; i < values.Length; i++)
                        values[i] = reader.GetValue(i);
                    yield return values;
                }
        }

        public static T Read<T>(this SqlCeDataReader reader, string name)
        {
            return ConvertTo<T>(reader[name]);
        }

        public static DateTime? GetDateTimeOrNull(this SqlCeDataReader reader, int ordinal)
        {
            // NULL is checked first, because GetDateTime would throw on a NULL column.
            return reader.IsDBNull(ordinal) ? (DateTime?)null : reader.GetDateTime(ordinal);
        }

        public static double? GetDoubleOrNull(this SqlCeDataReader reader, int ordinal)
        {
            return reader.IsDBNull(ordinal) ? (double?)null : reader.GetDouble(ordinal);
        }

        public static DateTime GetDate(this SqlCeDataReader reader, int ordinal)
        {
            return reader.GetDateTime(ordinal);
        }

        private static T ConvertTo<T>(object value)
        {
            if (value == null || value is DBNull)
                return default(T);
            // A value already of type T is returned unchanged; for example, a boxed int matches
            // when T is int?.
            if (value is T typed)
                return typed;
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            // Guid does not implement IConvertible, so Convert.ChangeType cannot produce one; the
            // value is turned into text and parsed instead.
            if (type == typeof(Guid))
                return (T)(object)Guid.Parse(Convert.ToString(value, CultureInfo.InvariantCulture));
            // Nullable T converts to its underlying type, so a long 5 read as int? becomes
            // ChangeType(5L, int), which is 5. Invariant culture keeps the result independent of
            // regional settings.
            return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
