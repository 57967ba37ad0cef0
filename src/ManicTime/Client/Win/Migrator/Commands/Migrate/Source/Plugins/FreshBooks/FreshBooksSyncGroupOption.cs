/*
 * Three-valued enum with explicit numbers, so reordering the members leaves each stored value
 * unchanged.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.FreshBooks
{
    public enum FreshBooksSyncGroupOption
    {
        DayTagNote = 0,
        DayTagCombinedNotes = 1,
        DayTagWithoutNotes = 2
    }
}
