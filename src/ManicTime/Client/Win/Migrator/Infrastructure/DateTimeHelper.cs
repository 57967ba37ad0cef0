/*
 * Static helpers for the migrator's time handling: picking the earlier or later instant, building
 * offsets from local/UTC pairs, formatting ISO 8601 and quoted SQL literals, parsing JSON
 * timestamps as UTC, clipping intervals to a day, and finding week, month or year start dates. The
 * methods share nothing but the format constant.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace ManicTime.Client.Win.Migrator.Infrastructure
{
    public static class DateTimeHelper
    {
        /// <summary>
        /// The F specifiers drop trailing zero fractions and K writes the offset by kind, e.g.
        /// "2:30:00.5+02:00" style endings, "Z" for UTC or nothing for unspecified.
        /// </summary>
        private const string iso8601DateTimeFormat = "yyyy'-'MM'-'dd'T'HH':'mm':'ss.FFFFFFFK";

        public static DateTime GetMinTime(DateTime time1, DateTime time2)
        {
            return time1 < time2 ? time1 : time2;
        }

        public static DateTime GetMaxTime(DateTime time1, DateTime time2)
        {
            return time1 > time2 ? time1 : time2;
        }

        public static DateTimeOffset CreateDateTimeOffset(DateTime localTime, DateTime utcTime)
        {
            // The offset is the local minus UTC gap, e.g. local 14:00 and UTC 12:00 give +02:00;
            // the DateTimeOffset constructor throws if this is not whole minutes or is beyond ±14
            // hours.
            var utcOffset = localTime - utcTime;
            return new DateTimeOffset(localTime, utcOffset);
        }

        public static string FormatIso8601(this DateTimeOffset time)
        {
            return time.ToString(iso8601DateTimeFormat, CultureInfo.InvariantCulture);
        }

        public static string ToSqlString(this DateTime time)
        {
            return ((DateTime?)time).ToSqlString();
        }

        public static string ToSqlString(this DateTime? time)
        {
            if (time == null)
                throw new InvalidDataException("Cannot get SQL string for null time");

            // Single quotes make the result a ready SQL string literal.
            return string.Format(CultureInfo.InvariantCulture, "'{0:" + iso8601DateTimeFormat + "}'", time);
        }

        public static string ToSqlString(this DateTimeOffset time)
        {
            return ((DateTimeOffset?)time).ToSqlString();
        }

        public static string ToSqlString(this DateTimeOffset? time)
        {
            if (time == null)
                throw new InvalidDataException("Cannot get SQL string for null time");

            return string.Format(CultureInfo.InvariantCulture, "'{0:" + iso8601DateTimeFormat + "}'", time);
        }

        public static DateTime ParseJsonDateTime(this string time)
        {
            DateTime timestamp;
            // The strict pattern is tried first; the general parse covers other layouts, and both
            // read zone-less text as UTC and return UTC.
            if (DateTime.TryParseExact(time, "yyyy-MM-ddTHH:mm:ss.FFFFFFFZ", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out timestamp))
                return timestamp;

            return DateTime.Parse(time, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
        }

        public static DateTimeOffset ParseJsonDateTimeOffset(this string time)
        {
            DateTimeOffset timestamp;
            if (DateTimeOffset.TryParseExact(time, "yyyy-MM-ddTHH:mm:ss.FFFFFFFZ", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out timestamp))
                return timestamp;

            return DateTimeOffset.Parse(time, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
        }

        public static TimeSpan GetDateDuration(this DateTime date, DateTime startTime, DateTime endTime)
        {
            // Clips the start–end interval to the calendar day of date; start 22:00 the day before
            // and end 03:00 on date give 3 hours, and an interval outside the day gives a negative
            // span.
            var dayStartTime = date.Date;
            var dayEndTime = dayStartTime.AddDays(1);
            var convertedStartTime = GetMaxTime(dayStartTime, startTime);
            var convertedEndTime = GetMinTime(dayEndTime, endTime);

            return convertedEndTime - convertedStartTime;
        }

        public static IEnumerable<DateTime> GetDatesBetween(DateTime start, DateTime end, DayOfWeek[] daysOfWeek)
        {
            // Both ends are inclusive and each result keeps start's time of day; a null daysOfWeek
            // keeps every day.
            for (var date = start; date <= end; date = date.AddDays(1))
            {
                if (daysOfWeek != null && !daysOfWeek.Contains(date.DayOfWeek))
                    continue;
                yield return date;
            }
        }

        public static DateTime GetWeekFirstDate(this DateTime date, DayOfWeek firstDayOfWeek)
        {
            while (firstDayOfWeek != date.DayOfWeek)
            {
                // One step lands on the wanted day: first Saturday (6) and a Tuesday (2) give 7 -
                // 6 + 2 = 3, and Tuesday minus 3 days is Saturday.
                var dayOffset = firstDayOfWeek <= date.DayOfWeek
                    ? (int)date.DayOfWeek - (int)firstDayOfWeek
                    : 7 - (int)firstDayOfWeek + (int)date.DayOfWeek;
                date = date.AddDays(-dayOffset);
            }

            return date.Date;
        }

        public static DateTime GetMonthFirstDate(this DateTime date)
        {
            return new DateTime(date.Year, date.Month, 1);
        }

        public static DateTimeOffset GetMonthFirstDate(this DateTimeOffset date)
        {
            // The new DateTime has unspecified kind, so the implicit conversion gives it the
            // machine's local offset, not the input's offset.
            return new DateTime(date.Year, date.Month, 1);
        }

        public static DateTime GetYearFirstDate(this DateTime date)
        {
            return new DateTime(date.Year, 1, 1);
        }
    }
}
