/*
 * Fifteen-valued enum numbered implicitly 0 to 14 in declaration order, so Today is the default.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Timesheets
{
    public enum SourceDateRangeType
    {
        Today,
        Week,
        Month,
        Year,
        WeekToDate,
        MonthToDate,
        YearToDate,
        PreviousWeek,
        PreviousMonth,
        PreviousYear,
        Last7Days,
        Last30Days,
        LastYear,
        Custom,
        /// <summary>
        /// Holds 14, the highest value; inserting members above it renumbers it and every later
        /// one.
        /// </summary>
        MaxRange
    }
}
