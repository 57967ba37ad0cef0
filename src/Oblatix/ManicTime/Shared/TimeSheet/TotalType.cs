/*
 * The period that totals are grouped by, or None. None is the default value, 0.
 */
namespace Oblatix.ManicTime.Shared.TimeSheet
{
    public enum TotalType
    {
        None,
        Day,
        Week,
        Month,
        Year
    }
}
